/*
 * Button handlers that look up GameControl on the object tagged gameLayer, take its upgrade layer,
 * and forward the click to UpgradeLayer. The three upgrade handlers then ask GameData to judge an
 * upgrade ad, while back does not.
 */
using UnityEngine;

public class upgradeContent : MonoBehaviour {

    void Start() {

    }

    void Update() {

    }

    /// <summary>
    /// If no object carries the gameLayer tag, FindWithTag returns null and the GetComponent call
    /// throws.
    /// </summary>
    public void back() {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        UpgradeLayer upgradeLayer = gameControl.getUpgradeLayer().GetComponent<UpgradeLayer>();
        upgradeLayer.back();
    }

    public void upCar() {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        UpgradeLayer upgradeLayer = gameControl.getUpgradeLayer().GetComponent<UpgradeLayer>();
        upgradeLayer.upCar();
        // The ad check runs only after upCar has returned.
        GameData.Instance.judgeUpgradeAd();
    }

    public void upBoost() {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        UpgradeLayer upgradeLayer = gameControl.getUpgradeLayer().GetComponent<UpgradeLayer>();
        upgradeLayer.upBoost();
        GameData.Instance.judgeUpgradeAd();
    }

    public void upRevenge() {
        GameControl gameControl = GameObject.FindWithTag("gameLayer").GetComponent<GameControl>();
        UpgradeLayer upgradeLayer = gameControl.getUpgradeLayer().GetComponent<UpgradeLayer>();
        upgradeLayer.upRevenge();
        GameData.Instance.judgeUpgradeAd();
    }
}
