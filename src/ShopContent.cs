/*
 * Fills its object with a row of 20 car images for the current car level, hiding the lock on skins
 * GameData marks as owned.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 商店车辆背景滑动列表
/// </summary>
public class ShopContent : MonoBehaviour
{
    public GameObject shopcarPrefab;
    public Vector2 pos;
    // Use this for initialization
    private void Start()
    {
        if (shopcarPrefab != null)
        {
            for (int i = 0; i < 20; i++)
            {
                // Instantiate places the item at this world point, then SetParent with false
                // reuses the values as local ones; x runs from 175 to 2075 in steps of 100.
                pos = new Vector2(175 + 100 * (i), 0);
                GameObject sc = Instantiate(shopcarPrefab, pos, Quaternion.identity);
                Image img = sc.GetComponent<Image>();
                img.sprite = Resources.Load("car/car-" + (i + 1) + "-" + (GameData.Instance.CarLevel + 1), typeof(Sprite)) as Sprite;
                sc.transform.SetParent(transform, false);
                if (GameData.Instance.getSkinStatus(i) == 1)
                {
                    sc.transform.Find("lock").gameObject.SetActive(false);
                }
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
