/*
 * Runs one play session of a chase game: startGame spawns the player car from the saved skin and
 * car level, picks a random background color and grid, and turns on a one-second tick in Update.
 * Each tick calls generatePolice, which either spawns a police car ahead of the player up to a
 * score-based cap or removes the farthest one. The same tick calls generateItem, which drops a
 * random pickup every eleventh tick. Overlay layers are handed in through the set methods and
 * toggled by the show and hide methods. stopGame clears spawned objects by destroying the children
 * of tagged holder objects.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{
	/// <summary>
	/// Gates the one-second tick in Update; set by startGame, cleared by stopGame and Awake.
	/// </summary>
	private bool startGeneratePolice = false;
	/// <summary>
	/// Seconds accumulated since the last tick.
	/// </summary>
	private float time = 0;
	/// <summary>
	/// Running counters that give each spawned police car and item a unique name suffix; reset by
	/// stopGame.
	/// </summary>
	private int policeNum = 0;
	private int itemNum = 0;

	/// <summary>
	/// Overlay roots registered through the set methods; each is null until its setter runs, so the
	/// matching show, hide or get call must come after it.
	/// </summary>
	private GameObject homeLayer;
	private GameObject uiLayer;
	private GameObject reliveLayer;
	private GameObject failLayer;
	private GameObject successLayer;
	private GameObject upgradeLayer;

	public GameObject itemBombPrefab;
	public GameObject itemShieldPrefab;
	public GameObject itemMagnetPrefab;
	public GameObject carPrefab;
	public GameObject policeCarPrefab;
	public GameObject policeCarPrefab2;
	public GameObject policeCarPrefab3;
	public GameObject policeCarPrefab4;
	public GameObject homeLayerPrefab;
	public Sound sound;
	/// <summary>
	/// Background colors as 0–255 RGB rows; startGame picks one of the 12 rows at random and
	/// divides each channel by 255.
	/// </summary>
	private int[,] bgColor = {
		{34, 61, 82},
		{247, 205, 115},
		{229, 181, 135},
		{210, 177, 124},
		{177, 165, 227},
		{159, 159, 159},
		{227, 155, 70},
		{219, 90, 110},
		{137, 172, 166},
		{116, 138, 152},
		{73, 192, 164},
		{65, 194, 230}
	};
	/// <summary>
	/// Ticks since the last item drop; see generateItem.
	/// </summary>
	private int itemTime = 0;

	// Use this for initialization
	void Start ()
	{
		// Same color as row 0 of bgColor, with full alpha.
		GameObject.FindWithTag ("MainCamera").GetComponent<Camera> ().backgroundColor = new Color (34 / 255.0f, 61 / 255.0f, 82 / 255.0f, 1);
		if (GameData.Instance.Music == 1) {
			Sound.Instance.PlayBG ("music1");
		}
	}

	/// <summary>
	/// Spawn pacing for generatePolice. maxCarNum is recomputed from the score on every tick,
	/// maxGapTime is the number of ticks between attempts while the score is under 1000, and
	/// maxGapTimeCount starts equal to it so the first tick already passes.
	/// </summary>
	private int maxCarNum = 3;
	private int maxGapTime = 6;
	private int maxGapTimeCount = 6;

	void Update ()
	{
		if (startGeneratePolice) {
			// Fires once the accumulated time passes one second; resetting to 0 drops any surplus,
			// so the real interval is slightly above one second.
			time += Time.deltaTime;
			if (time > 1) {
				generatePolice ();                        
				time = 0;

				generateItem ();

				updateGridBg ();
			}
		}
	}

	void Awake ()
	{
		startGeneratePolice = false;
	}

	public void setHomeLayer (GameObject gameObject)
	{
		homeLayer = gameObject;
	}

	public void showHomeLayer ()
	{
		homeLayer.SetActive (true);
		HomeLayer ul = homeLayer.GetComponent<HomeLayer> ();
		ul.updateCoin ();
	}

	public void updateHomeLayerCoin ()
	{
		HomeLayer ul = homeLayer.GetComponent<HomeLayer> ();
		ul.updateCoin ();
	}

	public void hideHomeLayer ()
	{
		homeLayer.SetActive (false);
	}

	public void viewHomeBtn ()
	{
		HomeLayer ul = homeLayer.GetComponent<HomeLayer> ();
		ul.viewBtn ();
	}

	public void setUiLayer (GameObject gameObject)
	{
		uiLayer = gameObject;
	}

	public void showUiLayer ()
	{
		uiLayer.SetActive (true);
		GameUiLayer ul = uiLayer.GetComponent<GameUiLayer> ();
		ul.initUi ();
	}

	public void hideUiLayer ()
	{
		uiLayer.SetActive (false);
	}

	public void setReliveLayer (GameObject gameObject)
	{
		reliveLayer = gameObject;
	}

	public GameObject getReliveLayer ()
	{
		return reliveLayer;
	}

	public void showReliveLayer (float value)
	{
		reliveLayer.SetActive (true);
		WaitReliveLayr ul = reliveLayer.GetComponent<WaitReliveLayr> ();
		ul.init (value);
		clearEdge ();
	}

	public void hideReliveLayer ()
	{
		reliveLayer.SetActive (false);
	}

	public void setFailLayer (GameObject gameObject)
	{
		failLayer = gameObject;
	}

	/// <summary>
	/// Both end-of-run overlays clear edge and item children; the relive overlay clears edges only
	/// and leaves items in place.
	/// </summary>
	public void showFailLayer ()
	{
		failLayer.SetActive (true);
		FailLayer ul = failLayer.GetComponent<FailLayer> ();
		ul.initUi ();

		clearEdge ();
		clearItem ();
	}

	/// <summary>
	/// Only refreshes the fail overlay through viewFromUpgrade, without activating it or clearing
	/// anything.
	/// </summary>
	public void showFailLayerFromUpgrade ()
	{
		FailLayer ul = failLayer.GetComponent<FailLayer> ();
		ul.viewFromUpgrade ();
	}

	public void hideFailLayer ()
	{
		failLayer.SetActive (false);
	}

	public void setSuccessLayer (GameObject gameObject)
	{
		successLayer = gameObject;
	}

	public void showSuccessLayer ()
	{
		successLayer.SetActive (true);
		SuccessLayer ul = successLayer.GetComponent<SuccessLayer> ();
		ul.initUi ();

		clearEdge ();
		clearItem ();
	}

	public void showSuccessLayerFromUpgrade ()
	{
		SuccessLayer ul = successLayer.GetComponent<SuccessLayer> ();
		ul.viewFromUpgrade ();
	}

	public void hideSuccessLayer ()
	{
		successLayer.SetActive (false);
	}

	public void setUpgradeLayer (GameObject gameObject)
	{
		upgradeLayer = gameObject;
	}

	public GameObject getUpgradeLayer ()
	{
		return upgradeLayer;
	}

	public void showUpgradeLayer (int from)
	{
		upgradeLayer.SetActive (true);
		UpgradeLayer ul = upgradeLayer.GetComponent<UpgradeLayer> ();
		ul.init (from);
	}

	public void hideUpgradeLayer ()
	{
		upgradeLayer.SetActive (false);
	}

	//开始游戏
	public void startGame ()
	{
		generateCar ();
		startGeneratePolice = true;
		// Range with int arguments excludes the max, giving 0–11, one index per bgColor row.
		int gridIdx = UnityEngine.Random.Range (0, 12);                        
		GameObject.FindWithTag ("MainCamera").GetComponent<Camera> ().backgroundColor = new Color (bgColor [gridIdx, 0] / 255.0f, bgColor [gridIdx, 1] / 255.0f, bgColor [gridIdx, 2] / 255.0f);
		// Moves the camera back over the origin, where generateCar places the new car.
		GameObject.FindWithTag ("MainCamera").transform.position = new Vector3 (0.0f, 0.0f, -20);
		print ("startGame");
		// Coin flip: exactly one of the two grid backgrounds under the bg child is shown.
		if (UnityEngine.Random.Range (0, 2) == 0) {
			transform.Find ("bg").Find ("GridBg0").gameObject.SetActive (true);
			transform.Find ("bg").Find ("GridBg1").gameObject.SetActive (false);
		} else {
			transform.Find ("bg").Find ("GridBg0").gameObject.SetActive (false);
			transform.Find ("bg").Find ("GridBg1").gameObject.SetActive (true);
		}
	}

	void scaleBg ()
	{
	}

	//重新开始游戏
	public void restartGame ()
	{
		// stopGame destroys the old car and clears all holders before startGame spawns a fresh
		// car.
		stopGame ();
		startGame ();
	}

	//停止游戏
	public void stopGame ()
	{
		// Only one object found by the car tag is destroyed.
		Destroy (GameObject.FindWithTag ("car"));
		startGeneratePolice = false;
		policeNum = 0;
		itemNum = 0;

		// Each clear method destroys all children of one tagged holder; the holder objects
		// themselves are kept for the next run.
		clearLine ();
		clearPoliceCar ();
		clearText ();
		clearCoin ();
		clearEmoji ();
		clearItem ();
		clearEdge ();
		clearCarBombEffect ();
	}

	public void clearCarBombEffect ()
	{
		// Destroy is deferred to the end of the frame, so childCount and GetChild(i) stay valid
		// while the loop runs; every clear method below relies on the same behavior.
		GameObject holdCarEffect = GameObject.FindWithTag ("holdCarEffect");
		int holdCarEffectNum = holdCarEffect.transform.childCount;
		for (int i = 0; i < holdCarEffectNum; i++) {
			Destroy (holdCarEffect.transform.GetChild (i).gameObject);
		}
	}

	public void clearEdge ()
	{
		// Unlike the other holders, edge children sit under an edge child of the object tagged
		// edgeLayer.
		GameObject edgeLayer = GameObject.FindWithTag ("edgeLayer").transform.Find ("edge").gameObject;
		int edgeNum = edgeLayer.transform.childCount;
		for (int i = 0; i < edgeNum; i++) {
			Destroy (edgeLayer.transform.GetChild (i).gameObject);
		}
	}

	public void clearLine ()
	{
		GameObject holdLine = GameObject.FindWithTag ("holdLine");
		int holdLineNum = holdLine.transform.childCount;
		for (int i = 0; i < holdLineNum; i++) {
			Destroy (holdLine.transform.GetChild (i).gameObject);
		}
	}

	public void clearPoliceCar ()
	{
		GameObject holdCar = GameObject.FindWithTag ("holdCar");
		int holdCarNum = holdCar.transform.childCount;
		for (int i = 0; i < holdCarNum; i++) {
			Destroy (holdCar.transform.GetChild (i).gameObject);
		}
	}

	public void clearText ()
	{
		GameObject holdText = GameObject.FindWithTag ("holdText");
		int holdTextNum = holdText.transform.childCount;
		for (int i = 0; i < holdTextNum; i++) {
			Destroy (holdText.transform.GetChild (i).gameObject);
		}
	}

	public void clearCoin ()
	{
		GameObject holdCoin = GameObject.FindWithTag ("holdCoin");
		int holdCoinNum = holdCoin.transform.childCount;
		for (int i = 0; i < holdCoinNum; i++) {
			Destroy (holdCoin.transform.GetChild (i).gameObject);
		}
	}

	public void clearEmoji ()
	{
		GameObject holdEmoji = GameObject.FindWithTag ("holdEmoji");
		int holdEmojiNum = holdEmoji.transform.childCount;
		for (int i = 0; i < holdEmojiNum; i++) {
			Destroy (holdEmoji.transform.GetChild (i).gameObject);
		}
	}

	public void clearItem ()
	{
		GameObject holdItem = GameObject.FindWithTag ("holdItem");
		int holdItemNum = holdItem.transform.childCount;
		for (int i = 0; i < holdItemNum; i++) {
			Destroy (holdItem.transform.GetChild (i).gameObject);
		}
	}

	public void generateCar ()
	{
		GameObject car = Instantiate (carPrefab, new Vector3 (0, 0, 0), Quaternion.identity, transform);
		SpriteRenderer carSprite = car.transform.Find ("car").GetComponent<SpriteRenderer> ();

		// Visual tier from the saved CarLevel: levels 0–1 give 1, 2–4 give 2, 5 and above give 3.
		// For example CarLevel 3 gives 3 + 1 = 4, which is under 6, so level 2.
		int level = 1;
		if (GameData.Instance.CarLevel + 1 < 3) {
			level = 1;
		} else if (GameData.Instance.CarLevel + 1 < 6) {
			level = 2;
		} else {
			level = 3;
		}

		// Resource path uses the 1-based skin number, zero-padded to two digits below 10: Skin 3
		// with level 2 gives car/car_04_02, Skin 9 with level 1 gives car/car_10_01.
		String carSkin = string.Empty;
		if (GameData.Instance.Skin < 9) {
			carSkin = "car/car_0" + (GameData.Instance.Skin + 1) + "_0" + level;
		} else {
			carSkin = "car/car_" + (GameData.Instance.Skin + 1) + "_0" + level;
		}

		Texture2D image = (Texture2D)Resources.Load (carSkin);
		// Builds a sprite covering the whole loaded texture with a centered pivot; all four fields
		// of the copied rect are overwritten.
		Rect rect = carSprite.sprite.textureRect;
		rect.x = 0;
		rect.y = 0;
		rect.width = image.width;
		rect.height = image.height;
		Sprite sprite = Sprite.Create (image, rect, new Vector2 (0.5f, 0.5f));
		carSprite.sprite = sprite;

		SpriteRenderer carShadow = car.transform.Find ("shadow").GetComponent<SpriteRenderer> ();
		// The shadow renderer shares the same sprite so it matches the chosen skin.
		carShadow.sprite = sprite;
	}

	public void generatePolice ()
	{
		// Police cap by score: under 1000 allows 3, then 4, 5, 6, and 7 from 5000 up.
		if (GameData.Instance.curScore < 1000) {
			maxCarNum = 3;
		} else if (GameData.Instance.curScore < 2000) {
			maxCarNum = 4;
		} else if (GameData.Instance.curScore < 3000) {
			maxCarNum = 5;
		} else if (GameData.Instance.curScore < 5000) {
			maxCarNum = 6;
		} else {
			maxCarNum = 7;
		}            
		// Each tick bumps the counter and returns until it reaches maxGapTime. While the score is
		// under 1000 a passing tick resets the counter and shortens the gap by one, floored at 2,
		// so attempts happen on the first tick, then after 5, 4, 3 and then every 2 ticks. At 1000
		// or more the counter is never reset and every tick passes.
		maxGapTimeCount++;
		if (maxGapTimeCount < maxGapTime) {
			return;
		}

		if (GameData.Instance.curScore < 1000) {
			maxGapTimeCount = 0;
			maxGapTime--;
			if (maxGapTime < 2) {
				maxGapTime = 2;
			}
		}

		GameObject holdCar = GameObject.FindWithTag ("holdCar");
		// Below the cap a police car is spawned; at or above it, one distant car is removed
		// instead.
		if (holdCar.transform.childCount < maxCarNum) {            
			GameObject car = GameObject.FindWithTag ("car");
			if (car != null) {
				CarMove carMove = car.GetComponent<CarMove> ();
				// No spawn on ticks where hasPauseCar returns true.
				if (!carMove.hasPauseCar ()) {
					Vector3 dir = car.transform.position;
					// Spawn point is 40 units ahead of the player along getAngle, which is in
					// degrees; angle 90 puts the police car at (x, y + 40).
					float carDistance = 40.0f;
					dir.x += carDistance * Mathf.Cos (carMove.getAngle () * Mathf.Deg2Rad);
					dir.y += carDistance * Mathf.Sin (carMove.getAngle () * Mathf.Deg2Rad);                        

					// Police prefab tier by score: under 2000 the first, under 4000 the second,
					// under 6000 the third, otherwise the fourth.
					GameObject prefab = policeCarPrefab;
					if (GameData.Instance.curScore < 2 * 1000) {
						prefab = policeCarPrefab;
					} else if (GameData.Instance.curScore < 4 * 1000) {
						prefab = policeCarPrefab2;
					} else if (GameData.Instance.curScore < 6 * 1000) {                            
						prefab = policeCarPrefab3;
					} else {
						prefab = policeCarPrefab4;
					}
					GameObject policeCar = Instantiate (prefab, dir, Quaternion.identity, holdCar.transform);
					PoliceCar policeCarComponent = policeCar.GetComponent<PoliceCar> ();
					// Name suffix comes from the running policeNum, so names stay unique until
					// stopGame resets it.
					policeNum++;
					policeCarComponent.setName ("police" + policeNum);
					policeCarComponent.setRotation (carMove.getOppositeRotation ());

					if (carMove.getRevengeMode ()) {
						Transform revengeTransform = policeCar.transform.Find ("revenge");
						revengeTransform.gameObject.SetActive (true);
					}
				}
			}
		} else {
			GameObject car = GameObject.FindWithTag ("car");
			if (car != null) {
				int holdCarNum = holdCar.transform.childCount;
				// Picks the police car farthest from the player, counting only those more than 20
				// units away; distances 15, 25 and 30 select the one at 30. If none is beyond 20
				// units, nothing is removed this tick.
				int holdCarIndex = -1;
				float holdCarMinDistance = 0;
				for (int i = 0; i < holdCarNum; i++) {
					Vector3 carPos = holdCar.transform.GetChild (i).position;
					float carDistance = Vector3.Distance (car.transform.position, carPos);
					if (carDistance > 20 && carDistance > holdCarMinDistance) {
						holdCarMinDistance = carDistance;
						holdCarIndex = i;
					}
				}
				if (holdCarIndex > -1) {
					GameObject policeCarGameObject = holdCar.transform.GetChild (holdCarIndex).gameObject;
					PoliceCar policeCarComponent = policeCarGameObject.GetComponent<PoliceCar> ();
					policeCarComponent.deleteEdgePoint ();
					Destroy (policeCarGameObject);
				}
			}
		}
	}

	private void addItem ()
	{
		GameObject car = GameObject.FindWithTag ("car");
		if (car != null) {
			// Int Range(0, 3) yields 0–2, so bomb, shield and magnet are equally likely; the bomb
			// assignment above is only a default.
			GameObject itemPrefab = itemBombPrefab;
			GameObject holdItem = GameObject.FindWithTag ("holdItem");
			int rd = UnityEngine.Random.Range (0, 3);
			switch (rd) {
			case 0:
				itemPrefab = itemBombPrefab;
				break;
			case 1:
				itemPrefab = itemShieldPrefab;
				break;
			case 2:
				itemPrefab = itemMagnetPrefab;
				break;
			}

			CarMove carMove = car.GetComponent<CarMove> ();
			if (!carMove.hasPauseCar ()) {
				Vector3 dir = car.transform.position;
				// Places the item in one of four diagonal quadrants around the player; each axis
				// moves by an int from 5 to 9 units, so case 1 with draws 7 and 5 gives (x - 7, y
				// + 5).
				int rdm = UnityEngine.Random.Range (0, 4);
				switch (rdm) {
				case 0:
					dir.x += UnityEngine.Random.Range (5, 10);
					dir.y += UnityEngine.Random.Range (5, 10);
					break;
				case 1:
					dir.x -= UnityEngine.Random.Range (5, 10);
					dir.y += UnityEngine.Random.Range (5, 10);
					break;
				case 2:
					dir.x += UnityEngine.Random.Range (5, 10);
					dir.y -= UnityEngine.Random.Range (5, 10);
					break;
				case 3:
					dir.x -= UnityEngine.Random.Range (5, 10);
					dir.y -= UnityEngine.Random.Range (5, 10);
					break;
				}

				GameObject item = Instantiate (itemPrefab, dir, Quaternion.identity, holdItem.transform);

				// A name is set for whichever of the three item components the prefab carries;
				// itemNum is shared by all kinds, so a bomb and a magnet never get the same
				// number.
				ItemBomb itemBomb = item.GetComponent<ItemBomb> ();
				itemNum++;
				if (itemBomb != null) {
					itemBomb.setName ("bomb" + itemNum);
				}
				ItemMagnet itemMagnet = item.GetComponent<ItemMagnet> ();
				if (itemMagnet != null) {
					itemMagnet.setName ("magnet" + itemNum);
				}
				ItemShield itemShield = item.GetComponent<ItemShield> ();
				if (itemShield != null) {
					itemShield.setName ("shield" + itemNum);
				}
			}
		}
	}

	private void generateItem ()
	{
		// Adds an item when the count passes 10, so a drop happens on every 11th tick, roughly
		// every 11 seconds of play.
		itemTime++;
		if (itemTime > 10) {
			itemTime = 0;
			addItem ();
		}
	}

	private void updateGridBg ()
	{
		GameObject car = GameObject.FindWithTag ("car");
		if (car != null) {
		}
	}
}
