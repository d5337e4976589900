using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
               

public class Splash : MonoBehaviour
{
    private Text countdownText;  // 倒计时Text
 
    private float timeCount;                 // 计时器
	private int countdown = 3;    // 倒计时起始值
	// Use this for initialization
	void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        timeCount += Time.deltaTime;
 
        //计时器计满1秒
        if (timeCount > 1.0f)
        {
            timeCount = 0.0f;
            countdown--;
            if(countdown <= 0){
                Debug.Log("goto gamescreen");
                SceneManager.LoadScene(1);
            }
        }
	}
}
