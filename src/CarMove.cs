/*
 * Drives the player car: a coroutine started in Start moves it each frame along its heading unless
 * paused, while Update counts down magnet and shield timers and eases the car's scale. A press
 * below the top quarter of the screen steers toward the pressed screen half. Holding it slows the
 * car, tightens the turn and draws two line renderer tracks beside the wheels. After release,
 * speed, turn rate and track width recover step by step. Collisions with tagged objects cost a
 * life or apply bomb, magnet and shield pickups, and most feedback goes to the GameUiLayer found
 * by tag. Camera zoom eases to size 11 while steering and back to 10 after release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Steering state read by changeRotation and getCarAngle; NULL leaves the rotation unchanged.
/// </summary>
enum InputDirection
{
    NULL,
    Right,
    Left
}

public class CarMove : MonoBehaviour {

    public GameObject carTrailPrefab;
    public GameObject carRevengeTrailPrefab;
    public GameObject bombPrefab;

    /// <summary>
    /// Ceiling that touchDown raises the per-frame turn increment toward while the press is held.
    /// </summary>
    private float m_carRotationOffsetMax = 3.0f;
    /// <summary>
    /// Turn increment restored on every accepted press; touchUp decays it toward zero after
    /// release.
    /// </summary>
    private float m_carRotationOffsetInit = 1.0f;
    /// <summary>
    /// Resting half-gap between the two drift tracks; touchDown narrows it to 0.1 and touchUp
    /// widens it back to this value.
    /// </summary>
    private float m_wheelWidthInit = 0.3f;
    /// <summary>
    /// Per-frame speed loss while held, itself growing toward 0.05; touchUp reuses its value as the
    /// per-frame speed gain.
    /// </summary>
    private float m_carSpeedOffset = 0.001f;
    /// <summary>
    /// Base speed, replaced in Awake using the car level; speedReset and every new press return to
    /// it.
    /// </summary>
    private float m_carSpeedInit = 6.0f;
    private float m_carSpeedUpOffset = 3.0f;
    /// <summary>
    /// Distance behind transform.position, along the heading, where tracks, trails and
    /// getRealPosition are anchored.
    /// </summary>
    private float m_anchorOffset = 1.5f;
    /// <summary>
    /// Backward offset used to place the magnet and shield effects.
    /// </summary>
    private float m_anchorOffsetProp = 1.0f;

    private bool hasPause = false;
    private bool revengeMode = false;

    private float m_carSpeed = 10.0f;
    private float m_carRotationOffset = 3.0f;
    private float m_wheelWidth = 0.3f;
    private InputDirection m_inputDir;
    private bool activeInput;
    private Vector3 m_mousePos;
    /// <summary>
    /// Sprite rotation in degrees; movement uses getAngle, which is 90 degrees ahead of it.
    /// </summary>
    private float m_carRotation;
    private float m_speedUpTime;
    /// <summary>
    /// Seconds elapsed in the current boost, advanced only in UpdatePosition.
    /// </summary>
    private float m_speedUpTimeCount;
    private bool m_hasSpeedUp;

    /// <summary>
    /// Template cloned twice per press for the two tracks; Start replaces it with the object tagged
    /// lineTemplate.
    /// </summary>
    public GameObject target;
    private GameObject clone;
    private LineRenderer line;

    private GameObject clone2;
    private LineRenderer line2;
    
    /// <summary>
    /// Points written so far to both line and line2; generateLine sets it back to zero for each new
    /// pair.
    /// </summary>
    private int m_vertexCount;

    private GameObject holdLine;

    /// <summary>
    /// After a drift held longer than 0.7 seconds is released, lineLazy keeps extending the tracks
    /// for another 0.7 seconds.
    /// </summary>
    private bool needLineLazy;
    private float lineLazyTime;

    /// <summary>
    /// Set on release; while true, touchUp eases speed, turn and width back each frame until all
    /// three reach their limits.
    /// </summary>
    private bool touchRecovery;
    /// <summary>
    /// Seconds the current press has been held; zeroed on release after it decides whether lineLazy
    /// runs.
    /// </summary>
    private float driftTime;

    //与警车碰撞为0.35 逃跑为0.5
    private Vector3 targetLocalScale;
    /// <summary>
    /// Set by setRevengeCar; Update eases the scale toward targetLocalScale and clears this when it
    /// arrives.
    /// </summary>
    private bool needScaleCar;

    private bool hasMagnet;
    private bool hasShield;
    /// <summary>
    /// Guards that make the end step run once per effect; cleared when the effect is deleted.
    /// </summary>
    private bool magnetEndPlaying;
    private bool shieldEndPlaying;
    private float magnetTime;
    private float shieldTime;
    public GameObject magnetPrefab;
    public GameObject shieldPrefab;

    public GameObject carTrail;
    public GameObject carRevengeTrail;

    /// <summary>
    /// Camera zoom flags; each press and release sets one and clears the other, so the two lerps
    /// never run together.
    /// </summary>
    private bool needSetCamera;
    private bool needResetCamera;

    // Use this for initialization

    void Awake () {

        // Example: CarLevel 5 gives 6 + 3 = 9 units per second.
        m_carSpeedInit = 6.0f + 0.6f * GameData.Instance.CarLevel;
        m_carSpeed = m_carSpeedInit;
        m_carRotationOffset = m_carRotationOffsetInit;
        m_wheelWidth = m_wheelWidthInit;

        m_inputDir = InputDirection.NULL;

        // Looked up once; generateLine parents every track clone under this object, so it must
        // exist when Awake runs.
        holdLine = GameObject.FindWithTag("holdLine");

        hasPause = false;
        revengeMode = false;
    }

    void Start() {

        // Example: BoostLevel 5 gives a 3 second boost.
        m_speedUpTime = 2.0f + 0.2f * GameData.Instance.BoostLevel;
        target = GameObject.FindWithTag("lineTemplate");

        // Movement, input and camera run in this per-frame coroutine, not in Update; pausing only
        // skips its body.
        StartCoroutine(UpdateAction());
    }

    // Update is called once per frame
    void Update () {

        if (hasMagnet)
        {
            magnetTime -= Time.deltaTime;
            // Below 1.2 seconds the end step fires, once thanks to its flag; at or below zero the
            // effect object is destroyed.
            if (magnetTime < 1.2f)
            {
                playMagnetEnd();
                if (magnetTime <= 0.0f)
                {
                    deleteMagnet();
                }
            }
        }

        if (hasShield)
        {
            shieldTime -= Time.deltaTime;
            if (shieldTime < 1.2f)
            {
                playShieldEnd();
                if (shieldTime <= 0.0f)
                {
                    deleteShield();
                }
            }
        }

        if (needScaleCar)
        {
            // A lerp with factor deltaTime*2 only approaches the target, so the 0.05 check below
            // snaps it and ends the easing.
            transform.localScale = Vector3.Lerp(transform.localScale, targetLocalScale, Time.deltaTime * 2);
            if (Mathf.Abs(transform.localScale.x - targetLocalScale.x) < 0.05f)
            {
                transform.localScale = targetLocalScale;
                needScaleCar = false;
            }
        }
    }


     void OnCollisionEnter2D(Collision2D collision)
    {
        // Police contact costs a life only outside revenge mode and without an active shield.
        if (collision.transform.tag == "police")
        {
            if (!revengeMode && !hasShield)
            {
                lostLife();
            } 
        }
        else if (collision.transform.tag == "bomb")
        {
            Destroy(collision.transform.gameObject);
            // Destroys every police car; the pickup object is removed first, then the effect
            // applies.
            addBomb();

            //item任务
            itemTask();
            
        }
        else if (collision.transform.tag == "magnet")
        {

            Destroy(collision.transform.gameObject);
            // Each magnet or shield pickup grants 5 seconds, added to the remaining time when one
            // is already active.
            addMagnet(5.0f);

            //磁铁任务
            itemTask();
        }
        else if (collision.transform.tag == "shield")
        {
           
            Destroy(collision.transform.gameObject);
            addShield(5.0f);

            itemTask();
        }
        
    }

    public void itemTask()
    {
        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        // Every pickup adds 1 to the pick-up-items task progress.
        uiLayer.updateTaskProgress((int)TaskType.PICK_UP_ITEMS, 1.0f);
    }

    public void addBomb()
    {
        Sound.PlayEffect2("bomb");
        GameObject cars = GameObject.FindWithTag("holdCar");
        int num = cars.transform.childCount;
        // childCount is read once; Destroy takes effect at the end of the frame, so the loop can
        // keep indexing children.
        for (int i = 0; i < num; ++i)
        {
            GameObject oneCar = cars.transform.GetChild(i).gameObject;
            PoliceCar policeCar = oneCar.GetComponent<PoliceCar>();
            // Edge points are removed before the car goes; its position is still readable below
            // because destruction is deferred.
            policeCar.deleteEdgePoint();
            Destroy(oneCar);
            // isSelf false makes policeCarDestroy play the bomb sound again for each car.
            policeCarDestroy(oneCar.transform.position, false, policeCar.policeCarType);
        }
    }

    public void addMagnet(float magnet)
    {
        if (hasMagnet)
        {
            magnetTime += magnet;
        }
        else
        {
            magnetTime = magnet;
            // Parented to the car so it follows, then moved back along the heading. Example:
            // getAngle 90 gives an offset of (0, -1).
            GameObject clone = Instantiate(magnetPrefab, transform);
            // 加了补偿后需要向坐标方向偏移
            float xOffset = -Mathf.Cos(getAngle() * Mathf.PI / 180) * m_anchorOffsetProp;
            float yOffset = -Mathf.Sin(getAngle() * Mathf.PI / 180) * m_anchorOffsetProp;
            clone.transform.position += new Vector3(xOffset, yOffset, 0f);

            hasMagnet = true;
        }

    }

    public void addShield(float shield)
    {
        if (hasShield)
        {
            // Extending leaves the existing effect object and its end flag untouched.
            shieldTime += shield;
        }
        else
        {
            shieldTime = shield;
            GameObject clone = Instantiate(shieldPrefab, transform);
            // 加了补偿后需要向坐标方向偏移
            float xOffset = -Mathf.Cos(getAngle() * Mathf.PI / 180) * m_anchorOffsetProp;
            float yOffset = -Mathf.Sin(getAngle() * Mathf.PI / 180) * m_anchorOffsetProp;
            clone.transform.position += new Vector3(xOffset, yOffset, 0f);

            hasShield = true;
        }
    }

    public void playMagnetEnd()
    {
        // Update calls this every frame below 1.2 seconds; the flag limits the work to the first
        // call.
        if (!magnetEndPlaying)
        {
            magnetEndPlaying = true;
            GameObject clone = transform.Find("Magnet_Effect_01(Clone)").gameObject;
        }
    }

    public void playShieldEnd()
    {
        if (!shieldEndPlaying)
        {
            shieldEndPlaying = true;
            GameObject clone = transform.Find("Shield_Effect_01(Clone)").gameObject;
        }
    }

    public void deleteMagnet()
    {
        // Found by the name Instantiate gives the clone, the prefab name followed by (Clone).
        Destroy(transform.Find("Magnet_Effect_01(Clone)").gameObject);
        hasMagnet = false;
        magnetEndPlaying = false;
    }

    public void deleteShield()
    {
        Destroy(transform.Find("Shield_Effect_01(Clone)").gameObject);
        hasShield = false;
        shieldEndPlaying = false;
    }

    public void setRevengeCar(bool flag)
    {
        if (flag)
        {
            targetLocalScale = new Vector3(0.5f, 0.5f, 1.0f);
            setPoliceCarRevenge(true);
            addRevengeTrail();
        }
        else
        {
            targetLocalScale = new Vector3(0.35f, 0.35f, 1.0f);
            setPoliceCarRevenge(false);
            deleteRevengeTrail();
        }
        // revengeMode switches at once, so police immunity starts before the scale easing in
        // Update finishes.
        needScaleCar = true;
        revengeMode = flag;
    }

    public void pauseCar(int order)
    {
        var carRenderer = transform.Find("car").GetComponent<SpriteRenderer>();
        // Sorting order comes from the caller; resumeCar puts back 5.
        carRenderer.sortingOrder = order;
        transform.Find("shadow").gameObject.SetActive(false);
        hasPause = true;

       // Boost time advances only in UpdatePosition, so it freezes while paused, though the trails
       // are removed here.
       deleteTrail();
       deleteRevengeTrail();
    }


    public void resumeCar()
    {

        var carRenderer = transform.Find("car").GetComponent<SpriteRenderer>();
        // Default sorting order, the value pauseCar overrides.
        carRenderer.sortingOrder = 5;
        transform.Find("shadow").gameObject.SetActive(true);
        hasPause = false;
    }

    public bool hasPauseCar()
    {
        return hasPause;
    }

    public bool getRevengeMode()
    {
        return revengeMode;
    }

    public void setPoliceCarRevenge(bool flag)
    {
        var cars = GameObject.FindWithTag("holdCar");
        int num = cars.transform.childCount;
        for (int i = 0; i < num; ++i)
        {
            // Each police car child needs a child named revenge, or the lookup fails.
            GameObject revenge = cars.transform.GetChild(i).transform.Find("revenge").gameObject;
            revenge.SetActive(flag);
        }
    }

    IEnumerator UpdateAction()
    {
        while (true) {

            // While paused the coroutine still yields every frame but skips movement, input,
            // camera and recovery.
            if(!hasPause)
            {
                UpdatePosition();
            }
           
            //等待下一帧刷新
            yield return 0;
        }
    }

    public void UpdatePosition()
    {
        // Extends the tracks for 0.7 seconds after a long drift is released.
        if (needLineLazy)
        {
            lineLazyTime += Time.deltaTime;
            if (lineLazyTime > 0.7f)
            {
                needLineLazy = false;
                lineLazyTime = 0f;
            }
            else
            {
                lineLazy();
            }

        }

        if (needSetCamera)
        {
            setCamera();
        }
        if (needResetCamera)
        {
            resetCamera();
        }

        // Input is read before the move so direction, speed and turn changes take effect in this
        // frame.
        getInputDirection();
        changeRotation();
      
        float carAngle = getAngle();
        // Example: m_carRotation 0 gives heading 90, so the car moves along +y at m_carSpeed.
        float xSpeed = Mathf.Cos(carAngle * Mathf.PI / 180) * m_carSpeed;
        float ySpeed = Mathf.Sin(carAngle * Mathf.PI / 180) * m_carSpeed;
        transform.position += new Vector3(xSpeed, ySpeed, 0) * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0, 0, m_carRotation);

        //阴影偏差点
        float xOffset = -Mathf.Sin(m_carRotation * Mathf.PI / 180) * 0.6f;
        // The shadow sits 3 units below and circles at radius 0.6 with rotation; at rotation 0 it
        // lands at (0, -3.6).
        float yOffset = -3.0f - Mathf.Sin((m_carRotation + 90) * Mathf.PI / 180) * 0.6f;
      
        transform.Find("shadow").localPosition = new Vector3(xOffset, yOffset, 0f);
     

        if (m_hasSpeedUp)
        {
            m_speedUpTimeCount += Time.deltaTime;
            // When the boost runs out, speed returns to base, the counter resets and the trail and
            // faster effect go away.
            if (m_speedUpTimeCount > m_speedUpTime)
            {
                speedReset();
                m_speedUpTimeCount = 0.0f;
                m_hasSpeedUp = false;
                deleteTrail();
            }
        }

        if (touchRecovery)
        {
            // Until touchUp reports all limits reached, the car keeps turning in its last
            // direction at a shrinking rate; only then is steering cleared.
            if (touchUp())
            {
                touchRecovery = false;
                driftRest();
            }
        }
    }

    public void getInputDirection()
    {
        // Presses over UI or in the top quarter are ignored. Example: with height 1920, only y
        // below 1440 starts a drift.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())//模拟左顶键
        {
            m_mousePos = Input.mousePosition;
            if (m_mousePos.y < Screen.height * 3 / 4)
            {
                activeInput = true;
                // Integer halving; a press exactly at the middle counts as Left.
                if (m_mousePos.x > Screen.width / 2)
                {
                    m_inputDir = InputDirection.Right;
                }
                else
                {
                    m_inputDir = InputDirection.Left;
                }

                touchRecovery = false;
                // Each press restores full speed (base, or base plus 3 while boosted), undoing any
                // loss from the previous drift.
                m_carSpeed = m_hasSpeedUp ? m_carSpeedInit + m_carSpeedUpOffset : m_carSpeedInit;
                m_carSpeedOffset = 0.001f;
                m_carRotationOffset = m_carRotationOffsetInit;
                m_wheelWidth = m_wheelWidthInit;


                // A fresh pair of track renderers for this press; the vertex count restarts there.
                generateLine();

                needSetCamera = true;
                needResetCamera = false;
            }
        }

        if (Input.GetMouseButtonUp(0))//模拟左顶键
        {
            activeInput = false;

            Sound.StopDrift2("drift");

            needResetCamera = true;
            needSetCamera = false;
            // Only drifts held longer than 0.7 seconds leave tracks that keep growing after
            // release.
            if (driftTime > 0.7f)
            {
                needLineLazy = true;
            }

            driftTime = 0f;

            touchRecovery = true;
        }

        // activeInput is set only by an accepted press, so a hold that began over UI or in the top
        // quarter never steers; direction follows the pointer each frame.
        if (Input.GetMouseButton(0) && activeInput)//模拟左顶键
        {
            m_mousePos = Input.mousePosition;
            if (m_mousePos.x > Screen.width / 2)
            {
                m_inputDir = InputDirection.Right;
            }
            else
            {
                m_inputDir = InputDirection.Left;
            }

            driftTime += Time.deltaTime;

            touchDown();

            // Track points sit either side of center, perpendicular to the heading, then shift
            // back by m_anchorOffset. Example: heading 90, width 0.3, anchor 1.5 gives (-0.3,
            // -1.5) and (0.3, -1.5) from the position.
            float angle = getAngle() + 90;
            float xOffset = Mathf.Cos(angle * Mathf.PI / 180) * m_wheelWidth;
            float yOffset = Mathf.Sin(angle * Mathf.PI / 180) * m_wheelWidth;

            //加了补偿后需要向坐标方向偏移
            float xOffset2 = -Mathf.Cos(getAngle() * Mathf.PI / 180) * m_anchorOffset;
            float yOffset2 = -Mathf.Sin(getAngle() * Mathf.PI / 180) * m_anchorOffset;

            m_vertexCount++;
            // One point is added per held frame to both renderers, which generateLine must have
            // created on the press.
            line.numPositions = m_vertexCount;
            line2.numPositions = m_vertexCount;
            line.SetPosition(m_vertexCount - 1, transform.position + new Vector3(xOffset, yOffset, 0) + new Vector3(xOffset2, yOffset2, 0f));
            line2.SetPosition(m_vertexCount - 1, transform.position - new Vector3(xOffset, yOffset, 0) + new Vector3(xOffset2, yOffset2, 0f));
        }



        //键盘调试

        if (Input.GetKeyDown(KeyCode.D))
        {
            // Keyboard steering changes only the direction: no tracks, slowdown or camera zoom;
            // releasing either key clears it.
            m_inputDir = InputDirection.Right;
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            m_inputDir = InputDirection.Left;
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            m_inputDir = InputDirection.NULL;
        }
        else if (Input.GetKeyUp(KeyCode.A))
        {
            m_inputDir = InputDirection.NULL;
        }
    }

    public void driftRest()
    {
        m_inputDir = InputDirection.NULL;

    }

    /// <summary>
    /// Per call, speed rises by m_carSpeedOffset to the cap, the turn increment falls by 0.05 to
    /// zero, and width grows by 0.002 to its base. It returns true only when all three hit their
    /// limits. Example: width from 0.1 needs about 100 calls, turn from 3 about 60.
    /// </summary>
    public bool touchUp()
    {
        bool flag = true;
        float carSpeedMax = m_hasSpeedUp ? m_carSpeedInit + m_carSpeedUpOffset : m_carSpeedInit;
        m_carSpeed += m_carSpeedOffset;
        if (m_carSpeed > carSpeedMax)
        {
            m_carSpeed = carSpeedMax;
        }
        else
        {
            flag = false;
        }

        m_carRotationOffset -= 0.05f;
        if (m_carRotationOffset < 0.0f)
        {
            m_carRotationOffset = 0.0f;
        }
        else
        {
            flag = false;
        }

        m_wheelWidth += 0.002f;
        if (m_wheelWidth > m_wheelWidthInit)
        {
            m_wheelWidth = m_wheelWidthInit;
        }
        else
        {
            flag = false;
        }

        return flag;
    }

    /// <summary>
    /// Counts per frame, not per second. The slowdown grows by 0.00015 a frame up to 0.05 (about
    /// 327 frames). Turn climbs from 1 to 3 in 80 frames, and width shrinks from 0.3 to 0.1 in 40.
    /// </summary>
    public void touchDown()
    {
        //减速
        m_carSpeedOffset += 0.00015f;
        if (m_carSpeedOffset > 0.05f)
        {
            m_carSpeedOffset = 0.05f;
        }
        m_carSpeed -= m_carSpeedOffset;
        if (m_carSpeed < 0.01f)
        {
            // The speed floor keeps the car creeping forward instead of stopping or reversing.
            m_carSpeed = 0.01f;
        }

        //加速转向
        m_carRotationOffset += 0.025f;
        if (m_carRotationOffset > m_carRotationOffsetMax)
        {
            m_carRotationOffset = m_carRotationOffsetMax;
        }

        //缩小漂移轨道
        m_wheelWidth -= 0.005f;
        if(m_wheelWidth < 0.1f)
        {
            m_wheelWidth = 0.1f;
        }
    }

    public void lineLazy()
    {
        // No track exists before the first press, so this is skipped until then.
        if (line != null && line2 != null)
        {
            float angle = getAngle() + 90;
            float xOffset = Mathf.Cos(angle * Mathf.PI / 180) * m_wheelWidth;
            float yOffset = Mathf.Sin(angle * Mathf.PI / 180) * m_wheelWidth;

            //加了补偿后需要向坐标方向偏移
            float xOffset2 = -Mathf.Cos(getAngle() * Mathf.PI / 180) * m_anchorOffset;
            float yOffset2 = -Mathf.Sin(getAngle() * Mathf.PI / 180) * m_anchorOffset;

            m_vertexCount++;
            line.numPositions = m_vertexCount;
            line2.numPositions = m_vertexCount;
            line.SetPosition(m_vertexCount - 1, transform.position + new Vector3(xOffset, yOffset, 0) + new Vector3(xOffset2, yOffset2, 0f));
            line2.SetPosition(m_vertexCount - 1, transform.position - new Vector3(xOffset, yOffset, 0) + new Vector3(xOffset2, yOffset2, 0f));
        }
    }

    /// <summary>
    /// Point m_anchorOffset behind the transform along the heading, the same anchor the tracks and
    /// trails use.
    /// </summary>
    public Vector3 getRealPosition()
    {
        float xOffset2 = -Mathf.Cos(getAngle() * Mathf.PI / 180) * m_anchorOffset;
        float yOffset2 = -Mathf.Sin(getAngle() * Mathf.PI / 180) * m_anchorOffset;

        return transform.position + new Vector3(xOffset2, yOffset2, 0f);
    }

    /// <summary>
    /// Left raises rotation and Right lowers it, each wrapping by 360. Example: 359 plus a turn
    /// step of 2 gives 361, stored as 1.
    /// </summary>
    public void changeRotation()
    {
        if (m_inputDir == InputDirection.Left)
        {
            m_carRotation += m_carRotationOffset;
            if (m_carRotation >= 360.0f)
            {
                m_carRotation -= 360.0f;
            }
        }
        else if (m_inputDir == InputDirection.Right)
        {
            m_carRotation -= m_carRotationOffset;
            if (m_carRotation <= 0.0f)
            {
                m_carRotation += 360.0f;
            }
        }
    }

    /// <summary>
    /// Heading is rotation plus 90, wrapped. Example: rotation 300 gives 30 and rotation 10 gives
    /// 100.
    /// </summary>
    public float getAngle()
    {
        float angle = 0;
        if (m_carRotation >= 270.0f && m_carRotation < 360.0f)
        {
            angle = m_carRotation - 270;
        }
        else
        {
            angle = m_carRotation + 90;
        }
        return angle;
    }

    /// <summary>
    /// Leans 60 degrees toward the steering side, then returns a point deltaTime*10 of the way
    /// there. Example: at 60 fps, steering Left at rotation 0 returns about 10.
    /// </summary>
    public float getCarAngle()
    {
        float angle = m_carRotation;
        if (m_inputDir == InputDirection.Left)
        {
            angle += 60.0f;
            if (angle >= 360.0f)
            {
                angle -= 360.0f;
            }
        }
        else if (m_inputDir == InputDirection.Right)
        {
            angle -= 60.0f;
            if (angle <= 0.0f)
            {
                angle += 360.0f;
            }
        }
        return Mathf.LerpAngle(m_carRotation, angle, Time.deltaTime * 10.0f);
    }

    public float getRotation()
    {
        return m_carRotation;
    }

    public float getOppositeRotation()
    {
        // Example: 250 gives 70.
        float angle = m_carRotation + 180.0f;
        if (angle >= 360)
        {
            angle -= 360.0f;
        }
        return angle;
    }

    public void generateLine()
    {

        // The drift sound runs until release stops it.
        Sound.PlayDrift2("drift");

        //生成左行图像
        clone = Instantiate(target, target.transform.position, Quaternion.identity, holdLine.transform);
        line = clone.GetComponent<LineRenderer>();
        line.startColor = Consts.lineStartColor;
        line.endColor = Consts.lineEndColor;
        line.startWidth = 0.1f;
        line.endWidth = 0.1f;
        // Shared by both lines, so it is set once here for the pair.
        m_vertexCount = 0;

        //生成右行图像
        clone2 = Instantiate(target, target.transform.position, Quaternion.identity, holdLine.transform);
        line2 = clone2.GetComponent<LineRenderer>();
        line2.startColor = Consts.lineStartColor;
        line2.endColor = Consts.lineEndColor;
        line2.startWidth = 0.1f;
        line2.endWidth = 0.1f;
    }

    public void speedUp()
    {
        // A second call during a boost adds no speed and does not restart the timer.
        if (!m_hasSpeedUp)
        {
            m_hasSpeedUp = true;
            // Added to the current speed, which may be lowered mid-drift; the next press or
            // recovery caps it at base plus 3.
            m_carSpeed += m_carSpeedUpOffset;

            GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
            uiLayer.addBigTime();
            // Read after addBigTime, so the trail and faster effect appear only while that count
            // stays under 3.
            if (uiLayer.getBigTimeCount() < 3)
            {
                addTrail();
            }
        }
    }


    public void addTrail()
    {
        Sound.PlayEffect2("speedup");
        // Parented to the car, then moved back to the anchor point along the heading.
        carTrail = Instantiate(carTrailPrefab, transform);

        //加了补偿后需要向坐标方向偏移
        float xOffset2 = -Mathf.Cos(getAngle() * Mathf.PI / 180) * m_anchorOffset;
        float yOffset2 = -Mathf.Sin(getAngle() * Mathf.PI / 180) * m_anchorOffset;
        carTrail.transform.position += new Vector3(xOffset2, yOffset2);

        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        uiLayer.visibleFasterEffect();
    }

    public void deleteTrail()
    {
        Destroy(carTrail);

        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        uiLayer.invisibleFasterEffect();
    }

    public void addRevengeTrail()
    {
        Sound.PlayEffect2("speedup");
        carRevengeTrail = Instantiate(carRevengeTrailPrefab, transform);

        //加了补偿后需要向坐标方向偏移
        float xOffset2 = -Mathf.Cos(getAngle() * Mathf.PI / 180) * m_anchorOffset;
        float yOffset2 = -Mathf.Sin(getAngle() * Mathf.PI / 180) * m_anchorOffset;
        carRevengeTrail.transform.position += new Vector3(xOffset2, yOffset2);

        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        uiLayer.visibleRevengeEffect();
        uiLayer.visibleRevengeBox();
    }

    public void deleteRevengeTrail()
    {
        Destroy(carRevengeTrail);

        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        uiLayer.invisibleRevengeEffect();
        uiLayer.invisibleRevengeBox();
    }

    public void policeCarDestroy(Vector3 position, bool isSelf, int policeLevel)
    {
        if (!isSelf)
        {
            // When isSelf is true, the explosion sound is skipped; removal, text animation and the
            // explosion prefab still happen.
            Sound.PlayEffect2("bomb");
        }

        //移除碰撞的警车及字体动画
        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        uiLayer.policeCarDestroy(position, isSelf, policeLevel);

        //销毁动画
        GameObject effect = GameObject.FindWithTag("holdCarEffect");
        Instantiate(bombPrefab, position, Quaternion.identity, effect.transform);
    }

    public void speedReset()
    {
        m_carSpeed = m_carSpeedInit;
    }

    public void lostLife()
    {
        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        uiLayer.lostLife();
    }

    public void addCoin(int num)
    {
        Sound.PlayEffect2("Coin");
        GameUiLayer uiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
        uiLayer.addCoin(num);
    }

    public float getPickupDistance()
    {
        // A magnet doubles the pickup radius from 3 to 6.
        float distance = 3.0f;
        if (hasMagnet)
        {
            distance = 6.0f;
        }
        return distance;
    }

    private void setCamera()
    {
        Camera mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        // Eases toward 11 with factor deltaTime*5, then snaps within 0.01 and clears the flag so
        // the per-frame lookup stops.
        mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, 11.0f, Time.deltaTime * 5);
        if (Mathf.Abs(mainCamera.orthographicSize - 11.0f) < 0.01f)
        {
            needSetCamera = false;
            mainCamera.orthographicSize = 11.0f;
        }
    }

    private void resetCamera()
    {
        Camera mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        // The same easing toward 10, ending resetCamera once it arrives.
        mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, 10.0f, Time.deltaTime * 5);
        if (Mathf.Abs(mainCamera.orthographicSize - 10.0f) < 0.01f)
        {
            needResetCamera = false;
            mainCamera.orthographicSize = 10.0f;
        }
    }
}
