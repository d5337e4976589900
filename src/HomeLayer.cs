/*
 * Drives the home menu. On start it registers its own GameObject with the GameControl found by the
 * gameLayer tag and shows the coin total. Its button handlers open the shop, settings or upgrade
 * views or start a run. Menu children are looked up by name, so the scene must keep those names.
 * hideBtn and viewBtn toggle the same fixed set of children, and viewBtn also refreshes the coin
 * text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 主界面脚本，只用于控制主UI
/// </summary>
public class HomeLayer : MonoBehaviour
{
    public GameObject settingLayerPrefab;
    public GameObject shopLayerPrefab;
    public GameObject upgradeLayerPrefab;
    public GameObject skinLayerPrefab;
    public GameObject gameUiLayerPrefab;
    // Use this for initialization
    private void Start()
    {
        GameControl gc = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gc.setHomeLayer(this.gameObject);
        updateCoin();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void updateCoin()
    {
        Text coinText = transform.Find("coin").Find("num").gameObject.GetComponent<Text>();
        coinText.text = "" + GameData.Instance.Coin;
    }

    public void skinClick()
    {
        Sound.PlayEffect2("Click");
        GameObject shopLayer = Instantiate(shopLayerPrefab);
        shopLayer.GetComponent<ShopLayer>().setFrom(0);
        // Parenting to this menu's parent, with worldPositionStays false, keeps the prefab's local
        // layout values under that same parent.
        shopLayer.transform.SetParent(transform.parent, false);
    }

    public void upgradeClick()
    {
        Sound.PlayEffect2("Click");
        GameControl gc = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
        // The upgrade view is requested from GameControl with 0 and the menu buttons are then
        // hidden; viewBtn restores them.
        gc.showUpgradeLayer(0);
        hideBtn();
    }

    public void settingClick()
    {
        Sound.PlayEffect2("Click");
        Instantiate(settingLayerPrefab);
    }

    public void startGame()
    {
        Sound.PlayEffect2("Click");
        GameControl gc = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
        // GameControl starts the run before the object tagged homeLayer is deactivated; once
        // inactive, FindWithTag no longer returns it, so bringing it back needs a kept reference.
        gc.startGame();
        GameObject.FindWithTag("homeLayer").SetActive(false);
        gc.showUiLayer();
    }

    public void startHelp()
    {
        Sound.PlayEffect2("Click");
        transform.Find("helpLayer").gameObject.SetActive(true);
    }

    public void closeHelp()
    {
        Sound.PlayEffect2("Click");
        transform.Find("helpLayer").gameObject.SetActive(false);
    }

    public void hideBtn()
    {
        transform.Find("Main_Effect_01").gameObject.SetActive(false);
        transform.Find("coin").gameObject.SetActive(false);
        transform.Find("logo").gameObject.SetActive(false);
        transform.Find("start").gameObject.SetActive(false);
        transform.Find("skin").gameObject.SetActive(false);
        transform.Find("upgrade").gameObject.SetActive(false);
        transform.Find("setting").gameObject.SetActive(false);
    }

    public void viewBtn()
    {
        transform.Find("Main_Effect_01").gameObject.SetActive(true);
        transform.Find("coin").gameObject.SetActive(true);
        transform.Find("logo").gameObject.SetActive(true);
        transform.Find("start").gameObject.SetActive(true);
        transform.Find("skin").gameObject.SetActive(true);
        transform.Find("upgrade").gameObject.SetActive(true);
        transform.Find("setting").gameObject.SetActive(true);
        updateCoin();
    }
}
