/*
 * Shows and toggles the music, sound and vibration flags in GameData, where 1 means on and 0 off,
 * and mirrors each flag in the bgmc, audioc and vibratec check children under content. initUi
 * syncs those children and the coin text when the panel starts. Each switch flips one flag and its
 * check together. Closing slides the panel out before it destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// 设置界面
/// </summary>
public class SettingLayer : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        initUi();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void initUi()
    {
        Text coinText = transform.Find("bg").Find("coin").Find("num").gameObject.GetComponent<Text>();
        coinText.text = "" + GameData.Instance.Coin;

        // Any value other than 1 hides the check.
        if (GameData.Instance.Music == 1)
        {
            transform.Find("content").Find("bgmc").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("content").Find("bgmc").gameObject.SetActive(false);
        }
        if (GameData.Instance.Voice == 1)
        {
            transform.Find("content").Find("audioc").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("content").Find("audioc").gameObject.SetActive(false);
        }
        if (GameData.Instance.Vibrate == 1)
        {
            transform.Find("content").Find("vibratec").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("content").Find("vibratec").gameObject.SetActive(false);
        }
    }

    public void closeSetting()
    {
        Sound.PlayEffect2("Click");
        // Only the bg tween's completion runs callback, so judgeHomeAd and destruction wait the
        // full 0.5 seconds while content slides to world x 1600 in parallel.
        transform.Find("bg").DOMoveX(1600, 0.5f).OnComplete(callback);
        transform.Find("content").DOMoveX(1600, 0.5f);
    }

    private void callback()
    {
        GameData.Instance.judgeHomeAd();
        Destroy(gameObject);
    }

    public void switchMusic()
    {
        Sound.PlayEffect2("Click");
        // Only music takes effect here: turning it off stops the background track and turning it
        // on starts music1, whereas the sound and vibration flags are only stored.
        if (GameData.Instance.Music == 1)
        {
            GameData.Instance.Music = 0;
            transform.Find("content").Find("bgmc").gameObject.SetActive(false);
            Sound.Instance.stopBg();
        }
        else
        {
            GameData.Instance.Music = 1;
            transform.Find("content").Find("bgmc").gameObject.SetActive(true);
            Sound.Instance.PlayBG("music1");
        }
    }

    public void switchAudio()
    {
        Sound.PlayEffect2("Click");
        if (GameData.Instance.Voice == 1)
        {
            GameData.Instance.Voice = 0;
            transform.Find("content").Find("audioc").gameObject.SetActive(false);
        }
        else
        {
            GameData.Instance.Voice = 1;
            transform.Find("content").Find("audioc").gameObject.SetActive(true);
        }
    }

    public void switchVibrate()
    {
        Sound.PlayEffect2("Click");
        if (GameData.Instance.Vibrate == 1)
        {
            GameData.Instance.Vibrate = 0;
            transform.Find("content").Find("vibratec").gameObject.SetActive(false);
        }
        else
        {
            GameData.Instance.Vibrate = 1;
            transform.Find("content").Find("vibratec").gameObject.SetActive(true);
        }
    }
}
