/*
 * Handles the unlock and select buttons of one shop skin item, reading the item's skin index from
 * its index text child. Unlocking spends coins from GameData, records the skin as owned and swaps
 * the item's buttons. Selecting moves the highlight from the previously selected sibling to this
 * item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCarItem : MonoBehaviour
{
    /// <summary>
    /// Prices by skin index, the same table ShopContentNew shows on unlock buttons; with 800 coins,
    /// index 1 costs 700 and leaves 100.
    /// </summary>
    private int[] unlockArray = new int[] { 500, 700, 1000, 1000, 1500, 2000, 2000, 2500, 3000, 5000 };

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void unlockCar()
    {
        Text indexText = transform.Find("index").gameObject.GetComponent<Text>();
        string str = indexText.text;
        int carIndex = int.Parse(str);
        if (GameData.Instance.Coin < unlockArray[carIndex])
        {
            print("coin not enough");
        }
        else
        {
            GameData.Instance.Coin -= unlockArray[carIndex];
            GameData.Instance.setSkinStatus(carIndex);
            transform.Find("unlockBtn").gameObject.SetActive(false);
            transform.Find("lock").gameObject.SetActive(false);
            transform.Find("selectBtn").gameObject.SetActive(true);
            ShopLayer sl = GameObject.FindWithTag("shopLayer").gameObject.GetComponent<ShopLayer>();
            sl.updateTotalCoin();

            GameData.Instance.showInterstitial("4");
        }
    }

    public void selectCar()
    {
        Text indexText = transform.Find("index").gameObject.GetComponent<Text>();
        string str = indexText.text;
        int carIndex = int.Parse(str);
        if (GameData.Instance.getSkinStatus(carIndex) == 1)
        {
            // Relies on sibling order matching skin index, which holds because ShopContentNew
            // creates items 0 to 9 in order under one parent.
            transform.parent.GetChild(GameData.Instance.Skin).Find("light").gameObject.SetActive(false);
            transform.parent.GetChild(GameData.Instance.Skin).Find("selectBtn").gameObject.SetActive(true);
            GameData.Instance.Skin = carIndex;
            transform.Find("light").gameObject.SetActive(true);
            transform.Find("selectBtn").gameObject.SetActive(false);
        }
    }
}
