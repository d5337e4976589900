/*
 * Keeps the item for existTime seconds of game time, then lowers its material alpha by 1/255 each
 * frame, so the fade lasts 255 frames, and destroys the object at zero.
 */
using UnityEngine;

using DG.Tweening;

public class ItemEmoji : MonoBehaviour {
    private float time;

    private bool fadeOut = false;
    private float existTime = 3f;
    private float opacity = 255f;

    void Start() {

    }

    void Update() {
        if(fadeOut) {
            opacity -= 1f;
            this.GetComponent<Renderer>().material.color = new Color(1, 1, 1, opacity / 255);
            if (opacity <= 0) {
                Destroy(this.gameObject);
            }
        }else {
            time += Time.deltaTime;
            if (time > existTime) {
                fadeOut = true;
            }
        }
    }

}
