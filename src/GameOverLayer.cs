/*
 * Fills an end-of-run screen on Start with score, coin and destroyed-car text from GameData, then
 * sets each of four upgrade buttons to its level and next price. The price arrays hold one cost
 * per purchasable level, indexed by the current saved level. Each up method spends TotalScore on
 * the next level when affordable and refreshes the labels. restartGame and gotoHome destroy this
 * screen and hand control back to GameControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverLayer : MonoBehaviour {
    public GameObject gameUiLayerPrefab;
    public GameObject homeLayerPrefab;
    /// <summary>
    /// Price of the next upgrade indexed by the current level; array length is the number of
    /// upgrades, so car can reach level 4, boost and revenge 3, and life 2.
    /// </summary>
    int[] carLevel = { 1000, 20000, 20000, 50000 };
    int[] boostLevel = { 1000, 20000, 20000 };
    int[] revengeLevel = { 1000, 20000, 20000 };
    int[] lifeLevel = { 10000, 200000 };
    void Start() {
        initUi();
    }

    void Update() {
    }

    private void initUi() {
        // Fixed child paths under this object; if a child is missing, Find returns null and
        // reading its gameObject throws.
        Text historyScore = transform.Find("historyScore").Find("num").gameObject.GetComponent<Text>();
        historyScore.text = string.Empty + GameData.Instance.HistoryScore;

        Text coin = transform.Find("coin").Find("num").gameObject.GetComponent<Text>();
        coin.text = string.Empty + GameData.Instance.Coin;

        Text destroyCar = transform.Find("destroyCar").Find("num").gameObject.GetComponent<Text>();
        destroyCar.text = string.Empty + GameData.Instance.curDestroyCar;

        Text scoreLeft = transform.Find("left").Find("num").gameObject.GetComponent<Text>();
        scoreLeft.text = "分数 " + GameData.Instance.curScore;

        Text scoreRight = transform.Find("right").Find("num").gameObject.GetComponent<Text>();
        scoreRight.text = "最高分 " + GameData.Instance.HistoryScore;

        updateTotalScore();
        updateCarLevelButton();
        updateBoostLevelButton();
        updateRevengeLevelButton();
        updateLifeLevelButton();
    }

    public void updateCarLevelButton() {
        // At or beyond the last price the label shows the maximum text and the price display is
        // hidden; otherwise it shows the level and the next price, so CarLevel 1 shows 20000.
        if (GameData.Instance.CarLevel >= carLevel.Length) {
            updateButtonLevel("car", "最高级");
            invisibleButtonLevel("car");
        } else {
            updateButtonLevel("car", "等级" + GameData.Instance.CarLevel);
            updateButtonLevelScore("car", carLevel[GameData.Instance.CarLevel]);
        }
    }

    public void updateBoostLevelButton() {
        if (GameData.Instance.BoostLevel >= boostLevel.Length) {
            updateButtonLevel("boost", "最高级");
            invisibleButtonLevel("boost");
        } else {
            updateButtonLevel("boost", "等级" + GameData.Instance.BoostLevel);
            updateButtonLevelScore("boost", boostLevel[GameData.Instance.BoostLevel]);
        }
    }

    public void updateRevengeLevelButton() {
        if (GameData.Instance.RevengeLevel >= revengeLevel.Length) {
            updateButtonLevel("revenge", "最高级");
            invisibleButtonLevel("revenge");
        } else {
            updateButtonLevel("revenge", "等级" + GameData.Instance.RevengeLevel);
            updateButtonLevelScore("revenge", revengeLevel[GameData.Instance.RevengeLevel]);
        }
    }

    public void updateLifeLevelButton() {
        if (GameData.Instance.LifeLevel >= lifeLevel.Length) {
            updateButtonLevel("life", "最高级");
            invisibleButtonLevel("life");
        } else {
            updateButtonLevel("life", "等级" + GameData.Instance.LifeLevel);
            updateButtonLevelScore("life", lifeLevel[GameData.Instance.LifeLevel]);
        }
    }

    public void updateButtonLevel(string type, string le) {
        Text level = transform.Find("bottom").Find(type).Find("level").gameObject.GetComponent<Text>();
        level.text = le;
    }

    public void updateButtonLevelScore(string type, int score) {
        Text level = transform.Find("bottom").Find(type).Find("scoreUp").Find("num").gameObject.GetComponent<Text>();
        level.text = formatScore(score);
    }

    public void invisibleButtonLevel(string type) {
        transform.Find("bottom").Find(type).Find("scoreUp").gameObject.SetActive(false);
    }

    /// <summary>
    /// Below 100 the number is shown as is; below one million it is integer-divided by 1000 with a
    /// thousands suffix; otherwise divided by one million with a millions suffix. 20000 gives 20
    /// and 200000 gives 200, both with the thousands suffix.
    /// </summary>
    public string formatScore(int score) {
        string s;
        if (score < 100) {
            s = string.Empty + score;
        } else if (score < 1000 * 1000) {
            s = (score / 1000) + "千";
        } else {
            s = (score / (1000 * 1000)) + "百万";
        }
        return s;
    }

    public void updateTotalScore() {
        Text totalScore = transform.Find("pts").Find("num").gameObject.GetComponent<Text>();
        totalScore.text = GameData.Instance.TotalScore + "分";
    }

    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    public void getGift() {
        Sound.PlayEffect2("Click");
    }

    /// <summary>
    /// Destroys the screen found by its tag, creates a fresh game UI from the prefab, then starts a
    /// new run on the GameControl found by the gameLayer tag.
    /// </summary>
    public void restartGame() {
        Sound.PlayEffect2("Click");
        Destroy(GameObject.FindWithTag("gameOverLayer"));
        Instantiate(gameUiLayerPrefab);

        GameControl gameControl = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
        gameControl.startGame();
    }

    public void gotoHome() {
        Sound.PlayEffect2("Click");
        Destroy(GameObject.FindWithTag("gameOverLayer"));
        GameControl gameControl = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
        gameControl.showHomeLayer();
    }

    public void upCar() {
        // Checks the level is below the table length before indexing, then requires enough
        // TotalScore. The price is subtracted before the level increments because both steps use
        // the current level as the index; CarLevel 1 with 25000 points pays 20000, leaving 5000
        // and CarLevel 2.
        if (GameData.Instance.CarLevel < carLevel.Length && GameData.Instance.TotalScore >= carLevel[GameData.Instance.CarLevel]) {
            Sound.PlayEffect2("Click");
            GameData.Instance.TotalScore -= carLevel[GameData.Instance.CarLevel];
            GameData.Instance.CarLevel++;
            updateTotalScore();
            updateCarLevelButton();
        }
    }

    public void upBoost() {
        // Same purchase rule as upCar with the boost prices; both setters persist their values at
        // once.
        if (GameData.Instance.BoostLevel < boostLevel.Length && GameData.Instance.TotalScore >= boostLevel[GameData.Instance.BoostLevel]) {
            Sound.PlayEffect2("Click");
            GameData.Instance.TotalScore -= boostLevel[GameData.Instance.BoostLevel];
            GameData.Instance.BoostLevel++;
            updateTotalScore();
            updateBoostLevelButton();
        }
    }

    public void upRevenge() {
        if (GameData.Instance.RevengeLevel < revengeLevel.Length && GameData.Instance.TotalScore >= revengeLevel[GameData.Instance.RevengeLevel]) {
            Sound.PlayEffect2("Click");
            GameData.Instance.TotalScore -= revengeLevel[GameData.Instance.RevengeLevel];
            GameData.Instance.RevengeLevel++;
            updateTotalScore();
            updateRevengeLevelButton();
        }
    }

    public void upLife() {
        if (GameData.Instance.LifeLevel < lifeLevel.Length && GameData.Instance.TotalScore >= lifeLevel[GameData.Instance.LifeLevel]) {
            Sound.PlayEffect2("Click");
            GameData.Instance.TotalScore -= lifeLevel[GameData.Instance.LifeLevel];
            GameData.Instance.LifeLevel++;
            updateTotalScore();
            updateLifeLevelButton();
        }
    }
}
