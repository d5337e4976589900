/*
 * Places screen-edge markers for objects given by a direction in degrees. addEdgePoint and
 * updateEdgePoint project the direction onto a rectangle inset 50 pixels from the screen border,
 * push it 20 pixels further outward, and place a marker under the "edge" child at that pixel
 * offset from the screen centre. Markers are created, moved and destroyed by name, so the name
 * given to addEdgePoint is the key for later updateEdgePoint and deleteEdgePoint calls. Start must
 * run before any placement, because baseAngle decides which edge a direction hits. showTaskDialog
 * separately replaces any earlier task dialog with a new one showing a title.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EdgeLayer : MonoBehaviour
{
    public GameObject taskDialogPrefab;
    public GameObject edgePointPrefab;

    /// <summary>
    /// Angle in degrees from the screen centre to the top-right corner. At 1920x1080 it is
    /// atan2(1080, 1920) ≈ 29.36, so directions from 0 to 29.36 land on the right edge and
    /// directions from 29.36 to 150.64 land on the top edge.
    /// </summary>
    private float baseAngle;

    // Start is called before the first frame update
    void Start()
    {
        // Atan2 takes the height first, so the result is measured from the positive x axis. It is
        // computed only once, so later resolution changes are not picked up.
        float angle = Mathf.Atan2(Screen.height, Screen.width);
        baseAngle = angle * Mathf.Rad2Deg;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// angle is in degrees, counter-clockwise from the right, and should lie in 0–360. Unlike
    /// updateEdgePoint, this method does not wrap values above 360. Any value outside every band
    /// below leaves the marker at the default top-right inset corner. type picks the icon and name
    /// becomes the marker's object name.
    /// </summary>
    public void addEdgePoint(int type, float angle, string name)
    {
        // These are the half-extents of the rectangle the markers sit on. Integer division of the
        // Screen sizes happens before the subtraction, so 1920x1080 gives x = 910 and y = 490.
        float x = Screen.width / 2 - 50;
        float y = Screen.height / 2 - 50;
        float offset = 20;

        // On the right edge x stays fixed and y follows tan(angle). Example at 1920x1080 with
        // angle 20: y = tan20°·910 ≈ 331.2, then x += sin20°·20 ≈ 6.8, giving x ≈ 916.8.
        if (angle >= 0 && angle <= baseAngle)
        {
            y = Mathf.Tan(angle * Mathf.Deg2Rad) * x;
            // The outward push scales with the sine of the distance from the edge's midpoint. It
            // is 0 at the midpoint and largest near the corners, and every band below follows this
            // pattern.
            x += Mathf.Sin(angle * Mathf.Deg2Rad) * offset;
        }
        else if (angle >= (360 - baseAngle) && angle <= 360)
        {
            // This is the lower half of the right edge, mirrored through 360 - angle so y comes
            // out negative. An angle of exactly 360 gives y = 0.
            y = -Mathf.Tan((360 - angle) * Mathf.Deg2Rad) * x;
            x += Mathf.Sin((360 - angle) * Mathf.Deg2Rad) * offset;
        }
        else if (angle > baseAngle && angle < (180 - baseAngle))
        {
            // On the top edge y stays at the half-height and x follows tan(90 - angle). x is
            // positive below 90 and negative above 90, and exactly 90 gets x = 0 with no push.
            if (angle < 90)
            {
                x = Mathf.Tan((90 - angle) * Mathf.Deg2Rad) * y;
                y += Mathf.Sin((90 - angle) * Mathf.Deg2Rad) * offset;
            }
            else if (angle == 90)
            {
                x = 0;
            }
            else
            {
                x = -Mathf.Tan(Mathf.Deg2Rad * (angle - 90)) * y;
                y += Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * offset;
            }
        }
        else if (angle >= (180 - baseAngle) && angle < (180 + baseAngle))
        {
            // On the left edge y is computed from the still-positive x before x is negated.
            // Reversing that order would flip the sign of y. The push is subtracted so it moves
            // further left.
            if (angle < 180)
            {
                y = Mathf.Tan(Mathf.Deg2Rad * (180 - angle)) * x;
                x = -x;
                x -= Mathf.Sin(Mathf.Deg2Rad * (180 - angle)) * offset;
            }
            else if (angle == 180)
            {
                y = 0;
                x = -x;
            }
            else
            {
                y = -Mathf.Tan(Mathf.Deg2Rad * (angle - 180)) * x;
                x = -x;
                x -= Mathf.Sin(Mathf.Deg2Rad * (angle - 180)) * offset;
            }
        }
        else if (angle >= (180 + baseAngle) && angle < (360 - baseAngle))
        {
            // The bottom edge mirrors the top edge. x is computed from the positive y before y is
            // negated, and the push is subtracted so it moves further down.
            if (angle < 270)
            {
                x = -Mathf.Tan(Mathf.Deg2Rad * (270 - angle)) * y;
                y = -y;
                y -= Mathf.Sin(Mathf.Deg2Rad * (270 - angle)) * offset;
            }
            else if (angle == 270)
            {
                x = 0;
                y = -y;
            }
            else
            {
                x = Mathf.Tan(Mathf.Deg2Rad * (angle - 270)) * y;
                y = -y;
                y -= Mathf.Sin(Mathf.Deg2Rad * (angle - 270)) * offset;
            }
        }

        Transform edgeParent = transform.Find("edge");
        GameObject obj = GameObject.Instantiate(edgePointPrefab, edgeParent.transform);
        // The marker prefab needs a "num" child with an Image and a "bg" child.
        Image num = obj.transform.Find("num").gameObject.GetComponent<Image>();
        // This is the default icon, kept for any type other than 1 to 4.
        string fileNamePath = "edge_car";
        if (type == 1)
        {
            //警车
            fileNamePath = "edge_car";
        }
        else if (type == 2)
        {
            //烟雾弹
            fileNamePath = "edge_bomb";
        }
        else if (type == 3)
        {
            //磁铁
            fileNamePath = "edge_magnet";
        }
        else if (type == 4)
        {
            //护盾
            fileNamePath = "edge_shield";
        }
        // The sprite is loaded from the Resources path ui/<name>. It must exist, because the next
        // lines read its textureRect to size the Image to the sprite's own pixel size.
        Sprite numSprite = Resources.Load("ui/" + fileNamePath, typeof(Sprite)) as Sprite;
        num.sprite = numSprite;
        num.rectTransform.sizeDelta = new Vector2(num.sprite.textureRect.width, num.sprite.textureRect.height);

        // This name is the lookup key for updateEdgePoint and deleteEdgePoint, so each live marker
        // needs its own name.
        obj.name = name;
        // Only bg is turned, to the opposite direction (angle + 180) about z. The num icon keeps
        // its own rotation.
        obj.transform.Find("bg").transform.rotation = Quaternion.Euler(0, 0, angle + 180);
        // x and y are offsets from the centre, so half the screen size is added to get the final
        // position.
        obj.transform.position = new Vector3(x, y, 0) + new Vector3(Screen.width / 2, Screen.height / 2, 0);
    }

    /// <summary>
    /// Recomputes the position for a marker that already exists, found by name. A name with no
    /// marker is ignored.
    /// </summary>
    public void updateEdgePoint(float angle, string policeName)
    {
        // Wraps angles above 360, so 370 becomes 10. Exactly 360 is kept and lands on the right
        // edge with y = 0. Negative angles are not wrapped.
        if (angle > 360)
        {
            angle = angle % 360f;
        }

        // This band mapping repeats addEdgePoint's. A change made to only one of the two would
        // make markers jump between creation and update.
        float x = Screen.width / 2 - 50;
        float y = Screen.height / 2 - 50;
        float offset = 20;

        if (angle >= 0 && angle <= baseAngle)
        {
            y = Mathf.Tan(angle * Mathf.Deg2Rad) * x;
            x += Mathf.Sin(angle * Mathf.Deg2Rad) * offset;
        }
        else if (angle >= (360 - baseAngle) && angle <= 360)
        {
            y = -Mathf.Tan((360 - angle) * Mathf.Deg2Rad) * x;
            x += Mathf.Sin((360 - angle) * Mathf.Deg2Rad) * offset;
        }
        else if (angle > baseAngle && angle < (180 - baseAngle))
        {
            if (angle < 90)
            {
                x = Mathf.Tan((90 - angle) * Mathf.Deg2Rad) * y;
                y += Mathf.Sin((90 - angle) * Mathf.Deg2Rad) * offset;
            }
            else if (angle == 90)
            {
                x = 0;
            }
            else
            {
                x = -Mathf.Tan(Mathf.Deg2Rad * (angle - 90)) * y;
                y += Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * offset;
            }
        }
        else if (angle >= (180 - baseAngle) && angle < (180 + baseAngle))
        {
            if (angle < 180)
            {
                y = Mathf.Tan(Mathf.Deg2Rad * (180 - angle)) * x;
                x = -x;
                x -= Mathf.Sin(Mathf.Deg2Rad * (180 - angle)) * offset;
            }
            else if (angle == 180)
            {
                y = 0;
                x = -x;
            }
            else
            {
                y = -Mathf.Tan(Mathf.Deg2Rad * (angle - 180)) * x;
                x = -x;
                x -= Mathf.Sin(Mathf.Deg2Rad * (angle - 180)) * offset;
            }
        }
        else if (angle >= (180 + baseAngle) && angle < (360 - baseAngle))
        {
            if (angle < 270)
            {
                x = -Mathf.Tan(Mathf.Deg2Rad * (270 - angle)) * y;
                y = -y;
                y -= Mathf.Sin(Mathf.Deg2Rad * (270 - angle)) * offset;
            }
            else if (angle == 270)
            {
                x = 0;
                y = -y;
            }
            else
            {
                x = Mathf.Tan(Mathf.Deg2Rad * (angle - 270)) * y;
                y = -y;
                y -= Mathf.Sin(Mathf.Deg2Rad * (angle - 270)) * offset;
            }
        }

        Transform police = transform.Find("edge").Find(policeName);
        if (police != null)
        {
            police.transform.position = new Vector3(x, y, 0) + new Vector3(Screen.width / 2, Screen.height / 2, 0);
            police.Find("bg").transform.rotation = Quaternion.Euler(0, 0, angle + 180);
        }
    }

    public void deleteEdgePoint(string policeName)
    {
        // An unknown name does nothing. Destroy takes effect at the end of the frame, so the
        // marker can still be found until then.
        GameObject obj = transform.Find("edge").Find(policeName)?.gameObject;
        if (obj != null)
        {
            GameObject.Destroy(obj);
        }
    }

    public void showTaskDialog(string title)
    {
        // Instantiate names copies "<prefab>(Clone)", so this matches a dialog from an earlier
        // call when the prefab is named taskDialog.
        if (transform.Find("taskDialog(Clone)") != null)
        {
            GameObject.Destroy(transform.Find("taskDialog(Clone)")?.gameObject);
        }

        GameObject obj = GameObject.Instantiate(taskDialogPrefab, transform);
        // The dialog prefab needs a "task" child with a Text component.
        Text task = obj.transform.Find("task").GetComponent<Text>();

        task.text = title;

    }
}
