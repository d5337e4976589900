/*
 * Level-complete panel that registers itself with GameControl at startup, then is filled and shown
 * from elsewhere. initUi rebuilds the content from GameData on each call, and getRewardVideo moves
 * the level's coins into the total once. The shop and upgrade buttons open other layers. For
 * upgrades, hideView shrinks the panel to zero scale rather than deactivating it, and
 * viewFromUpgrade restores it, so both expect the content built by initUi to be present.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuccessLayer : MonoBehaviour
{
    public GameObject  successPrefab;
    public GameObject shopLayerPrefab;
    public GameObject upgradeLayerPrefab;
    // Use this for initialization
    void Start()
    {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.setSuccessLayer(this.gameObject);
        // Deactivating after handing itself to GameControl keeps the panel hidden until
        // GameControl shows it; Start has to run once while the panel is active for that
        // registration to happen.
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void initUi(){
        // Unity names instances after their prefab with (Clone) appended, so this finds and
        // removes content left from a previous call and keeps one copy.
        if(transform.Find("successContentBg(Clone)") != null){
            Destroy(transform.Find("successContentBg(Clone)").gameObject);
        }
        GameObject success = Instantiate(successPrefab,this.transform);
        //等级
        GameObject levelnum = success.transform.Find("level").Find("num").gameObject;
        Text level = levelnum.GetComponent<Text>();
        int lev = GameData.Instance.Level;
        // The label shows one less than GameData.Level; with Level at 5 it reads 4.
        lev--;
        level.text = ""+lev;
        //当前分数
        GameObject scoreNum = success.transform.Find("score").Find("num").gameObject;
        Text score = scoreNum.GetComponent<Text>();
        score.text = ""+GameData.Instance.curScore;
        //历史分数
        GameObject historyScoreNum = success.transform.Find("scoreHistory").Find("num").gameObject;
        Text historyScore = historyScoreNum.GetComponent<Text>();
        historyScore.text = ""+GameData.Instance.HistoryScore;
        GameData.Instance.showInterstitial("2");
    }

    public void getRewardVideo(){
        print("success getrewardvideo");
        if(GameData.Instance.curCoin > 0){
            GameData.Instance.Coin += GameData.Instance.curCoin;
            EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
            edgeLayer.showTaskDialog("获得"+GameData.Instance.curCoin+"金币");
            GameUiLayer gameUiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
            gameUiLayer.updateCoin(GameData.Instance.Coin);
            // Zeroing curCoin makes later calls skip the whole block, so the coins are paid out
            // once.
            GameData.Instance.curCoin = 0;
            GameData.Instance.showInterstitial("7");
        }
    }

    public void restartGame(){
        //关闭successlayer
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.hideSuccessLayer();
        GameUiLayer gameUiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        gameUiLayer.restartGame();
    }
    public void gotoShop(){
        Sound.PlayEffect2("Click");
        GameObject shopLayer = Instantiate(shopLayerPrefab);
        shopLayer.GetComponent<ShopLayer>().setFrom(1);
        // Passing false keeps the shop's local layout under the new parent instead of preserving
        // its world position.
        shopLayer.transform.SetParent(this.transform.parent,false);
    }
    public void gotoUpgrade(){
        Sound.PlayEffect2("Click");
        GameControl gameControl = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
        gameControl.showUpgradeLayer(1);
        hideView();

    }

    public void hideView(){
        transform.Find("bg").localScale = new Vector3(0,0,0);
        transform.Find("Win_Effect_01").localScale = new Vector3(0,0,0);
        transform.Find("nextLevel").localScale = new Vector3(0,0,0);
        transform.Find("upgrade").localScale = new Vector3(0,0,0);
        transform.Find("shop").localScale = new Vector3(0,0,0);
        // Find returns null if initUi has not run, and this line would then throw.
        transform.Find("successContentBg(Clone)").localScale = new Vector3(0,0,0);
    }

    public void viewFromUpgrade(){
        transform.Find("bg").localScale = new Vector3(1,1,1);
        transform.Find("Win_Effect_01").localScale = new Vector3(1,1,1);
        transform.Find("nextLevel").localScale = new Vector3(1,1,1);
        transform.Find("upgrade").localScale = new Vector3(1,1,1);
        transform.Find("shop").localScale = new Vector3(1,1,1);
        transform.Find("successContentBg(Clone)").localScale = new Vector3(1,1,1);
        GameUiLayer gameUiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        // The coin label is refreshed so that any change to the total made while the upgrade layer
        // was open shows up.
        gameUiLayer.updateCoin(GameData.Instance.Coin);
    }
}
