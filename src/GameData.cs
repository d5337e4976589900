/*
 * Keeps the player's persistent progress and settings in one shared instance and mirrors each
 * change to PlayerPrefs. The private constructor loads every saved value once with defaults, and
 * each property setter writes the new value back immediately. Keys and values pass through
 * EncryptUtil before storage. Per-run figures such as curScore live only in memory, and two
 * counters throttle interstitial ads shown through an Android Java call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameData
{
	/// <summary>
	/// Logical storage keys; getInt and setInt encrypt them before they reach PlayerPrefs.
	/// key_unlockskin is a prefix joined with a skin index.
	/// </summary>
	public static string key_level = "level";
	public static string key_coin = "score";
	public static string key_skin = "skin";
	public static string key_voice = "voice";
	public static string key_music = "music";
	public static string key_vibrate = "vibrate";
	public static string key_unlockskin = "unlockskin";
	public static string key_history_score = "historyScore";
	public static string key_total_score = "total_score";
	public static string key_car_level = "car_level";
	public static string key_boost_level = "boost_level";
	public static string key_revenge_level = "revenge_level";
	public static string key_life_level = "life_level";
	public static string key_tutorial_times = "tutorial_times";

	/// <summary>
	/// Created once by the static initializer; Instance returns this object, whose constructor
	/// loads the saved data.
	/// </summary>
	private static readonly GameData _instance = new GameData ();

	public static GameData Instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Session-only values that are never persisted.
	/// </summary>
	public int selectSkin = -1;
	public int upgradeCount = 0;
	public int enterHomeCount = 0;
	public int curCoin = 0;
	public int curScore = 0;
	public int curDestroyCar = 0;

	int mLevel;
	int mCoin;
	int mSkin = 1;
	int mHistoryScore;
	int mTotalScore;
	int mCarLevel;
	int mBoostLevel;
	int mRevengeLevel;
	int mLifeLevel;
	int mTutorialTimes;

	/// <summary>
	/// These initializers run first, but the constructor overwrites each field with the stored
	/// value or its default, so mSkin starts at 0, not 1, on a fresh install.
	/// </summary>
	int mVoice = 1;
	int mMusic = 1;
	int mVibrate = 1;

	private GameData ()
	{
		// Defaults when a key is missing: level 1, voice, music and vibration 1, everything else
		// 0.
		mLevel = getInt (key_level, 1);
		mCoin = getInt (key_coin, 0);
		mSkin = getInt (key_skin, 0);
		mVoice = getInt (key_voice, 1);
		mMusic = getInt (key_music, 1);
		mVibrate = getInt (key_vibrate, 1);

		mHistoryScore = getInt (key_history_score, 0);
		mTotalScore = getInt (key_total_score, 0);
		mCarLevel = getInt (key_car_level, 0);
		mBoostLevel = getInt (key_boost_level, 0);
		mRevengeLevel = getInt (key_revenge_level, 0);
		mLifeLevel = getInt (key_life_level, 0);
		mTutorialTimes = getInt (key_tutorial_times, 0);
	}

	public int Level {
		get {
			return mLevel;
		}
		set {
			mLevel = value;
			setInt (key_level, mLevel);
		}
	}

	public int Coin {
		get {
			return mCoin;
		}
		set {
			mCoin = value;
			setInt (key_coin, mCoin);
		}
	}

	public int Skin {
		get {
			return mSkin;
		}
		set {
			mSkin = value;
			setInt (key_skin, mSkin);
		}
	}

	public int Voice{ 
		get {
			return mVoice;
		}
		set {
			mVoice = value;
			setInt (key_voice, mVoice);
		}
	}

	public int Vibrate{ 
		get {
			return mVibrate;
		}
		set {
			mVibrate = value;
			setInt (key_vibrate, mVibrate);
		}
	}

	public int Music { 
		get {
			return mMusic;
		}
		set {
			mMusic = value;
			setInt (key_music, mMusic);
		}
	}

	public int HistoryScore { 
		get {
			return mHistoryScore;
		}
		set {
			mHistoryScore = value;
			setInt (key_history_score, mHistoryScore);
		}
	}

	public int TotalScore { 
		get {
			return mTotalScore;
		}
		set {
			mTotalScore = value;
			setInt (key_total_score, mTotalScore);
		}
	}

	public int CarLevel { 
		get {
			return mCarLevel;
		}
		set {
			mCarLevel = value;
			setInt (key_car_level, mCarLevel);
		}
	}

	public int BoostLevel { 
		get {
			return mBoostLevel;
		}
		set {
			mBoostLevel = value;
			setInt (key_boost_level, mBoostLevel);
		}
	}

	public int RevengeLevel { 
		get {
			return mRevengeLevel;
		}
		set {
			mRevengeLevel = value;
			setInt (key_revenge_level, mRevengeLevel);
		}
	}

	public int LifeLevel { 
		get {
			return mLifeLevel;
		}
		set {
			mLifeLevel = value;
			setInt (key_life_level, mLifeLevel);
		}
	}

	public int TutorialTimes { 
		get {
			return mTutorialTimes;
		}
		set {
			mTutorialTimes = value;
			setInt (key_tutorial_times, mTutorialTimes);
		}
	}

	public int getSkinStatus (int index)
	{
		int status = 0;
		// Skin 0 and any negative index count as unlocked; other skins read 1 once setSkinStatus
		// has stored it, else 0.
		if (index <= 0) {
			status = 1;
		} else {
			status = getInt (key_unlockskin + index, 0);
		}
		return status;
	}

	public void setSkinStatus (int index)
	{
		setInt (key_unlockskin + index, 1);
	}

	/// <summary>
	/// Not persisted, unlike the other properties.
	/// </summary>
	private bool mGameStart;

	public bool GameStart {
		get {
			return mGameStart;
		}
		set {
			mGameStart = value;
		}
	}

	public int getInt (string key, int defaultValue)
	{
		int result = defaultValue;
		// GetString returns an empty string for a missing key, which keeps defaultValue; a stored
		// value that does not decrypt to an integer makes int.Parse throw.
		string value = PlayerPrefs.GetString (EncryptUtil.Encrypt (key));
		if (!string.IsNullOrEmpty (value)) {
			result = int.Parse (EncryptUtil.Decrypt (value));
		}
		return result;
	}

	public void setInt (string key, int i)
	{
		// Stores the integer as decimal text, encrypted, under the encrypted key, so getInt can
		// reverse both steps.
		PlayerPrefs.SetString (EncryptUtil.Encrypt (key), EncryptUtil.Encrypt (string.Empty + i));
	}

	public void showInterstitial (string index)
	{
		// Calls a static Java method through the Android bridge with the placement string; the
		// using block disposes the class reference.
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.minigame.util.AdUtil")) {
			jc.CallStatic ("showGameInterstitialAd", index);
		}
	}

	public void judgeHomeAd ()
	{
		// Every third call shows an interstitial and resets the counter; the counter is in memory,
		// so it restarts at 0 on each launch.
		Instance.enterHomeCount ++;
		if (Instance.enterHomeCount >= 3) {
			Instance.enterHomeCount = 0;
			Instance.showInterstitial ("6");
		}	
	}

	public void judgeUpgradeAd ()
	{
		// Same every-third-call rule for upgrades, with its own counter and placement string.
		Instance.upgradeCount ++;
		if (Instance.upgradeCount >= 3) {
			Instance.upgradeCount = 0;
			Instance.showInterstitial ("5");
		}
	}
}
