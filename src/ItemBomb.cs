/*
 * Drives a timed pickup item that aims an off-screen marker at itself, fades away, and is pulled
 * toward the car. Start registers a marker with the EdgeLayer under bombName. Update then
 * refreshes or removes that marker each frame, depending on whether the item is on screen, and a
 * collision or the end of the fade removes it. bombName is the lookup key for every EdgeLayer
 * call, so setName has to be called before Start runs. Lifetime, fading and the pull toward the
 * car are all counted in Update.
 */
using UnityEngine;
using DG.Tweening;

public class ItemBomb : MonoBehaviour
{
    private string bombName;
    private float time;
    private bool fadeOut;
    /// <summary>
    /// Seconds of life, accumulated in time, before the fade begins.
    /// </summary>
    private float existTime = 10f;
    // Use this for initialization
    void Start()
    {
        GameObject car = GameObject.FindWithTag("car");
        if(car != null){
            Vector3 bombPosition = this.transform.position;
            Vector3 carPosition = car.transform.position;
            float xOffset = carPosition.x - bombPosition.x;
            float yOffset = carPosition.y - bombPosition.y;
            // Atan of the slope only covers -90 to 90 degrees, so the branches below shift it by
            // quadrant into 0 to 360, giving the direction from the item to the car. With the car
            // at (-1, 1) relative to the item, Atan gives -45 and the second-quadrant branch makes
            // 135.
            float angle = Mathf.Atan(yOffset / xOffset) * Mathf.Rad2Deg;
            if (xOffset < 0 && yOffset >= 0) angle = angle + 180;  //第二象限
            else if (xOffset < 0 && yOffset < 0) angle = 180 + angle; //第三象限
            else if (xOffset >= 0 && yOffset < 0) angle = 360 + angle; //第四
            EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
            // Adding 180 turns the angle round so it points from the car to the item; 135 becomes
            // 315.
            edgeLayer.addEdgePoint(2,angle+180,bombName);
        }

    }

    public void setName(string name){
        bombName = name;
    }
    public void deleteEdgePoint(){
        EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
        edgeLayer.deleteEdgePoint(bombName);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        deleteEdgePoint();
    }

    // Update is called once per frame
    void Update()
    {
        //画布边缘指示
        Vector3 p = Camera.main.WorldToScreenPoint(this.transform.position);
        // Inside the screen the marker is not needed, so it is removed; otherwise it is re-aimed
        // with the same angle math as Start.
        if(p.x > 0 && p.y > 0 && p.x < Screen.width && p.y < Screen.height ){
             deleteEdgePoint();
        }else{
            GameObject car = GameObject.FindWithTag("car");
            if(car != null){
                Vector3 bombPosition = this.transform.position;
                Vector3 carPosition = car.transform.position;
                float xOffset = carPosition.x - bombPosition.x;
                float yOffset = carPosition.y - bombPosition.y;
                float angle = Mathf.Atan(yOffset / xOffset) * Mathf.Rad2Deg;
                if (xOffset < 0 && yOffset >= 0) angle = angle + 180;  //第二象限
                else if (xOffset < 0 && yOffset < 0) angle = 180 + angle; //第三象限
                else if (xOffset >= 0 && yOffset < 0) angle = 360 + angle; //第四象
                EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
                edgeLayer.updateEdgePoint(angle+180,bombName);
            }
        }
        // Item 存活时间
        if(fadeOut){
            // Alpha drops by 1/255 each frame, so the fade lasts 255 frames whatever the frame
            // rate.
            opacity--;
            GetComponent<Renderer>().material.color = new Color(1, 1, 1, opacity/255);
            if(opacity <= 0){
                Destroy(this.gameObject);
                deleteEdgePoint();
            }
        }else{
            time += Time.deltaTime;
            if(time > existTime){
                fadeOut = true;
            }
        }
        // 靠近吸附
        Vector3 curPosition = this.transform.position;
        GameObject obj = GameObject.FindWithTag("car");
        if(obj != null){
            CarMove carMove = obj.GetComponent<CarMove>();
            Vector3 position = obj.transform.position;
            float dis = Vector3.Distance(curPosition,position);
            // A new 0.3 second tween toward the car's current position starts on every frame the
            // item is in range, so it keeps chasing a moving car.
            if(dis < carMove.getPickupDistance()){
                transform.DOMove(position,0.3f);
            }
        }
    }
    private float opacity = 255f;
}
