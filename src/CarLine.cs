using UnityEngine;

/// <summary>
/// 漂移线: fadeOut fades the skid line out, fadeoutSpeed out of 255 each frame, then destroys it.
/// </summary>
public class CarLine : MonoBehaviour
{
    public float fadeoutSpeed = 5f;
    private bool fading = false;
    private float opacity = 255f;

    void Update()
    {
        if (fading)
        {
            opacity -= fadeoutSpeed;
            LineRenderer line = GetComponent<LineRenderer>();
            Color start = Consts.lineStartColor;
            Color end = Consts.lineEndColor;
            line.startColor = new Color(start.r, start.g, start.b, opacity / 255);
            line.endColor = new Color(end.r, end.g, end.b, opacity / 255);
            if (opacity <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void fadeOut()
    {
        fading = true;
    }
}
