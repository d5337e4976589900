/*
 * Shows the saved coin total when the shop panel starts. Going back slides the panel off screen,
 * destroys it when the slide ends, refreshes coin displays in other layers, and runs the home ad
 * check if the shop was opened from home.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopLayer : MonoBehaviour
{
    int mFrom;

    void Start()
    {
        updateTotalCoin();
    }

    void Update()
    {

    }

    public void setFrom(int from)
    {
        mFrom = from;
    }

    public void back()
    {   
        Sound.PlayEffect2("Click");
		// Only the background tween triggers the destroy; both tweens run for the same 0.5
		// seconds.
		transform.Find("bg").DOMoveX(1600, 0.5f).OnComplete(callback);
		transform.Find("Scroll View").DOMoveX(1600, 0.5f);

		GameControl gameControl = GameObject.FindWithTag("gameLayer").gameObject.GetComponent<GameControl>();
		gameControl.updateHomeLayerCoin();
        if (GameObject.FindWithTag("gameUiLayer") != null)
        {
            GameUiLayer gameUiLayer = GameObject.FindWithTag("gameUiLayer").GetComponent<GameUiLayer>();
            gameUiLayer.updateCoin(GameData.Instance.Coin);
        }
        // If setFrom was never called, mFrom stays 0.
        if (mFrom == (int)ShopBackFrom.HOME)
        {
            print("judge home");
            GameData.Instance.judgeHomeAd();
        }
	}

	void callback()
	{
		Destroy(GameObject.FindWithTag("shopLayer"));
	}

    public void updateTotalCoin()
    {
        Text totalCoin = transform.Find("bg").Find("coin").Find("num").gameObject.GetComponent<Text>();
        totalCoin.text = GameData.Instance.Coin + "";
    }

}
