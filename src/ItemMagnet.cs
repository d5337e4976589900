/*
 * Magnet pickup that keeps an edge arrow for itself with the EdgeLayer on the object tagged
 * edgeLayer, registered under magnetName. Start adds the arrow. Each Update removes it while the
 * item is on screen and re-aims it while off screen. After existTime seconds the item fades one
 * alpha step per frame and is destroyed. It glides toward the car whenever the car is within its
 * pickup distance.
 */
using UnityEngine;

using DG.Tweening;

public class ItemMagnet : MonoBehaviour {
    /// <summary>
    /// Key that ties this item to its arrow; setName has to run before Start, or the arrow is added
    /// under a null name.
    /// </summary>
    private string magnetName;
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
            // Atan of the slope gives -90..90, and the branches turn it into 0..360 for the car's
            // direction seen from the item. Adding 180 then points from the car toward the item.
            // Example: car at (-1,-1) from the item gives 45, then 225, then 405 passed on.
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
            edgeLayer.addEdgePoint(3, angle + 180, magnetName);
        }
    }

    public void setName(string name) {
        magnetName = name;
    }

    public void deleteEdgePoint() {
        //矢印を削除する
        EdgeLayer edgeLayer = GameObject.FindWithTag("edgeLayer").GetComponent<EdgeLayer>();
        edgeLayer.deleteEdgePoint(magnetName);
    }

    void OnCollisionEnter2D(Collision2D collision) {
        // Any 2D collision removes the arrow, but this method does not destroy the item.
        deleteEdgePoint();
    }

    void Update() {
        //カメラ内に入れば矢印は不要なので消す
        Vector3 objPos = Camera.main.WorldToScreenPoint(transform.position);
        if (objPos.x > 0 && objPos.y > 0 && objPos.x < Screen.width && objPos.y < Screen.height) {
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
                edgeLayer.updateEdgePoint(angle + 180, magnetName);
            }
        }

        if (fadeOut) {
            opacity -= 1f;
            this.GetComponent<Renderer>().material.color = new Color(1, 1, 1, opacity / 255);
            if (opacity <= 0) {
                // Destroy only takes effect at the end of the frame, so the arrow removal below
                // still runs.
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
            if(dist < carMove.getPickupDistance()) {
                // A new 0.3 s tween toward the car's current position starts on every frame the
                // car stays in range.
                transform.DOMove(toPos, 0.3f);
            }
        }
    }
}
