/*
 * Fades from full opacity straight away, lowering alpha by fadeoutSpeed out of 255 each frame (0.5
 * gives 510 frames), then destroys the object.
 */
using UnityEngine;

public class ScoreItem : MonoBehaviour {
    public float fadeoutSpeed = 0.5f;
	private float opacity = 255f;

    void Start() {

    }

    void Update() {
        opacity -= fadeoutSpeed;
        this.GetComponent<Renderer>().material.color = new Color(1, 1, 1, opacity / 255);
        if (opacity <= 0) {
            Destroy(this.gameObject);
        }
    }
}
