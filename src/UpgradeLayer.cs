/*
 * Runs an upgrade screen with three tracks (car, boost, revenge), whose levels and coin balance
 * are read from and written to GameData.Instance. At Start the component registers with the
 * GameControl on the object tagged "gameLayer" and then hides itself. init spawns the content
 * prefab as a child and fills every title, price, level sprite and mask from GameData. Every
 * lookup goes by name through "upgradeContent(Clone)", so init must run before any update method,
 * and back destroys that child once its slide-out ends. Each purchase spends coins, raises a
 * level, redraws all three tracks and plays a short effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradeLayer : MonoBehaviour {
    public int from;
    //0.home 1.success 2.fail
    public GameObject effectPrefab;
    /// <summary>
    /// Instantiated under this transform by init; the name-based lookups in this class need the
    /// clone to be called "upgradeContent(Clone)".
    /// </summary>
    public GameObject contentPrefab;
    /// <summary>
    /// When a level reaches its cap, the up methods refuse the purchase and the price label is
    /// hidden. The revenge cap of 10 is also the one value that switches updateButtonLevel to its
    /// level3 layout.
    /// </summary>
    private int max_car_level = 8;
    private int max_boost_level = 8;
    private int max_revenge_level = 10;

    void Start () {
        GameControl gl = GameObject.FindWithTag ("gameLayer").GetComponent<GameControl> ();
        gl.setUpgradeLayer (this.gameObject);
        this.gameObject.SetActive (false);
    }
	
	void Update () {
		
	}

    /// <summary>
    /// The UI must be instantiated before the update calls, since each of them looks the content up
    /// by name. The screen opens with the car track highlighted.
    /// </summary>
    public void init(int f){
        from = f;
        Instantiate(contentPrefab,transform);
        updateTotalCoin ();
        updateCarLevelButton ();
        updateBoostLevelButton ();
        updateRevengeLevelButton ();
        updateButtonBg ("car");
    }

    /// <summary>
    /// The bg and the three buttons slide to x=150 over 0.5s, and only the bg tween's completion
    /// runs callback. The origin screen is restored at once, without waiting for the slide. A from
    /// value outside 0–2 does the slide and nothing else.
    /// </summary>
    public void back(){
        Sound.PlayEffect2 ("Click");
        transform.Find ("upgradeContent(Clone)").Find ("bg").DOMoveX (150f,0.5f).OnComplete(new TweenCallback(callback)) ;
        transform.Find ("upgradeContent(Clone)").Find ("car").DOMoveX (150f,0.5f);
        transform.Find ("upgradeContent(Clone)").Find ("boost").DOMoveX (150f, 0.5f);
        transform.Find ("upgradeContent(Clone)").Find ("revenge").DOMoveX (150f, 0.5f);
       

        GameControl gl = GameObject.FindWithTag ("gameLayer").GetComponent<GameControl> ();
        if(from == 0){
            GameData.Instance.judgeHomeAd();
            gl.viewHomeBtn ();
        }else if(from == 1){
            gl.showSuccessLayerFromUpgrade ();
        }else if(from == 2){
            gl.showFailLayerFromUpgrade ();
        }
    }

    /// <summary>
    /// Destroying the content lets the next init create a fresh copy. Without this, two
    /// "upgradeContent(Clone)" children could exist, and Find could return the stale one.
    /// </summary>
    private void callback(){
        Destroy (transform.Find("upgradeContent(Clone)").gameObject);
        this.gameObject.SetActive (false);
    }

    public void updateTotalCoin(){
        Text total_coin = transform.Find ("upgradeContent(Clone)").Find ("bg").Find ("coin").Find ("num").gameObject.GetComponent<Text>();
        total_coin.text = GameData.Instance.Coin + "";
    }

    /// <summary>
    /// The level is shown as a sprite from Resources path "level/&lt;le&gt;", with the image
    /// resized to the sprite's texture rect; for example, le 3 loads "level/3". For revenge at 10,
    /// level2 gets "level/1" at 0.85 scale and level3 is switched on. The 4-unit left shift happens
    /// only while level3 is still inactive, so repeated refreshes at 10 don't keep moving it.
    /// </summary>
    public void updateButtonLevel(string type,int le){
        if (type == "revenge" && le == 10) {
            Image im = transform.Find ("upgradeContent(Clone)").Find (type).Find ("levelbg").Find ("level2").gameObject.GetComponent<Image> ();
            im.sprite = Resources.Load ("level/1", typeof(Sprite)) as Sprite;
            im.rectTransform.sizeDelta = new Vector2 (im.sprite.textureRect.width, im.sprite.textureRect.height);
            if (!transform.Find ("upgradeContent(Clone)").Find (type).Find ("levelbg").Find ("level3").gameObject.activeSelf) {
                transform.Find ("upgradeContent(Clone)").Find (type).Find ("levelbg").Find ("level2").transform.position -= new Vector3 (4f, 0f, 0f);
            }
            transform.Find ("upgradeContent(Clone)").Find (type).Find ("levelbg").Find ("level2").transform.localScale = new Vector3 (0.85f, 0.85f, 1f);

            transform.Find ("upgradeContent(Clone)").Find (type).Find ("levelbg").Find ("level3").gameObject.SetActive (true);
           
        } else {
            Image im = transform.Find ("upgradeContent(Clone)").Find (type).Find ("levelbg").Find ("level2").gameObject.GetComponent<Image> ();
            im.sprite = Resources.Load ("level/" + le, typeof(Sprite)) as Sprite;
            im.rectTransform.sizeDelta = new Vector2 (im.sprite.textureRect.width, im.sprite.textureRect.height);
        }

    }

    /// <summary>
    /// Hides the price block; called only when a track is at its cap.
    /// </summary>
    public void invisibleButtonLevel(string type){
        transform.Find ("upgradeContent(Clone)").Find (type).Find ("scoreUp").gameObject.SetActive (false);
    }

    /// <summary>
    /// The mask is shown when the next level costs more coins than the player has.
    /// </summary>
    public void setButtonMask(string type,bool flag){
        transform.Find ("upgradeContent(Clone)").Find (type).Find ("mask").gameObject.SetActive (flag);
    }

    public void updateButtonLevelScore(string type,int score){
        Text t = transform.Find ("upgradeContent(Clone)").Find (type).Find ("scoreUp").Find ("num").gameObject.GetComponent<Text>();
        t.text = score + "";
    }

    public void updateButtonTitle(string type,string title){
        Text t = transform.Find ("upgradeContent(Clone)").Find (type).Find ("title").gameObject.GetComponent<Text>();
        t.text = title;
    }

    /// <summary>
    /// The price is 200 + level*100, so level 3 costs 500 and the mask clears once Coin is at least
    /// 500. The title shows level*10 percent, for example 30% at level 3. At the cap only the
    /// sprite is refreshed and the price is hidden, while the mask keeps its last state.
    /// </summary>
    public void updateCarLevelButton(){
        updateButtonTitle ("car", "速度+" + GameData.Instance.CarLevel * 10+"%");
        if (GameData.Instance.CarLevel >= max_car_level) {
            updateButtonLevel ("car", GameData.Instance.CarLevel);
            invisibleButtonLevel ("car");
        } else {
            updateButtonLevel ("car", GameData.Instance.CarLevel);
            updateButtonLevelScore ("car", 200 + GameData.Instance.CarLevel * 100);
            if (GameData.Instance.Coin >= (200 + GameData.Instance.CarLevel * 100)) {
                setButtonMask ("car", false);
            } else {
                setButtonMask ("car", true);
            }
        }
    }

    /// <summary>
    /// Same pattern as the car track, with the boost level and a cap of 8.
    /// </summary>
    public void updateBoostLevelButton(){
        updateButtonTitle ("boost", "加速时间+" + GameData.Instance.BoostLevel * 10+"%");
        if (GameData.Instance.BoostLevel >= max_boost_level) {
            updateButtonLevel ("boost", GameData.Instance.BoostLevel);
            invisibleButtonLevel ("boost");
        } else {
            updateButtonLevel ("boost", GameData.Instance.BoostLevel);
            updateButtonLevelScore ("boost", 200 + GameData.Instance.BoostLevel * 100);
            if (GameData.Instance.Coin >= (200 + GameData.Instance.BoostLevel * 100)) {
                setButtonMask ("boost", false);
            } else {
                setButtonMask ("boost", true);
            }
        }
    }

    /// <summary>
    /// Same pattern again, with a cap of 10, which triggers the level3 layout.
    /// </summary>
    public void updateRevengeLevelButton(){
        updateButtonTitle ("revenge", "复仇时间+" + GameData.Instance.RevengeLevel * 10+"%");
        if (GameData.Instance.RevengeLevel >= max_revenge_level) {
            updateButtonLevel ("revenge", GameData.Instance.RevengeLevel);
            invisibleButtonLevel ("revenge");
        } else {
            updateButtonLevel ("revenge", GameData.Instance.RevengeLevel);
            updateButtonLevelScore ("revenge", 200 + GameData.Instance.RevengeLevel * 100);
            if (GameData.Instance.Coin >= (200 + GameData.Instance.RevengeLevel * 100)) {
                setButtonMask ("revenge", false);
            } else {
                setButtonMask ("revenge", true);
            }
        }
    }

    /// <summary>
    /// The selected track gets alpha 1 and the other two alpha 0. An unknown type leaves all three
    /// unchanged.
    /// </summary>
    public void updateButtonBg(string type){
        if (type == "car") {
            transform.Find ("upgradeContent(Clone)").Find ("car").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
            transform.Find ("upgradeContent(Clone)").Find ("boost").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0);
            transform.Find ("upgradeContent(Clone)").Find ("revenge").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0);
        } else if (type == "boost") {
            transform.Find ("upgradeContent(Clone)").Find ("car").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
            transform.Find ("upgradeContent(Clone)").Find ("boost").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
            transform.Find ("upgradeContent(Clone)").Find ("revenge").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0);
        } else if (type == "revenge") {
            transform.Find ("upgradeContent(Clone)").Find ("car").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
            transform.Find ("upgradeContent(Clone)").Find ("boost").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
            transform.Find ("upgradeContent(Clone)").Find ("revenge").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// A purchase that is unaffordable or capped does nothing at all. All three tracks are redrawn
    /// because the lower balance can make the other tracks unaffordable. For example, Coin 600 at
    /// level 3 pays 500, leaving Coin 100 at level 4, and the next price of 600 turns the mask on.
    /// </summary>
    public void upCar(){
        print ("upcar1.");
        if (GameData.Instance.Coin >= (200 + GameData.Instance.CarLevel * 100)&&GameData.Instance.CarLevel < max_car_level) {
            Sound.PlayEffect2 ("Click");
            GameData.Instance.Coin -= 200 + GameData.Instance.CarLevel * 100;
            GameData.Instance.CarLevel++;
            updateTotalCoin ();
            updateCarLevelButton ();
            updateBoostLevelButton ();
            updateRevengeLevelButton ();
            updateButtonBg ("car");

            // The effect is offset by (-3,3) next to the car button, scales to 1 over 1s, and then
            // calls deleteEffect.
            GameObject go = Instantiate (effectPrefab, transform);
            go.transform.position += new Vector3 (-3f, 3f, 0);
            go.transform.DOScale (1f, 1f).OnComplete (new TweenCallback (deleteEffect));
        }
            
    }

    /// <summary>
    /// Same flow as upCar for boost, with the effect offset (-3,0).
    /// </summary>
    public void upBoost(){
        if (GameData.Instance.Coin >= (200 + GameData.Instance.BoostLevel * 100)&&GameData.Instance.BoostLevel < max_boost_level) {
            Sound.PlayEffect2 ("Click");
            GameData.Instance.Coin -= 200 + GameData.Instance.BoostLevel * 100;
            GameData.Instance.BoostLevel++;
            updateTotalCoin ();
            updateCarLevelButton ();
            updateBoostLevelButton ();
            updateRevengeLevelButton ();
            updateButtonBg ("boost");
            GameObject go = Instantiate (effectPrefab, transform);
            go.transform.position += new Vector3 (-3f, 0, 0);
            go.transform.DOScale (1f, 1f).OnComplete (new TweenCallback (deleteEffect));
        }
    }

    /// <summary>
    /// Same flow for revenge, which runs to level 10, with the effect offset (-3,-3).
    /// </summary>
    public void upRevenge(){
        if (GameData.Instance.Coin >= (200 + GameData.Instance.RevengeLevel * 100) && GameData.Instance.RevengeLevel < max_revenge_level) {
            Sound.PlayEffect2 ("Click");
            GameData.Instance.Coin -= 200 + GameData.Instance.RevengeLevel * 100;
            GameData.Instance.RevengeLevel++;
            updateTotalCoin ();
            updateCarLevelButton ();
            updateBoostLevelButton ();
            updateRevengeLevelButton ();
            updateButtonBg ("revenge");
            GameObject go = Instantiate (effectPrefab, transform);
            go.transform.position += new Vector3 (-3f, -3f, 0);
            go.transform.DOScale (1f, 1f).OnComplete (new TweenCallback (deleteEffect));
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so Find can keep returning the same child
    /// inside this loop. The counter v is what ends the loop after three passes. Any effect's
    /// callback removes whichever clone Find returns first, not necessarily its own.
    /// </summary>
    public void deleteEffect(){
        Transform go = transform.Find ("Upgrade_Effect_01(Clone)");
        int v = 0;
        while (go != null) {
            Destroy (go.gameObject);
            go = transform.Find ("Upgrade_Effect_01(Clone)");
            v++;
            if (v > 2) {
                break;
            }
        }

    }


}
