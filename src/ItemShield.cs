/*
 * Shield pickup that shares the magnet's arrow and fade logic but registers its arrow with type 4.
 * While off screen, each Update re-aims its EdgeLayer arrow, named by shieldName, from the car
 * toward the item, and while visible it removes the arrow. After existTime seconds it fades out
 * over 255 frames and is destroyed, and it tweens toward the car when the car is within pickup
 * distance.
 */
using UnityEngine;
using DG.Tweening;

public class ItemShield : MonoBehaviour {
    /// <summary>
    /// Arrow key; it is only useful if setName is called before Start registers the arrow.
    /// </summary>
    private string shieldName;
    private float time;
    private bool fadeOut = false;
    private float existTime = 10f;
    private float opacity = 255f;

    void Start() {
        GameObject car = GameObject.FindWithTag("car");
        if (car != null) {
            //矢印に情報を追加
            Vector3 itemPos = transform.position;
            Vector3 carPos = car.transform.position;
            float diffX = carPos.x - itemPos.x;
            float diffY = carPos.y - itemPos.y;
            // diffY/diffX goes through Atan into -90..90, and the quadrant branches map it to
            // 0..360. When diffX is 0 and diffY is not, the division yields an infinity and Atan
            // gives ±90. Example: car at (2,-2) from the item gives -45, then 315, and 495 is
            // stored.
            float angle = Mathf.Atan(diffY / diffX) * Mathf.Rad2Deg;

            if (diffX < 0f && diffY >= 0) {
                //真左より上
                angle = 180 + angle;
            } else if (diffX < 0f && diffY < 0f) {
                //真左より下
                angle = 180 + angle;
            } else if (diffX >= 0f && diffY < 0) {
                //-90から-180になる
                angle = 360 + angle;
            }
            //角度を入れる
            EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
            edgeLayer.addEdgePoint(4, angle+180, shieldName);
        }
    }

    public void setName(string name) {
        shieldName = name;
    }

    public void deleteEdgePoint() {
        //矢印を削除する
        EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
        edgeLayer.deleteEdgePoint(shieldName);
    }

    void OnCollisionEnter2D(Collision2D collision) {
        // Collisions only drop the arrow; fading and destruction still follow the timer.
        deleteEdgePoint();
    }

    void Update() {
        //カメラ内に入れば矢印は不要なので消す
        Vector3 objPos = Camera.main.WorldToScreenPoint(transform.position);
        if (objPos.x > 0 && objPos.y > 0 && objPos.x < Screen.width && objPos.y < Screen.height) {
            // This runs on every frame the item is visible, not only on entry.
            deleteEdgePoint();
        } else {
            //矢印に情報を追加
            GameObject car = GameObject.FindWithTag("car");
            if (car != null) {
                Vector3 itemPos = transform.position;
                Vector3 carPos = car.transform.position;
                float diffX = carPos.x - itemPos.x;
                float diffY = carPos.y - itemPos.y;
                float angle = Mathf.Atan(diffY / diffX) * Mathf.Rad2Deg;

                if (diffX < 0f && diffY >= 0) {
                    //真左より上
                    angle = 180 + angle;
                } else if (diffX < 0f && diffY < 0f) {
                    //真左より下
                    angle = 180 + angle;
                } else if (diffX >= 0f && diffY < 0) {
                    //-90から-180になる
                    angle = 360 + angle;
                }
                //角度を入れる
                EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
                edgeLayer.updateEdgePoint(angle + 180, shieldName);
            }
        }

        if (fadeOut) {
            opacity -= 1f;
            this.GetComponent<Renderer>().material.color = new Color(1, 1, 1, opacity / 255);
            if (opacity <= 0) {
                // The object survives until frame end, so deleteEdgePoint is still reached.
                Destroy(this.gameObject);
                //矢印を消す
                deleteEdgePoint();
            }
        } else {
            time += Time.deltaTime;
            if (time > existTime) {
                fadeOut = true;
            }
        }

        //車が近くに来たら吸い寄せられる
        Vector3 fromPos = transform.position;

        GameObject nearCar = GameObject.FindWithTag("car");
        if (nearCar != null) {
            CarMove carMove = nearCar.GetComponent<CarMove>();
            Vector3 toPos = nearCar.transform.position;
            float dist = Vector3.Distance(fromPos, toPos);
            if (dist < carMove.getPickupDistance()) {
                // Restarted every frame in range, so the target tracks the moving car.
                transform.DOMove(toPos, 0.3f);
            }
        }
    }
}
