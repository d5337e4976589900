/*
 * Continue-or-fail panel shown after a loss, run as a small state machine in Update through three
 * flags. init builds the content and sets needCountdown, and about 0.8 seconds later addBtn starts
 * a five-second countdown that calls gotoFail when it runs out. openVideoAd stops that countdown,
 * shows an ad and starts polling an Android helper every 0.5 seconds; reliveGame runs once the
 * helper reports true. gotoFail and reliveGame both clear the built content and hide the panel
 * through GameControl, then hand off to the fail layer or to GameUiLayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitReliveLayr : MonoBehaviour
{
    public GameObject waitPrefab;
    public GameObject countdownPrefab;
    public GameObject failLayerPrefab;
    private Image countdown;
    private bool needCountdown;
    private float addCountdownTime;
    private bool startCountdown;
    private bool startTriggerAd;
    private float triggerAdTime;
    /// <summary>
    /// Seconds left on the countdown; addBtn resets it to 5, and the fill amount is its share of 5.
    /// </summary>
    private float time = 5f;
    // Use this for initialization
    void Start()
    {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.setReliveLayer(this.gameObject);
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(startCountdown){
            time -= Time.deltaTime;
            // gotoFail clears startCountdown, so running out triggers it on one frame only. With
            // 2.5 seconds left the fill is 0.5.
            if(time > 0){
                countdown.fillAmount = time/5;
            }else{
                // 倒计时为0 弹出重玩页面
                gotoFail();
            }
        }
        // 判断时间 生成倒计时
        if(needCountdown){
            addCountdownTime += Time.deltaTime;
            // The flag is cleared along with the timer, so the countdown is added once per init.
            if(addCountdownTime > 0.8){
                addCountdownTime = 0;
                needCountdown = false;
                addBtn();
            }
        }
        // 视频播放后每0.5秒检查一次 触发复活
        if(startTriggerAd){
            triggerAdTime += Time.deltaTime;
            if(triggerAdTime > 0.5){
                triggerAdTime = 0;
                // Polling continues every half second until the helper reports true.
                if(getAdStatus()){
                    reliveGame();
                }
            }
        }
    }
    // 添加view 设置进度条及百分比
    public void init(float  value){
        GameObject contentBg = Instantiate(waitPrefab,this.transform);
        GameObject progressGameObject = contentBg.transform.Find("progress").gameObject;
        Slider progress = progressGameObject.GetComponent<Slider>();
        progress.value = value;
        GameObject progressTitleGameObject = contentBg.transform.Find("progressTitle2").gameObject;
        Text progressTitle = progressTitleGameObject.GetComponent<Text>();
        // Truncates to a whole percent: 0.456 shows 45%.
        progressTitle.text = (int)(value*100) + "%";
        GameObject scoreNum = contentBg.transform.Find("score").Find("num").gameObject;
        Text score = scoreNum.GetComponent<Text>();
        score.text = ""+GameData.Instance.curScore;
        GameObject historyScoreNum = contentBg.transform.Find("scoreHistory").Find("num").gameObject;
        Text historyScore = historyScoreNum.GetComponent<Text>();
        historyScore.text = ""+GameData.Instance.HistoryScore;

        needCountdown = true;
    }

    public void addBtn(){
        startCountdown = true;
        Instantiate(countdownPrefab,this.transform);
        time = 5f;
        // The countdown prefab was just instantiated under this transform, so its clone name finds
        // it here.
        countdown = this.transform.Find("countdown(Clone)").Find("progress").gameObject.GetComponent<Image>();
        countdown.fillAmount = 1;
    }
    public void gotoFail(){
        startCountdown = false;
        if(transform.Find("waitContentBg(Clone)") != null){
            Destroy(transform.Find("waitContentBg(Clone)").gameObject);
        }
        if(transform.Find("countdown(Clone)") != null){
            Destroy(transform.Find("countdown(Clone)").gameObject);
        }
        // A child named countdown without the clone suffix is removed as well.
        if(transform.Find("countdown") != null){
            Destroy(transform.Find("countdown").gameObject);
        }
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.hideReliveLayer();
        gameControl.showFailLayer();
    }
    public void openVideoAd(){
        // Stopping the countdown here keeps it from sending the player to the fail layer while the
        // ad plays.
        startCountdown = false;
        print("openvideoad");
        GameData.Instance.showInterstitial("3");
        startTriggerAd = true;
    }

    public void reliveGame(){
        startTriggerAd = false;
        if(transform.Find("waitContentBg(Clone)") != null){
            Destroy(transform.Find("waitContentBg(Clone)").gameObject);
        }
        if(transform.Find("countdown(Clone)") != null){
            Destroy(transform.Find("countdown(Clone)").gameObject);
        }
        if(transform.Find("countdown") != null){
            Destroy(transform.Find("countdown").gameObject);
        }
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.hideReliveLayer();
        GameUiLayer gameUiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        gameUiLayer.reliveGame();

    }


     public  bool getAdStatus(){
        bool result = false;
        // Calls a static Java method through JNI, which works only in an Android player; the using
        // block releases the Java class reference.
        using (AndroidJavaClass jc = new AndroidJavaClass ("com.minigame.util.AdUtil")) {
            result = jc.CallStatic<bool> ("getAdStatus");
        }
        return result;
    }

     public  bool getAdCache(){
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass ("com.minigame.util.AdUtil")) {
            result = jc.CallStatic<bool> ("getAdCache");
        }
        return result;
    }
}
