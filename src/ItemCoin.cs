/*
 * A coin pickup that fades out over time, is pulled toward the car when within its pickup
 * distance, and pays coinNum to the car on its first collision before destroying itself.
 */
using UnityEngine;
using DG.Tweening;

public class ItemCoin : MonoBehaviour
{
    public int coinNum = 1;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // At 0.2 per frame the coin lasts 1275 frames from full opacity.
        opacity -= 0.2f;
        GetComponent<Renderer>().material.color = new Color(1, 1, 1, opacity/255);
        if(opacity <= 0){
            Destroy(this.gameObject);
        }
        Vector3 curPosition = this.transform.position;
        GameObject obj = GameObject.FindWithTag("car");
        if(obj != null){
            CarMove carMove = obj.GetComponent<CarMove>();
            Vector3 position = obj.transform.position;
            float dis = Vector3.Distance(curPosition,position);
            if(dis < carMove.getPickupDistance()){
                transform.DOMove(position,0.3f);
            }
        }
    }

    private float opacity = 255f;

    /// <summary>
    /// Any collision, whatever hit it, credits the car found by tag.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject obj = GameObject.FindWithTag("car");
        if(obj != null){
            CarMove carMove = obj.GetComponent<CarMove>();
            carMove.addCoin(coinNum);
        }
        Destroy(this.gameObject);
    }
}
