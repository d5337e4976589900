/*
 * Every half second of summed frame time, calls fadeOut on this object's first two children
 * whenever it holds more than two CarLine children.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HoldLine : MonoBehaviour
{
    private float time;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        time += Time.deltaTime;
        if (time > 0.5f)
        {
            // Resetting to zero instead of subtracting 0.5 drops any overshoot, so the interval
            // restarts from this frame.
            time = 0;
            deleteOldestLine();
        }
    }

    private void deleteOldestLine()
    {
        if (transform.childCount > 2)
        {
            CarLine cl = transform.GetChild(0).gameObject.GetComponent<CarLine>();
            cl.fadeOut();
            cl = transform.GetChild(1).gameObject.GetComponent<CarLine>();
            cl.fadeOut();
        }
    }
}
