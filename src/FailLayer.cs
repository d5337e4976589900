/*
 * Drives the game-over screen. On Start it registers itself with the GameControl tagged gameLayer
 * and hides itself, so it waits inactive until shown elsewhere. initUi builds a result panel with
 * level, current score and best score from GameData, adds home and restart buttons, and requests
 * an interstitial. The buttons hand control back to GameControl and GameUiLayer. gotoUpgrade and
 * viewFromUpgrade hide and restore this screen around the upgrade layer by scaling its children.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FailLayer : MonoBehaviour
{
    public GameObject homeLayerPrefab;
    public GameObject shopLayerPrefab;
    public GameObject upgradeLayerPrefab;
    public GameObject failPrefab;
    public GameObject homePrefab;
    public GameObject restartPrefab;
    /// <summary>
    /// Set from outside to start a delayed slide of the result panel. Update clears it once
    /// moveLevel has been called.
    /// </summary>
    public bool needMove;
    public float moveTime;

    // Start is called before the first frame update
    void Start()
    {
        // Start runs only once the object is first active, so it must start active for this
        // registration to happen.
        GameControl game = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        game.setFailLayer(this.gameObject);
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (needMove)
        {
            moveTime += Time.deltaTime;
            // After more than 0.3 s of accumulated frame time, the slide fires once and the timer
            // resets. The tween then adds its own 0.8 s delay, so the panel starts moving roughly
            // 1.1 s after needMove is set.
            if (moveTime > 0.3f)
            {
                needMove = false;
                moveTime = 0f;
                moveLevel();
            }
        }
    }

    public void initUi()
    {
        addBtn();
        GameData.Instance.showInterstitial("2");
    }

    public void moveLevel()
    {
        // Tweens the world x of the failContentBg child to 0 over 0.1 s.
        transform.Find("failContentBg").DOMoveX(0, 0.1f).SetDelay(0.8f);
    }

    public void addBtn()
    {
        // Removes panels and buttons from earlier calls, including non-clone home and restart
        // children, so repeated calls leave a single set. Destroy is deferred to the end of the
        // frame, so old and new objects coexist until then.
        if (transform.Find("failContentBg(Clone)") != null)
        {
            GameObject.Destroy(transform.Find("failContentBg(Clone)")?.gameObject);
        }
        if (transform.Find("home(Clone)") != null)
        {
            GameObject.Destroy(transform.Find("home(Clone)")?.gameObject);
        }
        if (transform.Find("restart(Clone)") != null)
        {
            GameObject.Destroy(transform.Find("restart(Clone)")?.gameObject);
        }
        if (transform.Find("home") != null)
        {
            GameObject.Destroy(transform.Find("home")?.gameObject);
        }
        if (transform.Find("restart") != null)
        {
            GameObject.Destroy(transform.Find("restart")?.gameObject);
        }

        GameObject failContent = GameObject.Instantiate(failPrefab, transform);

        // The panel prefab needs level, score and scoreHistory children, each with a num child
        // holding a Text.
        Text level = failContent.transform.Find("level").Find("num").gameObject.GetComponent<Text>();
        level.text = "" + GameData.Instance.Level;

        Text score = failContent.transform.Find("score").Find("num").gameObject.GetComponent<Text>();
        score.text = "" + GameData.Instance.curScore;

        Text scoreHistory = failContent.transform.Find("scoreHistory").Find("num").gameObject.GetComponent<Text>();
        scoreHistory.text = "" + GameData.Instance.HistoryScore;

        // These are created under this layer, so they get the "(Clone)" names that gotoUpgrade and
        // viewFromUpgrade look up.
        GameObject.Instantiate(homePrefab, transform);
        GameObject.Instantiate(restartPrefab, transform);
    }

    public void gotoHome()
    {
        // In both gotoHome and restartGame, the fail layer is hidden through GameControl before
        // GameUiLayer takes over.
        GameControl game = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        game.hideFailLayer();

        GameUiLayer ui = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        ui.gotoHome();
    }

    public void restartGame()
    {
        GameControl game = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        game.hideFailLayer();

        GameUiLayer ui = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        ui.restartGame();
    }

    public void gotoShop()
    {
        Sound.PlayEffect2("Click");
        GameObject shop = GameObject.Instantiate(shopLayerPrefab);
        shop.GetComponent<ShopLayer>().setFrom(1);
        // worldPositionStays false keeps the shop's prefab local layout and makes it a sibling of
        // this screen rather than its child.
        shop.transform.SetParent(transform.parent, false);
    }

    public void gotoUpgrade()
    {
        Sound.PlayEffect2("Click");

        GameControl game = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
        game.showUpgradeLayer(2);

        // Children are shrunk to zero scale instead of being deactivated. viewFromUpgrade restores
        // the same seven, so the two lists must match. All seven must exist, so addBtn must have
        // run first.
        transform.Find("bg").localScale = new Vector3(0, 0, 0);
        transform.Find("Lose_Effect_01").localScale = new Vector3(0, 0, 0);
        transform.Find("shop").localScale = new Vector3(0, 0, 0);
        transform.Find("upgrade").localScale = new Vector3(0, 0, 0);
        transform.Find("failContentBg(Clone)").localScale = new Vector3(0, 0, 0);
        transform.Find("home(Clone)").localScale = new Vector3(0, 0, 0);
        transform.Find("restart(Clone)").localScale = new Vector3(0, 0, 0);
    }

    public void viewFromUpgrade()
    {
        transform.Find("bg").localScale = new Vector3(1f, 1f, 1);
        transform.Find("Lose_Effect_01").localScale = new Vector3(1f, 1f, 1);
        transform.Find("shop").localScale = new Vector3(1f, 1f, 1);
        transform.Find("upgrade").localScale = new Vector3(1f, 1f, 1);
        transform.Find("failContentBg(Clone)").localScale = new Vector3(1f, 1f, 1);
        transform.Find("home(Clone)").localScale = new Vector3(1f, 1f, 1);
        transform.Find("restart(Clone)").localScale = new Vector3(1f, 1f, 1);

        GameUiLayer ui = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        // Refreshes the coin display from GameData after returning from the upgrade layer.
        ui.updateCoin(GameData.Instance.Coin);
    }
}
