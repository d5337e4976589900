/*
 * Runs the in-run HUD: a per-frame loop ticks the score and a survival timer, tracks one randomly
 * chosen task per run, and counts a three-step boost chain whose third step starts a timed revenge
 * phase. It also tracks lives and drives the relive, fail and success flow. Score, coins, level
 * and upgrade levels live in the GameData singleton. The car is reached through the "car" tag and
 * its CarMove component, and the overlay layers are shown through GameControl on the "gameLayer"
 * tag. Flags such as hasDialog, hasRelive and currentTaskNum persist between calls, and only
 * initUi and resetData clear parts of them, so a fresh run needs resetData followed by initUi,
 * which is the order restartGame uses. HUD children are looked up by name on every use, so
 * renaming any child in the prefab breaks the matching lookup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameUiLayer : MonoBehaviour
{

    /// <summary>
    /// Instantiated under this object by playTutorial, and later found again by their Unity
    /// "(Clone)" names in playTutorial and invisibleTutorial.
    /// </summary>
    public GameObject leftHandPrefab;
    public GameObject rightHandPrefab;

    public GameObject levelPrefab;
    public GameObject failLayerPrefab;
    public GameObject successLayerPrefab;
    public GameObject waitReliveLayerPrefab;
    public GameObject homeLayerPrefab;
    public GameObject boostAniPrefab;
    public GameObject boostAniPrefab2;
    public GameObject revengeAniPrefab;
    public GameObject itemScorePrefab;
    public GameObject itemCoinPrefab;
    public GameObject itemEmojiPrefab;

    public GameObject coinEffectPrefab;

    /// <summary>
    /// When true, Update stops adding score and survival progress. pauseGame and the relive, fail
    /// and success paths set it, and resumeGame, reliveGame and resetData clear it.
    /// </summary>
    private bool pauseCar = false;
    /// <summary>
    /// Accumulates frame time between score ticks and is reset to zero on each tick, so any
    /// overshoot past 0.1 s is dropped.
    /// </summary>
    private float time = 0f;

    /// <summary>
    /// Weighted count of destroyed police cars: 2 for a direct hit and 1 for a knock-on hit. It is
    /// copied into GameData after every destruction and cleared by resetData.
    /// </summary>
    private int curDestroyCar = 0;

    /// <summary>
    /// Assigned only in showBigTime, so it stays null until the first revenge phase. Update reads
    /// it only while bigTimeProgress is true.
    /// </summary>
    private Slider slider;
    private bool bigTimeProgress = false;
    /// <summary>
    /// Number of boosts collected since the last reset. Steps 1 to 3 each have their own reward,
    /// and values above 3 have no effect in addBigTime.
    /// </summary>
    private int bigTimeCount = 0;
    /// <summary>
    /// Length of the revenge phase in seconds. initUi recomputes it from RevengeLevel, for example
    /// level 2 gives 5 + 0.6 = 5.6 s.
    /// </summary>
    private float bigTimes = 5.00f;

    /// <summary>
    /// Allows exactly one relive per run: the first time lives run out it leads to the relive
    /// offer, and the next time it leads to fail. Only initUi clears it.
    /// </summary>
    private bool hasRelive = false;
    /// <summary>
    /// Guard shared by gotoWaitRelive, gotoSuccess, gotoFail and pauseGame, so only one end-of-run
    /// dialog can start and pausing is blocked while one is up.
    /// </summary>
    private bool hasDialog = false;

    /// <summary>
    /// Remaining lives, always initialised within 1..3 by initLife. lostLife decrements it, and the
    /// matching HUD marker is hidden first.
    /// </summary>
    private int lifeCount = 1;

    private bool willShowSuccessLayer = false;//是否需要显示过关效果
    /// <summary>
    /// Seconds elapsed since gotoSuccess. Update shows the success layer once this passes 1 s.
    /// </summary>
    private float delayShowSuccess = 0f;

    /// <summary>
    /// Task kind, 0 to 4, picked by getTaskTitle. updateTaskProgress ignores any report whose type
    /// differs from it.
    /// </summary>
    private int taskType = 0;
    /// <summary>
    /// A float because the survival task adds 0.1 per score tick. It is not reset by initUi, only
    /// by resetData.
    /// </summary>
    private float currentTaskNum = 0;
    /// <summary>
    /// Target for the current task, clamped per type in getTaskTitle. It is the divisor for the
    /// progress bar value.
    /// </summary>
    private int taskNum = 1;
    private Slider taskProgress;

    /// <summary>
    /// Registers this HUD with GameControl and then deactivates itself, so Update does not run
    /// until GameControl activates the object again.
    /// </summary>
    void Start()
    {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.setUiLayer(gameObject);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Three timers run each frame while the object is active: the score tick, the revenge
    /// countdown and the delayed success layer.
    /// </summary>
    void Update()
    {
        time += Time.deltaTime;
        // Every tick of just over 0.1 s adds 1 point and 0.1 to survival task progress. For
        // example, a 35-second survival task needs about 350 ticks.
        if (time > 0.1 && !pauseCar)
        {
            time = 0f;
            GameData.Instance.curScore++;
            // Shakes the score text once every 10 points, which is roughly once per second of
            // play.
            if (GameData.Instance.curScore % 10 == 0)
            {
                scoreShakePosition();
            }
            updateScore(GameData.Instance.curScore);
            updateTaskProgress(0, 0.1f);
        }

        if (bigTimeProgress)
        {
            // Dividing by bigTimes drains the bar from 1 to 0 in bigTimes seconds, for example in
            // 5.6 s at 0.17857 per second.
            slider.value -= Time.deltaTime / bigTimes;
            if (slider.value <= 0f)
            {
                // The flag is cleared before resetBigTime so the countdown stops even if the
                // slider stays at or below zero.
                bigTimeProgress = false;
                resetBigTime();
            }
        }

        if (willShowSuccessLayer)
        {
            delayShowSuccess += Time.deltaTime;
            // Gives a one-second delay between reaching the goal and the success layer.
            // gotoSuccess has already paused the car during this time.
            if (delayShowSuccess > 1)
            {
                willShowSuccessLayer = false;
                delayShowSuccess = 0f;
                showSuccessLayer();
            }
        }
    }

    /// <summary>
    /// Prepares the HUD for a new run. It restores the sorting order and the "near" group hidden by
    /// the dialogs, reloads coin, score, task, lives and level tags, and hides the boost
    /// indicators. It does not clear currentTaskNum, so callers run resetData first.
    /// </summary>
    public void initUi()
    {

        hasDialog = false;
        hasRelive = false;

        Canvas canvas = gameObject.GetComponent<Canvas>();
        // The dialog paths lower this to 0, so it has to be put back to 5 for play.
        canvas.sortingOrder = 5;

        transform.Find("near").gameObject.SetActive(true);

        // Revenge duration grows by 0.3 s per RevengeLevel on top of a 5 s base.
        bigTimes = (5.00f + GameData.Instance.RevengeLevel * 0.3f);

        Text coinTxt = transform.Find("coin").Find("num").gameObject.GetComponent<Text>();
        coinTxt.text = "" + GameData.Instance.Coin;

        Text currentScoreTxt = transform.Find("currentScore").Find("num").gameObject.GetComponent<Text>();
        currentScoreTxt.text = "0 分";

        Text taskTitle = transform.Find("taskTitle").gameObject.GetComponent<Text>();
        // getTaskTitle also sets taskType and taskNum and shows the task dialog, so this line
        // chooses the run's task.
        taskTitle.text = getTaskTitle();

        taskProgress = transform.Find("task").gameObject.GetComponent<Slider>();
        // The bar is reset here, but the accumulated task count is cleared only by resetData.
        taskProgress.value = 0f;
        transform.Find("near").Find("n1s").gameObject.SetActive(false);
        transform.Find("near").Find("n2s").gameObject.SetActive(false);
        transform.Find("near").Find("n3s").gameObject.SetActive(false);
        transform.Find("near").Find("Fire_Effect_01").gameObject.SetActive(false);
        transform.Find("near").Find("Fire_Effect_02").gameObject.SetActive(false);
        transform.Find("near").Find("Fire_Effect_03").gameObject.SetActive(false);

        initLife();
        initLevelTag();

        //新手教学
        if (GameData.Instance.TutorialTimes >= 5)
        {
            return;
        }
        GameData.Instance.TutorialTimes++;
        playTutorial();
    }

    /// <summary>
    /// Removes any hand instances left from an earlier run before creating new ones, matching them
    /// by Unity's "(Clone)" suffix on instantiated copies.
    /// </summary>
    public void playTutorial()
    {

        if (transform.Find("left(Clone)") != null)
        {
            Destroy(transform.Find("left(Clone)").gameObject);
        }
        if (transform.Find("right(Clone)") != null)
        {
            Destroy(transform.Find("right(Clone)").gameObject);
        }

        Instantiate(leftHandPrefab, transform);
        Instantiate(rightHandPrefab, transform);
    }

    /// <summary>
    /// Lives are 1 plus LifeLevel, capped at 3. The matching "l" and "ls" markers are shown and the
    /// rest hidden, for example LifeLevel 1 gives 2 lives with l3 and l3s hidden. Values of
    /// lifeCount outside 1..3 change no markers.
    /// </summary>
    public void initLife()
    {
        lifeCount = 1 + GameData.Instance.LifeLevel;
        if (lifeCount >= 3)
        {
            lifeCount = 3;
            transform.Find("life").Find("l1").gameObject.SetActive(true);
            transform.Find("life").Find("l1s").gameObject.SetActive(true);
            transform.Find("life").Find("l2").gameObject.SetActive(true);
            transform.Find("life").Find("l2s").gameObject.SetActive(true);
            transform.Find("life").Find("l3").gameObject.SetActive(true);
            transform.Find("life").Find("l3s").gameObject.SetActive(true);
        }
        else if (lifeCount == 2)
        {
            transform.Find("life").Find("l3").gameObject.SetActive(false);
            transform.Find("life").Find("l3s").gameObject.SetActive(false);
            transform.Find("life").Find("l1").gameObject.SetActive(true);
            transform.Find("life").Find("l1s").gameObject.SetActive(true);
            transform.Find("life").Find("l2").gameObject.SetActive(true);
            transform.Find("life").Find("l2s").gameObject.SetActive(true);

        }
        else if (lifeCount == 1)
        {
            transform.Find("life").Find("l2").gameObject.SetActive(false);
            transform.Find("life").Find("l2s").gameObject.SetActive(false);
            transform.Find("life").Find("l3").gameObject.SetActive(false);
            transform.Find("life").Find("l3s").gameObject.SetActive(false);
            transform.Find("life").Find("l1").gameObject.SetActive(true);
            transform.Find("life").Find("l1s").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Draws the current and next level numbers using one sprite per digit, loaded from
    /// "num/Serialnumber_" plus the digit. All digit slots are hidden first and only the slots
    /// needed are shown. Each image is resized to its sprite's texture rect so digits of different
    /// widths keep their native size.
    /// </summary>
    public void initLevelTag()
    {
        Transform transform1 = transform.Find("currentLevel");
        for (int i = 0; i < transform1.childCount; i++)
        {
            transform1.GetChild(i).gameObject.SetActive(false);
        }
        Transform transform2 = transform.Find("nextLevel");
        for (int i = 0; i < transform2.childCount; i++)
        {
            transform2.GetChild(i).gameObject.SetActive(false);
        }

        //current
        if (GameData.Instance.Level < 10)
        {
            GameObject g1 = transform1.Find("l1").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (GameData.Instance.Level), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);
        }
        else if (GameData.Instance.Level < 100)
        {
            int currentLevelL1 = GameData.Instance.Level % 10;
            GameObject g1 = transform1.Find("l1").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL1), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL2 = GameData.Instance.Level / 10;
            g1 = transform1.Find("l2").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL2), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);
        }
        else if (GameData.Instance.Level < 1000)
        {
            int currentLevelL1 = GameData.Instance.Level % 10;
            GameObject g1 = transform1.Find("l1").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL1), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL2 = GameData.Instance.Level / 10 % 10;
            g1 = transform1.Find("l2").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL2), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL3 = GameData.Instance.Level / 100;
            g1 = transform1.Find("l3").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL3), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);
        }
        else
        {
            // Levels of 10000 and above are shown as 9999 so they fit the four slots.
            int currentLevel = 9999;
            if (GameData.Instance.Level < 10000)
            {
                currentLevel = GameData.Instance.Level;
            }
            int currentLevelL1 = currentLevel % 10;
            GameObject g1 = transform1.Find("l1").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL1), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL2 = currentLevel / 10 % 10;
            g1 = transform1.Find("l2").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL2), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL3 = currentLevel / 100 % 10;
            g1 = transform1.Find("l3").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL3), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL4 = currentLevel / 1000;
            g1 = transform1.Find("l4").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL4), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

        }

        //next
        if (GameData.Instance.Level + 1 < 10)
        {
            GameObject g1 = transform2.Find("l4").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (GameData.Instance.Level + 1), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);
        }
        else if (GameData.Instance.Level + 1 < 100)
        {
            int currentLevelL1 = (GameData.Instance.Level + 1) / 10;
            GameObject g1 = transform2.Find("l4").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL1), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL2 = (GameData.Instance.Level + 1) % 10;
            g1 = transform2.Find("l3").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL2), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);
        }
        else if (GameData.Instance.Level + 1 < 1000)
        {
            int currentLevelL1 = (GameData.Instance.Level + 1) / 100;
            GameObject g1 = transform2.Find("l4").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL1), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL2 = (GameData.Instance.Level + 1) / 10 % 10;
            g1 = transform2.Find("l3").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL2), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL3 = (GameData.Instance.Level + 1) % 10;
            g1 = transform2.Find("l2").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL3), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);
        }
        else
        {
            // As for the current level, next levels of 10000 and above are shown as 9999.
            int currentLevel = 9999;
            if (GameData.Instance.Level + 1 < 10000)
            {
                currentLevel = GameData.Instance.Level + 1;
            }
            int currentLevelL1 = (currentLevel) / 1000;
            GameObject g1 = transform2.Find("l4").gameObject;
            g1.SetActive(true);
            Image s1 = g1.GetComponent<Image>();
            Sprite spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL1), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL2 = (currentLevel) / 100 % 10;
            g1 = transform2.Find("l3").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL2), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL3 = (currentLevel) / 10 % 10;
            g1 = transform2.Find("l2").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL3), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

            int currentLevelL4 = (currentLevel) % 10;
            g1 = transform2.Find("l1").gameObject;
            g1.SetActive(true);
            s1 = g1.GetComponent<Image>();
            spriteL1 = Resources.Load("num/Serialnumber_" + (currentLevelL4), typeof(Sprite)) as Sprite;
            s1.sprite = spriteL1;
            s1.rectTransform.sizeDelta = new Vector2(s1.sprite.textureRect.width, s1.sprite.textureRect.height);

        }


    }

    /// <summary>
    /// Picks one of five task types at random, because Random.Range with int bounds excludes 5. The
    /// target scales with currentLevel, which is Level / 10 + 1. For example, Level 23 gives
    /// currentLevel 3, so the targets are 35 seconds, 7 police cars, 3 revenges, 4 items or 3 cars
    /// during revenge, each capped as shown. The method sets taskType and taskNum, shows the title
    /// in the EdgeLayer dialog and returns the title.
    /// </summary>
    public string getTaskTitle()
    {
        int currentLevel = GameData.Instance.Level / 10 + 1;
        string title = string.Empty;
        int t = Random.Range(0, 5);
        if (t == 0)
        {
            taskType = 0;
            taskNum = 20 + 5 * currentLevel;
            if (taskNum > 90)
            {
                taskNum = 90;
            }
            title = "存活" + taskNum + "秒";
        }
        else if (t == 1)
        {
            taskType = 1;
            taskNum = 4 + currentLevel;
            if (taskNum > 30)
            {
                taskNum = 30;
            }
            title = "摧毁" + taskNum + "辆警车";
        }
        else if (t == 2)
        {
            taskType = 2;
            taskNum = currentLevel;
            if (taskNum > 8)
            {
                taskNum = 8;
            }
            title = "复仇" + taskNum + "次";
        }
        else if (t == 3)
        {
            taskType = 3;
            taskNum = 1 + currentLevel;
            if (taskNum > 15)
            {
                taskNum = 15;
            }
            title = "获得" + taskNum + "次道具";
        }
        else if (t == 4)
        {
            taskType = 4;
            taskNum = currentLevel;
            if (taskNum > 20)
            {
                taskNum = 20;
            }
            title = "复仇期间摧毁" + taskNum + "辆汽车";
        }

        //显示提示框
        EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
        edgeLayer.showTaskDialog(title);

        return title;
    }

    /// <summary>
    /// Progress reports for other task types are ignored, which lets callers report several types
    /// at once. When the target is reached gotoSuccess runs. Later reports still call it, but
    /// hasDialog stops them. For example, with 7 cars, 3 direct hits give 6, then one knock-on hit
    /// reaches 7 and triggers success.
    /// </summary>
    public void updateTaskProgress(int type, float value)
    {
        if (type == taskType)
        {
            currentTaskNum += value;
            taskProgress.value = currentTaskNum / taskNum;
            if (currentTaskNum >= taskNum)
            {
                gotoSuccess();
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount and the child indices stay valid
    /// throughout the loop.
    /// </summary>
    public void clearAni()
    {
        GameObject aniLayer = transform.Find("ani").gameObject;
        int num = aniLayer.transform.childCount;
        for (int i = 0; i < num; i++)
        {
            Destroy(aniLayer.transform.GetChild(i).gameObject);
        }
    }

    private void updateScore(int score)
    {
        Text currentScoreTxt = transform.Find("currentScore").Find("num").gameObject.GetComponent<Text>();
        currentScoreTxt.text = score.ToString();
    }

    /// <summary>
    /// Resets the scale first because scoreShakeScale may have left it enlarged. It then shakes for
    /// 0.1 s with strength 10 on x and 2 on y, vibrato 10 and randomness 90, without snapping.
    /// </summary>
    private void scoreShakePosition()
    {
        transform.Find("currentScore").Find("num").localScale = new Vector3(1f, 1f, 1f);
        transform.Find("currentScore").Find("num").DOShakePosition(0.1f, new Vector3(10f, 2f, 0f), 10, 90f, false);
    }

    /// <summary>
    /// Resets the position that a shake may have moved, then scales the text to 2 over 0.1 s and
    /// back to 1 over another 0.1 s.
    /// </summary>
    private void scoreShakeScale()
    {
        transform.Find("currentScore").Find("num").localPosition = new Vector3(0, 0, 0);
        transform.Find("currentScore").Find("num").DOScale(2f, 0.1f).OnComplete(delegate ()
        {
            transform.Find("currentScore").Find("num").DOScale(1f, 0.1f);
        });

    }

    public void updateCoin(int coin)
    {
        Text coinTxt = transform.Find("coin").Find("num").gameObject.GetComponent<Text>();
        coinTxt.text = "" + coin;
    }

    public int getBigTimeCount()
    {
        return bigTimeCount;
    }

    /// <summary>
    /// Advances the boost chain. Steps 1 and 2 each give 80 points, step 3 gives 200, and every
    /// step shows a floating score at the car and its own animation. Step 3 also starts the revenge
    /// phase and turns on the three fire effects. Counts above 3 light no indicator and give
    /// nothing. resetBigTime sets the count back to 0 when the revenge bar runs out.
    /// </summary>
    public void addBigTime()
    {
        bigTimeCount++;
        if (bigTimeCount <= 3)
        {
            transform.Find("near").gameObject.SetActive(true);
            // Lights indicator n1s, n2s or n3s to match the current step.
            transform.Find("near").Find("n" + bigTimeCount + "s").gameObject.SetActive(true);
        }
        if (bigTimeCount == 1)
        {
            GameObject car = GameObject.FindWithTag("car");
            generateItemScore(car.transform.position, 80);
            GameData.Instance.curScore += 80;
            scoreShakeScale();
            showBoostAni();
        }
        else if (bigTimeCount == 2)
        {
            GameObject car = GameObject.FindWithTag("car");
            generateItemScore(car.transform.position, 80);
            GameData.Instance.curScore += 80;
            scoreShakeScale();
            showBoostAni2();
        }
        else if (bigTimeCount == 3)
        {
            GameObject car = GameObject.FindWithTag("car");
            generateItemScore(car.transform.position, 200);
            GameData.Instance.curScore += 200;
            scoreShakeScale();
            showRevengeAni();
        }

        if (bigTimeCount == 3)
        {
            showBigTime();

            //出特效
            transform.Find("near").Find("Fire_Effect_01").gameObject.SetActive(true);
            transform.Find("near").Find("Fire_Effect_02").gameObject.SetActive(true);
            transform.Find("near").Find("Fire_Effect_03").gameObject.SetActive(true);
        }
    }

    private void showBoostAni()
    {
        Transform aniLayer = transform.Find("ani");
        Instantiate(boostAniPrefab, aniLayer);
    }

    private void showBoostAni2()
    {
        Transform aniLayer = transform.Find("ani");
        Instantiate(boostAniPrefab2, aniLayer);
    }

    private void showRevengeAni()
    {
        Transform aniLayer = transform.Find("ani");
        Instantiate(revengeAniPrefab, aniLayer);
    }

    /// <summary>
    /// Ends the revenge phase by clearing the boost count and hiding the bar, step indicators and
    /// fire effects. It takes the car out of revenge mode if a car is present.
    /// </summary>
    private void resetBigTime()
    {
        bigTimeCount = 0;
        transform.Find("Slider").gameObject.SetActive(false);
        transform.Find("near").Find("n1s").gameObject.SetActive(false);
        transform.Find("near").Find("n2s").gameObject.SetActive(false);
        transform.Find("near").Find("n3s").gameObject.SetActive(false);
        transform.Find("near").Find("Fire_Effect_01").gameObject.SetActive(false);
        transform.Find("near").Find("Fire_Effect_02").gameObject.SetActive(false);
        transform.Find("near").Find("Fire_Effect_03").gameObject.SetActive(false);
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.setRevengeCar(false);
        }
    }

    /// <summary>
    /// Starts the countdown that Update drains by showing the bar at full and setting
    /// bigTimeProgress. Revenge mode and the revenge task credit apply only if a car is found.
    /// </summary>
    private void showBigTime()
    {
        GameObject childSlider = transform.Find("Slider").gameObject;
        childSlider.SetActive(true);
        slider = childSlider.GetComponent<Slider>();
        slider.value = 1f;
        bigTimeProgress = true;

        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.setRevengeCar(true);
            updateTaskProgress(2, 1f);
        }
    }

    /// <summary>
    /// Shows a coin tip at the car, then adds to both the saved coin total and this run's coin
    /// count and refreshes the label.
    /// </summary>
    public void addCoin(int num)
    {

        //金币文字提示
        GameObject car = GameObject.FindWithTag("car");
        generateCoinTip(car.transform.position, num);

        GameData.Instance.Coin += num;
        Text coinTxt = transform.Find("coin").Find("num").gameObject.GetComponent<Text>();
        coinTxt.text = "" + GameData.Instance.Coin;
        GameData.Instance.curCoin += num;
    }

    /// <summary>
    /// Hides the "s" marker for the current life before decrementing. At zero lives the first loss
    /// offers a relive and the second loss fails the run.
    /// </summary>
    public void lostLife()
    {
        if (lifeCount > 0)
        {
            // The check keeps the child name within l1s..l3s when this is called again after lives
            // are already at zero.
            transform.Find("life").Find("l" + lifeCount + "s").gameObject.SetActive(false);
        }
        lifeCount--;
        if (lifeCount <= 0)
        {
            Sound.StopDrift2("drift");
            if (!hasRelive)
            {
                hasRelive = true;
                gotoWaitRelive();
            }
            else
            {
                gotoFail();
            }
        }
    }

    /// <summary>
    /// Stops play and asks GameControl for the relive layer, passing the current task bar value.
    /// The best score is saved first, so it is kept even if the player quits from that layer.
    /// </summary>
    public void gotoWaitRelive()
    {
        if (hasDialog)
        {
            return;
        }
        hasDialog = true;

        Sound.PlayEffect2("pop");

        if (GameData.Instance.curScore > GameData.Instance.HistoryScore)
        {
            GameData.Instance.HistoryScore = GameData.Instance.curScore;
        }
        updateScore(GameData.Instance.curScore);
        pauseCar = true;
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.pauseCar(0);

        }
        Canvas canvas = gameObject.GetComponent<Canvas>();
        // Play uses sorting order 5, and the dialog paths drop it to 0. reliveGame and initUi
        // restore 5.
        canvas.sortingOrder = 0;
        transform.Find("near").gameObject.SetActive(false);

        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.showReliveLayer(taskProgress.value);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so resetData still runs on this instance after
    /// the call.
    /// </summary>
    public void gameover()
    {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
        gameControl.stopGame();
        Destroy(gameObject);
        resetData();
    }

    /// <summary>
    /// Completes the level by saving the best score, incrementing Level and pausing the car with
    /// argument 1. The layer itself waits for Update to count one second through
    /// willShowSuccessLayer. hasDialog stops a relive or fail from starting in the meantime.
    /// </summary>
    public void gotoSuccess()
    {
        if (hasDialog)
        {
            return;
        }
        hasDialog = true;
        Sound.StopDrift2("drift");
        if (GameData.Instance.curScore > GameData.Instance.HistoryScore)
        {
            GameData.Instance.HistoryScore = GameData.Instance.curScore;
        }
        updateScore(GameData.Instance.curScore);
        GameData.Instance.Level++;
        pauseCar = true;
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.pauseCar(1);
        }

        willShowSuccessLayer = true;
    }

    /// <summary>
    /// Runs after the success delay. It lowers the HUD, shows the success layer through GameControl
    /// and then pauses the car with argument 0.
    /// </summary>
    public void showSuccessLayer()
    {
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.sortingOrder = 0;
        transform.Find("near").gameObject.SetActive(false);

        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.showSuccessLayer();

        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.pauseCar(0);
        }
    }

    /// <summary>
    /// Ends the run as a loss, with the same score saving, pausing and HUD lowering as the relive
    /// path but showing the fail layer.
    /// </summary>
    public void gotoFail()
    {
        if (hasDialog)
        {
            return;
        }
        hasDialog = true;
        Sound.StopDrift2("drift");

        if (GameData.Instance.curScore > GameData.Instance.HistoryScore)
        {
            GameData.Instance.HistoryScore = GameData.Instance.curScore;
        }
        updateScore(GameData.Instance.curScore);
        pauseCar = true;
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.pauseCar(0);
        }
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.sortingOrder = 0;
        transform.Find("near").gameObject.SetActive(false);

        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        gameControl.showFailLayer();
    }

    //重置数据
    public void resetData()
    {
        GameData.Instance.curCoin = 0;
        GameData.Instance.curScore = 0;
        curDestroyCar = 0;

        currentTaskNum = 0;

        bigTimeCount = 0;
        pauseCar = false;
    }

    /// <summary>
    /// Rewards depend on police level, with unlisted levels falling back to 10 coins and 10 points.
    /// A coin pickup worth coinNum is always spawned at the wreck, and extra coins are credited
    /// directly. For example, a direct hit on a level 3 car spawns a 20-coin pickup, credits 60
    /// coins and adds 40 points and 2 to the destroy count. A knock-on hit credits 30 coins, 20
    /// points and 1 to the count.
    /// </summary>
    public void policeCarDestroy(Vector3 position, bool isSelf, int policeLevel)
    {
        int coinNum = 10;
        int score = 10;
        if (policeLevel == 1)
        {
            coinNum = 10;
            score = 10;
        }
        else if (policeLevel == 2)
        {
            coinNum = 10;
            score = 20;
        }
        else if (policeLevel == 3)
        {
            coinNum = 20;
            score = 30;
        }
        else if (policeLevel == 4)
        {
            coinNum = 30;
            score = 40;
        }

        generateItemCoin(position, coinNum);

        if (isSelf)
        {
            // Vibration runs only when the Vibrate setting is exactly 1.
            if (GameData.Instance.Vibrate == 1)
            {
                Handheld.Vibrate();
            }
            //玩家亲自撞击
            addCoin(score * 2);
            curDestroyCar += 2;
            generateItemEmoji(position);
            GameData.Instance.curScore += 40;
            scoreShakeScale();
            generateItemScore(position, 40);

            GameObject car = GameObject.FindWithTag("car");
            if (car != null)
            {
                CarMove carMove = car.GetComponent<CarMove>();
                // During revenge, both the car-destroy task and the revenge-destroy task receive
                // credit. Only the active task type responds, so at most one of the calls changes
                // progress.
                if (carMove.getRevengeMode())
                {
                    updateTaskProgress(4, 2f);
                    updateTaskProgress(1, 2f);
                }
                else
                {
                    updateTaskProgress(1, 2f);
                }
            }
        }
        else
        {
            //被波及撞击
            addCoin(score);
            curDestroyCar++;
            GameData.Instance.curScore += 20;
            scoreShakeScale();
            generateItemScore(position, 20);
            GameObject car = GameObject.FindWithTag("car");
            if (car != null)
            {
                CarMove carMove = car.GetComponent<CarMove>();
                if (carMove.getRevengeMode())
                {
                    updateTaskProgress(4, 1f);
                    updateTaskProgress(1, 1f);
                }
                else
                {
                    updateTaskProgress(1, 1f);
                }
            }

        }

        // Copies the run's weighted destroy count into GameData after every destruction.
        GameData.Instance.curDestroyCar = curDestroyCar;

    }

    /// <summary>
    /// Floating score text is spawned under the "holdText" object at the given world position.
    /// </summary>
    public void generateItemScore(Vector3 position, int scoreNum)
    {
        GameObject holdText = GameObject.FindWithTag("holdText");
        GameObject item = Instantiate(itemScorePrefab, position, Quaternion.identity, holdText.transform);
        TextMesh textMesh = item.GetComponent<TextMesh>();
        textMesh.text = "+" + scoreNum;
    }

    /// <summary>
    /// Reuses the score prefab for coin tips, scaled to a tenth, tinted yellow and given ScoreItem
    /// fade speed 2.
    /// </summary>
    public void generateCoinTip(Vector3 position, int coin)
    {
        GameObject holdText = GameObject.FindWithTag("holdText");
        GameObject item = Instantiate(itemScorePrefab, position, Quaternion.identity, holdText.transform);

        item.transform.localScale = new Vector3(0.1f, 0.1f, 1);

        TextMesh textMesh = item.GetComponent<TextMesh>();
        textMesh.text = "金币+" + coin;
        textMesh.color = Color.yellow;
        item.GetComponent<ScoreItem>().fadeoutSpeed = 2f;
    }

    /// <summary>
    /// Spawns a coin pickup under "holdCoin" and sets its value, and ItemCoin handles the pickup
    /// itself.
    /// </summary>
    public void generateItemCoin(Vector3 position, int num)
    {
        GameObject holdCoin = GameObject.FindWithTag("holdCoin");
        GameObject item = Instantiate(itemCoinPrefab, position, Quaternion.identity, holdCoin.transform);
        ItemCoin itemCoin = item.GetComponent<ItemCoin>();
        itemCoin.coinNum = num;
    }

    /// <summary>
    /// The emoji spawns at the car rather than at the wreck. Its texture is chosen at random from
    /// "emoji/emoH-1" to "emoji/emoH-14", because the int upper bound 15 is excluded. The new
    /// sprite reuses the prefab sprite's texture rect and uses a centred pivot.
    /// </summary>
    public void generateItemEmoji(Vector3 position)
    {
        GameObject holdEmoji = GameObject.FindWithTag("holdEmoji");
        GameObject car = GameObject.FindWithTag("car");
        GameObject item = Instantiate(itemEmojiPrefab, car.transform.position, Quaternion.identity, holdEmoji.transform);
        SpriteRenderer sr = item.GetComponent<SpriteRenderer>();
        Texture2D texture = (Texture2D)Resources.Load("emoji/emoH-" + Random.Range(1, 15));
        Rect rt = sr.sprite.textureRect;
        Sprite sprite = Sprite.Create(texture, rt, new Vector2(0.5f, 0.5f));
        sr.sprite = sprite;
    }

    /// <summary>
    /// Pausing is ignored while an end-of-run dialog is open. The pause layer appears only if a car
    /// was found to pause.
    /// </summary>
    public void pauseGame()
    {
        if (hasDialog)
        {
            return;
        }
        Sound.StopDrift2("drift");
        Sound.PlayEffect2("pop");
        pauseCar = true;
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.pauseCar(0);
            transform.Find("pauseLayer").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Undoes pauseGame by hiding the pause layer and resuming the car and the score ticks.
    /// </summary>
    public void resumeGame()
    {
        Sound.PlayEffect2("Click");
        transform.Find("pauseLayer").gameObject.SetActive(false);
        pauseCar = false;
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.resumeCar();
            transform.Find("pauseLayer").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Continues the run after a relive. It clears hasDialog, resumes the car and restores lives
    /// and the HUD's order and "near" group. hasRelive stays true, so running out of lives again
    /// goes straight to fail.
    /// </summary>
    public void reliveGame()
    {
        Sound.PlayEffect2("Click");
        hasDialog = false;
        pauseCar = false;
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove carMove = car.GetComponent<CarMove>();
            carMove.resumeCar();
        }
        initLife();

        transform.Find("near").gameObject.SetActive(true);
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.sortingOrder = 5;
    }

    /// <summary>
    /// Stops the game and clears the run data, then hides the object tagged "gameUiLayer" before
    /// GameControl shows the home layer.
    /// </summary>
    public void gotoHome()
    {
        Sound.PlayEffect2("Click");
        transform.Find("pauseLayer").gameObject.SetActive(false);
        GameControl gameControl = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();

        gameControl.stopGame();
        resetData();

        GameObject.FindWithTag("gameUiLayer").SetActive(false);

        gameControl.showHomeLayer();
        GameData.Instance.judgeHomeAd();
    }

    /// <summary>
    /// resetData runs before initUi so the score and task count start at zero. clearAni removes
    /// leftover boost animations before GameControl restarts the game.
    /// </summary>
    public void restartGame()
    {
        Sound.PlayEffect2("Click");
        transform.Find("pauseLayer").gameObject.SetActive(false);
        resetData();
        initUi();
        clearAni();

        GameControl gameControl = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();

        gameControl.stopGame();
        gameControl.startGame();
    }

    /// <summary>
    /// Finds the hands by their "(Clone)" names, so playTutorial must have run earlier.
    /// </summary>
    public void invisibleTutorial()
    {
        transform.Find("left(Clone)").gameObject.SetActive(false);
        transform.Find("right(Clone)").gameObject.SetActive(false);
    }

    public void visibleRevengeBox()
    {
        transform.Find("revengeBox").gameObject.SetActive(true);
    }

    public void invisibleRevengeBox()
    {
        transform.Find("revengeBox").gameObject.SetActive(false);
    }

    public void visibleFasterEffect()
    {
        transform.Find("Faster_Effect_01").gameObject.SetActive(true);
    }

    public void invisibleFasterEffect()
    {
        transform.Find("Faster_Effect_01").gameObject.SetActive(false);
    }

    public void visibleRevengeEffect()
    {
        transform.Find("Revenge_Effect_01").gameObject.SetActive(true);
    }

    public void invisibleRevengeEffect()
    {
        transform.Find("Revenge_Effect_01").gameObject.SetActive(false);
    }

}
