/*
 * Builds the shop grid of ten skin items, filling each from this class's name, bonus and price
 * tables and from GameData's car level, ownership and selected skin. Owned items show a select
 * button, locked ones show their price, and the selected one shows its light. Each item's index
 * text carries i, which ShopCarItem parses back to act on that skin.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 商店车辆背景滑动列表
/// </summary>
public class ShopContentNew : MonoBehaviour
{
    public GameObject shopCarPrefab;
    private string[] nameArray = new string[] { "默认", "唱片", "宝石", "眼球", "光环", "原子", "火球", "水果", "笑脸", "蜂蜜", "篮球", "行星", "音符", "六边形", "能量", "心形", "警车", "笑脸" };
    private string[] titleArray = new string[] { "复仇时间+5%", "加速时间+5%", "速度+5%", "复仇时间+10%", "加速时间+10%", "速度+10%", "复仇时间+15%", "加速时间+15%", "速度+15%", "全属性+10%" };
    private int[] unlockArray = new int[] { 500, 700, 1000, 1000, 1500, 2000, 2000, 2500, 3000, 5000 };

    // Use this for initialization
    private void Start()
    {
        if (shopCarPrefab != null)
        {
            for (int i = 0; i < 10; i++)
            {
                //创建每一行的背景
                Vector2 pos = new Vector2((235 * (i % 3)) - 235, 700 - ((i / 3) * 400));
                // Three columns at x -235, 0 and 235 and rows 400 apart from y 700; item 4 sits at
                // (0, 300) and item 9 at (-235, -500).
                GameObject shopCar = Instantiate(shopCarPrefab, pos, Quaternion.identity);
                shopCar.transform.SetParent(transform, false);
                Image img = shopCar.GetComponent<Image>();
                // The background sprite depends on the column, from store_1_1bg to store_1_3bg.
                Sprite spr = Resources.Load("ui/store_1_" + (1 + (i % 3)) + "bg", typeof(Sprite)) as Sprite;
                img.sprite = spr;
                //创建车辆
                Image cimg = shopCar.transform.Find("car").GetComponent<Image>();
                int level = 1;
                // Car sprites come in three tiers: CarLevel 0 to 1 gives tier 1, 2 to 4 gives tier
                // 2, and 5 or more gives tier 3.
                if ((GameData.Instance.CarLevel + 1) < 3)
                {
                    level = 1;
                }
                else if ((GameData.Instance.CarLevel + 1) < 6)
                {
                    level = 2;
                }
                else
                {
                    level = 3;
                }
                // Indices below 9 get a zero-padded number, so item 0 loads car_01_0x and item 9
                // loads car_10_0x.
                if (i < 9)
                {
                    cimg.sprite = Resources.Load("car/car_0" + (i + 1) + "_0" + level, typeof(Sprite)) as Sprite;
                }
                else
                {
                    cimg.sprite = Resources.Load("car/car_" + (i + 1) + "_0" + level, typeof(Sprite)) as Sprite;
                }

                //设置文本
                shopCar.transform.Find("index").gameObject.GetComponent<Text>().text = "" + i;
                Text nameText = shopCar.transform.Find("name").gameObject.GetComponent<Text>();
                nameText.text = nameArray[i];
                Text buffText = shopCar.transform.Find("buff").gameObject.GetComponent<Text>();
                buffText.text = titleArray[i];
                if (GameData.Instance.getSkinStatus(i) == 1)
                {
                    shopCar.transform.Find("selectBtn").gameObject.SetActive(true);
                    shopCar.transform.Find("unlockBtn").gameObject.SetActive(false);
                    shopCar.transform.Find("lock").gameObject.SetActive(false);
                }
                else
                {
                    // Locked items get their price, and the unlock button's own index text is also
                    // set to i.
                    Text lockText = shopCar.transform.Find("unlockBtn").Find("num").gameObject.GetComponent<Text>();
                    lockText.text = "" + unlockArray[i];
                    shopCar.transform.Find("unlockBtn").Find("index").gameObject.GetComponent<Text>().text = "" + i;
                }
                // Runs after the ownership branch, so the selected item hides its select button
                // even though it is owned.
                if (GameData.Instance.Skin == i)
                {
                    shopCar.transform.Find("light").gameObject.SetActive(true);
                    shopCar.transform.Find("selectBtn").gameObject.SetActive(false);
                }
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void closeBallList()
    {
    }

    public void showInterstitial3()
    {
        // Calls a static method of a Java activity class through Unity's Android bridge.
        using (AndroidJavaClass javaClass = new AndroidJavaClass("com.minigame.rhythmmaster.vivo.UnityPlayerActivity"))
        {
            javaClass.CallStatic("showUnclockInterstitialAd");
        }
    }
}
