/*
 * Skin selection panel that shows the player's coin total and spends 200 coins to unlock the skin
 * chosen in GameData.selectSkin. After an unlock, the coin label, the stored skin status, the lock
 * overlays and the active skin are all updated together.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SkinLayer : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        initCoin();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reads the child path coin/num, so the panel's hierarchy must keep those names.
    /// </summary>
    public void initCoin()
    {
        Transform coinTransform = transform.Find("coin");
        GameObject numGameObject = coinTransform.Find("num").gameObject;
        Text num = numGameObject.GetComponent<Text>();
        num.text = ""+GameData.Instance.Coin;
    }

    public void clickNull(){
        print("clicknull");
    }

    public void back(){
        Sound.PlayEffect2("Click");
        Destroy(GameObject.FindWithTag("skinLayer").gameObject);
    }

    /// <summary>
    /// With 200 or more coins but selectSkin at -1, nothing happens. The coin check comes first, so
    /// a short wallet never spends.
    /// </summary>
    public void unlockClick(){
        if(GameData.Instance.Coin < 200){
            print("金币不足");
            Sound.PlayEffect2("Click");
        }else if(GameData.Instance.selectSkin != -1){
            Sound.PlayEffect2("Click");
            GameData.Instance.Coin -= 200;
            initCoin();
            GameData.Instance.setSkinStatus(GameData.Instance.selectSkin);
            GameObject wrapUnlock = GameObject.FindWithTag("wrapUnlock");
            wrapUnlock.transform.Find("title").gameObject.SetActive(false);
            wrapUnlock.transform.Find("unlock").gameObject.SetActive(false);
            PageView p = transform.Find("Scroll View").gameObject.GetComponent<PageView>();
            p.invisibleLock(GameData.Instance.selectSkin);
            GameData.Instance.Skin = GameData.Instance.selectSkin;
            print("解锁成功");
        }
    }


}
