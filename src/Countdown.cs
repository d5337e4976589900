using UnityEngine;

public class Countdown : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void countdownClick()
    {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        WaitReliveLayr waitReliveLayr = gameControl.getReliveLayer().GetComponent<WaitReliveLayr>();
        waitReliveLayr.openVideoAd();
    }
}
