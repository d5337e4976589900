/*
 * Moves one police car toward the player's car and keeps an edge marker for it, keyed by
 * policeName. A coroutine calls UpdatePosition every frame, which turns one degree toward the
 * player through changeRotation and then moves along the heading from getAngle. While CarMove
 * reports a pause, the car stands still and its lights are hidden. Collisions report the crash to
 * CarMove and destroy the car; the car also destroys itself once nothing is tagged car.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PoliceCar : MonoBehaviour
{
    public int policeCarType;
    private InputDirection m_inputDir;
    private float m_carRotation;
    private float m_carRotationOffset = 1f;
    private CanvasGroup blue;
    private CanvasGroup red;
    private bool hasReward;
    private string policeName = string.Empty;
    private float speedUpDistance = 2.3f;

    private float m_carSpeedInit = 8;

    private float m_carSpeed = 8;

    // Use this for initialization
    private void Start()
    {
        // Base speed grows with the player's car level: CarLevel 0 gives 6.5 and CarLevel 5 gives
        // 9.5 units per second.
        m_carSpeedInit = 6.5f + 0.6f * GameData.Instance.CarLevel;
        m_carSpeed = m_carSpeedInit;
        // Each type gets its own range at which it slows and calls speedUp on the player; other
        // types keep 2.3.
        if (policeCarType == 1)
        {
            speedUpDistance = 1.7f;
        }
        else if (policeCarType == 2)
        {
            speedUpDistance = 1.86f;
        }
        else if (policeCarType == 3)
        {
            speedUpDistance = 1.88f;
        }
        else if (policeCarType == 4)
        {
            speedUpDistance = 1.97f;
        }

        EdgeLayer el = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove cm = car.GetComponent<CarMove>();
            el.addEdgePoint(1, cm.getAngle(), policeName);
        }
        StartCoroutine(UpdateAction());
    }

    /// <summary>
    /// ToBig and ToLittle, like the red pair, fade the light back and forth between 0.5 and 0.1
    /// alpha every 0.3 seconds, each completion starting the other tween without end.
    /// </summary>
    private void ToBig()
    {
        blue.DOFade(0.5f, 0.3f).OnComplete(ToLittle);
    }

    private void ToLittle()
    {
        blue.DOFade(0.1f, 0.3f).OnComplete(ToBig);
    }

    private void redToBig()
    {
        red.DOFade(0.5f, 0.3f).OnComplete(redToLittle);
    }

    private void redToLittle()
    {
        red.DOFade(0.1f, 0.3f).OnComplete(redToBig);
    }

    // Update is called once per frame
    private void Update()
    {
        Vector3 carPos = Camera.main.WorldToScreenPoint(transform.position);
        // On each frame the car's screen point lies strictly inside the screen, the edge marker is
        // asked to be removed; points on the border count as outside.
        if (carPos.x > 0 && carPos.y > 0 && carPos.x < Screen.width && carPos.y < Screen.height)
        {
            deleteEdgePoint();
        }
    }

    /// <summary>
    /// 设置管理者本身的名字
    /// </summary>
    /// <param name="name"></param>
    public void setName(string name)
    {
        policeName = name;
    }

    public void deleteEdgePoint()
    {
        EdgeLayer el = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
        el.deleteEdgePoint(policeName);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // When two police cars hit, whichever handler runs first flags the other with hasReward
        // and reports a police crash (true). The other then finds its own flag set and skips
        // reporting, so the pair is reported once. Any other collider reports false.
        if (collision.transform.tag == "police")
        {
            collision.transform.gameObject.GetComponent<PoliceCar>().hasReward = true;
            if (!hasReward)
            {
                GameObject car = GameObject.FindWithTag("car");
                if (car != null)
                {
                    CarMove cm = car.GetComponent<CarMove>();
                    cm.policeCarDestroy(this.transform.position, true, policeCarType);
                }
            }
        }
        else
        {
            GameObject car = GameObject.FindWithTag("car");
            if (car != null)
            {
                CarMove cm = car.GetComponent<CarMove>();
                cm.policeCarDestroy(this.transform.position, false, policeCarType);
            }
        }
        deleteEdgePoint();
        Destroy(gameObject);
    }

    public void initAngle()
    {
    }

    private IEnumerator UpdateAction()
    {
        while (true)
        {
            UpdatePosition();
            yield return 0;
        }
    }

    public void UpdatePosition()
    {
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove cm = car.GetComponent<CarMove>();
            bool pausecar = cm.hasPauseCar();
            if (!pausecar)
            {
                changeRotation();
                float angle = getAngle();

                // Velocity follows the heading after this frame's turn: heading 90 at speed 6.5
                // moves 6.5 units per second straight up.
                float xSpeed = Mathf.Cos(angle * Mathf.Deg2Rad) * m_carSpeed;
                float ySpeed = Mathf.Sin(angle * Mathf.Deg2Rad) * m_carSpeed;
                transform.position += new Vector3(xSpeed, ySpeed, 0) * Time.deltaTime;
                transform.rotation = Quaternion.Euler(0, 0, m_carRotation);
                // The shadow's local offset is counter-rotated so it always lands 0.4 units
                // straight down in world space, before scaling: rotation 90 gives local (-0.4, 0),
                // which the 90-degree body rotation turns into (0, -0.4).
                float shadowX = -Mathf.Sin(m_carRotation * Mathf.Deg2Rad) * 0.4f;
                float shadowY = -Mathf.Sin((m_carRotation + 90) * Mathf.Deg2Rad) * 0.4f;
                transform.Find("shadow").localPosition = new Vector3(shadowX, shadowY, 0);
                transform.Find("shadow").transform.GetComponent<SpriteRenderer>().sortingOrder = 1;
                SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
                sr.sortingOrder = 2;

                transform.Find("blue").gameObject.SetActive(true);
                transform.Find("red").gameObject.SetActive(true);
            }
            else
            {
                // While paused, sorting orders drop to 0 and the blue, red and revenge children
                // are hidden; unpausing reactivates only blue and red.
                transform.Find("shadow").transform.GetComponent<SpriteRenderer>().sortingOrder = 0;
                SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
                sr.sortingOrder =0;

                transform.Find("blue").gameObject.SetActive(false);
                transform.Find("red").gameObject.SetActive(false);
                transform.Find("revenge").gameObject.SetActive(false);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 通过判断警车与玩家小车的位置来改变警车的朝向
    /// </summary>
    public void changeRotation()
    {
        Vector3 policePos = transform.position;
        GameObject car = GameObject.FindWithTag("car");
        if (car != null)
        {
            CarMove cm = car.GetComponent<CarMove>();
            Vector3 carPos = cm.getRealPosition();
            float diffX = carPos.x - policePos.x;
            float diffY = carPos.y - policePos.y;
            float dis = Vector3.Distance(policePos, carPos);
            // Inside speedUpDistance this car runs 2 below its base speed and calls speedUp on the
            // player every frame it stays that close.
            if (dis < speedUpDistance)
            {
                m_carSpeed = m_carSpeedInit - 2;
                cm.speedUp();
            }
            else
            {
                m_carSpeed = m_carSpeedInit;
            }
            // Turns the offset into a 0 to 360 bearing in degrees. Atan
            // alone covers only -90 to 90, so left-side offsets add 180 and lower-right ones add
            // 360: offset (-1, 1) gives -45 + 180 = 135, and (1, -1) gives -45 + 360 = 315.
            float angle = Mathf.Atan(diffY / diffX) * Mathf.Rad2Deg;
            if (diffX < 0 && diffY >= 0)
            {
                angle = 180 + angle;
            }
            else if (diffX < 0 && diffY < 0)
            {
                angle = 180 + angle;
            }
            else if (diffX >= 0 && diffY < 0)
            {
                angle = 360 + angle;
            }
            float currentAngle = getAngle();
            // Turns one degree per frame the shorter way: heading 90 toward bearing 45 decrements
            // rotation, while heading 350 toward bearing 10 increments it across the wrap.
            // Rotations 0 and 360 are the same orientation, so each wrap resets to the other.
            if ((currentAngle > angle && currentAngle - angle < 180) || (currentAngle < angle && angle - currentAngle > 180))
            {
                m_carRotation -= m_carRotationOffset;
                if (m_carRotation <= 0)
                {
                    m_carRotation = 360;
                }
            }
            else if (currentAngle != angle)
            {
                m_carRotation += m_carRotationOffset;
                if (m_carRotation >= 360)
                {
                    m_carRotation = 0;
                }
            }

            EdgeLayer el = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
            // The marker gets the opposite bearing, pointing from the player toward this car.
            el.updateEdgePoint(angle + 180, policeName);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Maps the z rotation to a heading from the positive x axis by adding 90 modulo 360: rotation
    /// 0 gives 90, and rotation 300 gives 30.
    /// </summary>
    public float getAngle()
    {
        float angle = 0;
        if (m_carRotation >= 270 && m_carRotation <= 360)
        {
            angle = m_carRotation - 270;
        }
        else
        {
            angle = m_carRotation + 90;
        }
        return angle;
    }

    public void setRotation(float rotation)
    {
        m_carRotation = rotation;
    }
}
