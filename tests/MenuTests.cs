/*
 * Presses the menu screens' buttons in a running game. Each test builds a TestGame with a seed and
 * a setup that presets saved GameData. It then issues Run commands that either call a method on an
 * object by path or advance a number of frames. Results come from GameData.Instance, from which
 * objects are shown or destroyed and what their texts say, and from the output Run returns, where
 * sound, ad and vibrate lines appear. ReachSuccess and ReachFail play a run to an end screen, and
 * UpgradeAndBack checks the upgrade screen opened over either one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The screens' buttons, pressed from the example with call.
public class MenuTests
{
    /// <summary>
    /// Plays the seed-1 revenge task to its end. Three near misses 130 frames apart complete it,
    /// and the last 61 frames let the success screen appear; RunTests' done-task test uses the same
    /// timings.
    /// </summary>
    private static void ReachSuccess(TestGame game)
    {
        game.Run("call homeLayer startGame", "frames 70");
        RunTests.NearMiss(game);
        game.Run("frames 130");
        RunTests.NearMiss(game);
        game.Run("frames 130");
        RunTests.NearMiss(game);
        game.Run("frames 61");
    }

    /// <summary>
    /// With no input the run has lost its lives by frame 260, when the relive offer shows, and 360
    /// more frames let its countdown run out into the fail screen.
    /// </summary>
    private static void ReachFail(TestGame game) => game.Run("call homeLayer startGame", "frames 260", "frames 360");

    // Opens the upgrade screen from the success or fail screen, whose part at probe hides, then goes back.
    private static void UpgradeAndBack(TestGame game, string screen, string probe)
    {
        game.Run("call " + screen + " gotoUpgrade", "frames 1");
        Assert.True(game.Shows("upgradeLayer/upgradeContent(Clone)"));
        // A localScale.x of 0 is how the probe reads as hidden; after back, 31 frames let the
        // upgrade screen close and the probe return to scale 1.
        Assert.Equal(0f, game.Find(screen + "/" + probe).transform.localScale.x);
        game.Run("call upgradeLayer/upgradeContent(Clone) back", "frames 31");
        Assert.False(game.Shows("upgradeLayer"));
        Assert.Equal(1f, game.Find(screen + "/" + probe).transform.localScale.x);
    }

    [Fact]
    public void HomeShowsTheCoinsAndOpensAndClosesTheHelp()
    {
        // The setup delegate presets saved data before the home screen reads it, so the coin label
        // must show 42.
        using var game = new TestGame(setup: d => d.Coin = 42);
        Assert.Equal("42", game.Text("homeLayer/coin/num"));
        // Run returns the output of its commands, which is scanned here for the click sound.
        Assert.Contains("sound: Click", game.Run("call homeLayer startHelp"));
        Assert.True(game.Shows("homeLayer/helpLayer"));
        game.Run("call homeLayer closeHelp");
        Assert.False(game.Shows("homeLayer/helpLayer"));
    }

    [Fact]
    public void PauseStopsTheRunResumeGoesOnHomeAndRestartBeginAfresh()
    {
        // Seed 2 gives the survive task, and the preset 9 coins let the home label be checked
        // after leaving the run.
        using var game = new TestGame(2, d => d.Coin = 9);
        game.Run("call homeLayer startGame", "frames 60", "call gameUiLayer pauseGame");
        Vector3 position = game.Car.transform.position;
        int score = GameData.Instance.curScore;
        Assert.True(game.Shows("gameUiLayer/pauseLayer"));
        // Sixty paused frames must change neither the car's position nor the score.
        game.Run("frames 60");
        Assert.Equal((position, score), (game.Car.transform.position, GameData.Instance.curScore));

        game.Run("call gameUiLayer resumeGame", "frames 60");
        Assert.False(game.Shows("gameUiLayer/pauseLayer"));
        // After resuming, the score and the car's y both rise, so the run is moving again.
        Assert.True(GameData.Instance.curScore > score && game.Car.transform.position.y > position.y);

        // Going home from pause removes the car, and the home coin label still shows the preset 9.
        game.Run("call gameUiLayer pauseGame", "call gameUiLayer gotoHome", "frames 1");
        Assert.True(game.Shows("homeLayer") && !game.Shows("gameUiLayer"));
        Assert.Null(game.Car);
        Assert.Equal("9", game.Text("homeLayer/coin/num"));
        game.Run("call homeLayer startGame", "frames 60");
        // A fresh run scores 10 after 60 frames, as in RunTests' score test, so the score starts
        // over rather than carrying on; the task progress field must also be back between 0 and
        // about 1.
        Assert.Equal(10, GameData.Instance.curScore);
        Assert.InRange(game.Field<float>(game.Ui, "currentTaskNum"), 0f, 1.01f);

        // Restart from pause resets the score the same way and places the car between heights 5
        // and 7. The task dialog must show the same text as the task title.
        game.Run("call gameUiLayer pauseGame", "call gameUiLayer restartGame", "frames 60");
        Assert.False(game.Shows("gameUiLayer/pauseLayer"));
        Assert.Equal(10, GameData.Instance.curScore);
        Assert.InRange(game.Car.transform.position.y, 5f, 7f);
        Assert.Equal(game.Text("gameUiLayer/taskTitle"), game.Text("edgeLayer/taskDialog(Clone)/task"));
    }

    [Fact]
    public void EveryThirdReturnHomeShowsAnInterstitial()
    {
        using var game = new TestGame(2);
        // No frames pass between these calls. Two start-and-home round trips print no ad line, and
        // the third one prints the interstitial line.
        string output = game.Run("call homeLayer startGame", "call gameUiLayer gotoHome", "call homeLayer startGame", "call gameUiLayer gotoHome");
        Assert.DoesNotContain("ad:", output);
        Assert.Contains("ad: interstitial 6 shown", game.Run("call homeLayer startGame", "call gameUiLayer gotoHome"));
    }

    [Fact]
    public void TheSuccessScreenPaysTheRewardOnceRestartsAndOpensShopAndUpgrades()
    {
        // Seed 1 is needed because ReachSuccess plays the revenge task, and 1000 coins give a
        // known base for the reward.
        using var game = new TestGame(1, d => d.Coin = 1000);
        ReachSuccess(game);
        // Fixing the run's coins at 30 fixes the reward: 1000 + 30 = 1030, checked in saved data,
        // in the dialog and on the coin label.
        GameData.Instance.curCoin = 30;
        string output = game.Run("call successLayer getRewardVideo", "frames 1");
        Assert.Contains("ad: interstitial 7 shown", output);
        Assert.Equal(1030, GameData.Instance.Coin);
        Assert.Equal("获得30金币", game.Text("edgeLayer/taskDialog(Clone)/task"));
        Assert.Equal("1030", game.Text("gameUiLayer/coin/num"));
        // A second reward call must not pay again, so the total stays 1030.
        game.Run("call successLayer getRewardVideo");
        Assert.Equal(1030, GameData.Instance.Coin);

        UpgradeAndBack(game, "successLayer", "successContentBg(Clone)");

        game.Run("call successLayer gotoShop", "frames 1");
        Assert.True(game.Shows("shopLayer(Clone)/Scroll View/9"));
        // Closed over the success screen, the shop's back prints no home-check line, unlike the
        // back pressed from home in the shop test; after 31 frames the shop is destroyed.
        Assert.DoesNotContain("judge home", game.Run("call shopLayer(Clone) back", "frames 31"));
        Assert.Null(game.Find("shopLayer(Clone)"));

        // Restart keeps the level raised by the finished task, so the first level digit now shows
        // 2.
        game.Run("call successLayer restartGame", "frames 60");
        Assert.False(game.Shows("successLayer"));
        Assert.Equal(10, GameData.Instance.curScore);
        Assert.Equal("num/Serialnumber_2", game.Find("gameUiLayer/currentLevel/l1").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheFailScreenShowsTheRunAndGoesHomeRestartsOrOpensShopAndUpgrades()
    {
        // The fail screen must show the preset level and best score beside the run's own score.
        using var game = new TestGame(2, d => { d.HistoryScore = 999; d.Level = 3; });
        ReachFail(game);
        Assert.Equal(("3", "" + GameData.Instance.curScore, "999"), (game.Text("failLayer/failContentBg(Clone)/level/num"),
            game.Text("failLayer/failContentBg(Clone)/score/num"), game.Text("failLayer/failContentBg(Clone)/scoreHistory/num")));

        UpgradeAndBack(game, "failLayer", "restart(Clone)");

        game.Run("call failLayer gotoShop", "frames 1");
        // Ten items are listed in the shop's scroll view.
        Assert.Equal(10, game.Children("shopLayer(Clone)/Scroll View"));
        game.Run("call shopLayer(Clone) back", "frames 31");

        game.Run("call failLayer restartGame", "frames 60");
        Assert.False(game.Shows("failLayer"));
        Assert.Equal(10, GameData.Instance.curScore);
        // After a restart from the fail screen, the UI's lifeCount field reads 1 with the default
        // life level.
        Assert.Equal(1, game.Field<int>(game.Ui, "lifeCount"));

        // A second run is left through pause and home, then failed again, to test the fail
        // screen's own home button.
        game.Run("call gameUiLayer pauseGame", "call gameUiLayer gotoHome");
        ReachFail(game);
        game.Run("call failLayer gotoHome", "frames 60");
        Assert.True(game.Shows("homeLayer") && !game.Shows("failLayer") && !game.Shows("gameUiLayer"));
    }

    [Fact]
    public void TheShopUnlocksWithEnoughCoinsSelectsASkinAndSlidesOut()
    {
        // 800 coins are too few for item 2 but enough for item 1, whose unlock costs 700 as the
        // drop to 100 shows.
        using var game = new TestGame(2, d => d.Coin = 800);
        game.Run("call homeLayer skinClick", "frames 1");
        // Reads the text of one named part under the shop item at index i.
        string Item(int i, string part) => game.Text("shopLayer(Clone)/Scroll View/" + i + "/" + part);
        Assert.Equal(("默认", "复仇时间+5%"), (Item(0, "name"), Item(0, "buff")));
        Assert.Equal(("蜂蜜", "全属性+10%", "5000"), (Item(9, "name"), Item(9, "buff"), Item(9, "unlockBtn/num")));
        // The selected skin 0 shows its light and hides its select button.
        Assert.True(game.Shows("shopLayer(Clone)/Scroll View/0/light") && !game.Shows("shopLayer(Clone)/Scroll View/0/selectBtn"));
        Assert.Equal("800", game.Text("shopLayer(Clone)/bg/coin/num"));

        // A refused unlock prints the not-enough line and leaves the coins at 800.
        Assert.Contains("coin not enough", game.Run("call shopLayer(Clone)/Scroll View/2 unlockCar"));
        Assert.Equal(800, GameData.Instance.Coin);
        Assert.Contains("ad: interstitial 4 shown", game.Run("call shopLayer(Clone)/Scroll View/1 unlockCar"));
        Assert.Equal((100, 1), (GameData.Instance.Coin, GameData.Instance.getSkinStatus(1)));
        Assert.Equal("100", game.Text("shopLayer(Clone)/bg/coin/num"));
        Assert.True(game.Shows("shopLayer(Clone)/Scroll View/1/selectBtn") && !game.Shows("shopLayer(Clone)/Scroll View/1/lock"));

        // Selecting item 1 moves the light there from item 0 and gives item 0 its select button
        // back.
        game.Run("call shopLayer(Clone)/Scroll View/1 selectCar");
        Assert.Equal(1, GameData.Instance.Skin);
        Assert.True(game.Shows("shopLayer(Clone)/Scroll View/1/light") && !game.Shows("shopLayer(Clone)/Scroll View/0/light"));
        Assert.True(game.Shows("shopLayer(Clone)/Scroll View/0/selectBtn"));

        // Pressed from home, back prints the home-check line. After 15 frames the panel has slid
        // past x 300, and after 16 more the shop is destroyed.
        Assert.Contains("judge home", game.Run("call shopLayer(Clone) back", "frames 15"));
        Assert.True(game.Find("shopLayer(Clone)/bg").transform.position.x > 300);
        game.Run("frames 16");
        Assert.Null(game.Find("shopLayer(Clone)"));
        Assert.Equal("100", game.Text("homeLayer/coin/num"));
        game.Run("call homeLayer startGame", "frames 1");
        // The newly selected skin appears on the next run's car sprite.
        Assert.Equal("car/car_02_01", game.Find("gameLayer/car(Clone)/car").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void UpgradesSpendCoinsRaiseLevelsUpToTheirCapsAndChangeTheNextRun()
    {
        // The presets put boost and revenge near the top of their ranges. Boost shows no price and
        // revenge asks 1100; the mask shows on revenge, whose 1100 exceeds the 1050 coins, and not
        // on car, whose 200 does not.
        using var game = new TestGame(2, d => { d.Coin = 1050; d.RevengeLevel = 9; d.BoostLevel = 8; });
        game.Run("call homeLayer upgradeClick", "frames 1");
        string content = "upgradeLayer/upgradeContent(Clone)/";
        // The home start button stays hidden while the upgrade screen is open and comes back after
        // it closes.
        Assert.False(game.Shows("homeLayer/start"));
        Assert.Equal(("1050", "200", "1100"), (game.Text(content + "bg/coin/num"), game.Text(content + "car/scoreUp/num"), game.Text(content + "revenge/scoreUp/num")));
        Assert.False(game.Shows(content + "boost/scoreUp"));
        Assert.True(game.Shows(content + "revenge/mask") && !game.Shows(content + "car/mask"));

        // The car upgrade costs 200: 1050 drops to 850, car level becomes 1, and the next price
        // shown is 300.
        game.Run("call upgradeLayer/upgradeContent(Clone) upCar");
        Assert.Equal((850, 1), (GameData.Instance.Coin, GameData.Instance.CarLevel));
        Assert.Equal(("850", "300", "level/1"), (game.Text(content + "bg/coin/num"), game.Text(content + "car/scoreUp/num"),
            game.Find(content + "car/levelbg/level2").GetComponent<Image>().sprite.name));
        // The upgrade effect is spawned under the upgrade layer and is gone after 61 frames.
        Assert.NotNull(game.Find("upgradeLayer/Upgrade_Effect_01(Clone)"));
        game.Run("frames 61");
        Assert.Null(game.Find("upgradeLayer/Upgrade_Effect_01(Clone)"));

        // At boost level 8, upBoost leaves both the coins and the level unchanged.
        game.Run("call upgradeLayer/upgradeContent(Clone) upBoost");
        Assert.Equal((850, 8), (GameData.Instance.Coin, GameData.Instance.BoostLevel));
        // With 850 coins the 1100 revenge upgrade is refused, leaving coins and level as they
        // were, while the output carries an interstitial line.
        Assert.Contains("ad: interstitial 5 shown", game.Run("call upgradeLayer/upgradeContent(Clone) upRevenge"));
        Assert.Equal((850, 9), (GameData.Instance.Coin, GameData.Instance.RevengeLevel));
        // Exactly 1100 coins buy revenge level 10, leaving 0; the third level mark then shows and
        // the price is hidden.
        GameData.Instance.Coin = 1100;
        game.Run("call upgradeLayer/upgradeContent(Clone) upRevenge");
        Assert.Equal((0, 10), (GameData.Instance.Coin, GameData.Instance.RevengeLevel));
        Assert.True(game.Shows(content + "revenge/levelbg/level3") && !game.Shows(content + "revenge/scoreUp"));

        game.Run("call upgradeLayer/upgradeContent(Clone) back", "frames 31");
        Assert.False(game.Shows("upgradeLayer"));
        Assert.True(game.Shows("homeLayer/start"));
        Assert.Equal("0", game.Text("homeLayer/coin/num"));
        game.Run("call homeLayer startGame", "frames 2");
        CarMove car = game.Car.GetComponent<CarMove>();
        // The next run's values follow the levels. Car level 1 gives a start speed of 6.6, boost 8
        // gives 2.0 + 0.2 × 8 = 3.6 of speed-up time, and revenge 10 gives 5.00 + 10 × 0.3 = 8 for
        // bigTimes.
        Assert.Equal((6.6f, 2.0f + 0.2f * 8), (game.Field<float>(car, "m_carSpeedInit"), game.Field<float>(car, "m_speedUpTime")));
        Assert.Equal(5.00f + 10 * 0.3f, game.Field<float>(game.Ui, "bigTimes"));
        game.Run("frames 70");
        // After 70 frames the first police car exists, and its start speed must be 6.5 + 0.6 =
        // 7.1.
        Assert.Equal(6.5f + 0.6f, game.Field<float>(game.Find("holdCar/0").GetComponent<PoliceCar>(), "m_carSpeedInit"));
    }

    [Fact]
    public void SettingsSwitchMusicSoundAndVibrationAndSlideOut()
    {
        // The preset 77 coins serve only to check the settings screen's coin label.
        using var game = new TestGame(2, d => d.Coin = 77);
        game.Run("call homeLayer settingClick", "frames 1");
        Assert.Equal("77", game.Text("settingLayer(Clone)/bg/coin/num"));
        Assert.True(new[] { "bgmc", "audioc", "vibratec" }.All(c => game.Shows("settingLayer(Clone)/content/" + c)));

        // The first switch turns music off and stops music1, and the second turns it back on as a
        // loop.
        Assert.Contains("sound: stop music1", game.Run("call settingLayer(Clone) switchMusic"));
        Assert.Equal(0, GameData.Instance.Music);
        Assert.Contains("sound: music1 (loop)", game.Run("call settingLayer(Clone) switchMusic"));

        game.Run("call settingLayer(Clone) switchAudio");
        Assert.Equal(0, GameData.Instance.Voice);
        Assert.False(game.Shows("settingLayer(Clone)/content/audioc"));
        // With sound off, toggling vibration prints no sound line; vibration drops to 0 and its
        // marker hides.
        Assert.DoesNotContain("sound:", game.Run("call settingLayer(Clone) switchVibrate"));
        Assert.Equal(0, GameData.Instance.Vibrate);
        Assert.False(game.Shows("settingLayer(Clone)/content/vibratec"));

        game.Run("call settingLayer(Clone) closeSetting", "frames 31");
        Assert.Null(game.Find("settingLayer(Clone)"));
        // Reloading from the prefs file shows the toggles were saved: music is back at 1 after two
        // switches, while voice and vibrate stay 0.
        TestGame.ReloadGameData();
        Assert.Equal((1, 0, 0), (GameData.Instance.Music, GameData.Instance.Voice, GameData.Instance.Vibrate));

        // The reopened screen reads voice off from saved data; turning voice back on makes the
        // vibrate toggle play the click sound.
        game.Run("call homeLayer settingClick", "frames 1");
        Assert.False(game.Shows("settingLayer(Clone)/content/audioc"));
        game.Run("call settingLayer(Clone) switchAudio");
        Assert.Contains("sound: Click", game.Run("call settingLayer(Clone) switchVibrate"));
    }

    [Fact]
    public void VibrationOffKeepsAPoliceCrashSilent()
    {
        // Seed 5 with life level 1 repeats the crash setup of RunTests, but with vibration off.
        using var game = new TestGame(5, d => { d.LifeLevel = 1; d.Vibrate = 0; });
        game.Run("call homeLayer startGame", "frames 70");
        // Police 0 is moved aside for 300 frames, then police 1 is dropped half a unit from it so
        // the two collide on the next frame.
        game.Find("holdCar/0").transform.position = game.Car.transform.position + new Vector3(30, -10);
        game.Run("frames 300");
        game.Find("holdCar/1").transform.position = game.Find("holdCar/0").transform.position + new Vector3(0.5f, 0);
        string output = game.Run("frames 1");
        // The crash still happens, as the single emoji shows, but the output has no vibrate line.
        Assert.Equal(1, game.Children("holdEmoji"));
        Assert.DoesNotContain("vibrate", output);
    }

    [Fact]
    public void TheGameOverScreenSpendsTheTotalScoreOnUpgrades()
    {
        // On this screen, upgrades are paid from TotalScore, while HistoryScore and Coin only feed
        // labels.
        using var game = new TestGame(2, d => { d.HistoryScore = 1500; d.Coin = 60; d.TotalScore = 21500; d.LifeLevel = 1; });
        // The open command brings up the game-over layer right after start, so the labels show a
        // score of 0 next to the preset values.
        game.Run("call homeLayer startGame", "open gameOverLayer", "frames 1");
        Assert.Equal(("1500", "60", "分数 0", "最高分 1500", "21500分"), (game.Text("gameOverLayer/historyScore/num"), game.Text("gameOverLayer/coin/num"),
            game.Text("gameOverLayer/left/num"), game.Text("gameOverLayer/right/num"), game.Text("gameOverLayer/pts/num")));
        Assert.Equal(("等级0", "1千", "200千"), (game.Text("gameOverLayer/bottom/car/level"), game.Text("gameOverLayer/bottom/car/scoreUp/num"),
            game.Text("gameOverLayer/bottom/life/scoreUp/num")));

        // Only 2000 leaves TotalScore (21500 → 19500) even though car and boost each rise once.
        // upLife leaves the preset life level 1 as it is, and the second upCar, now priced at 20千
        // with 19500 left, changes nothing.
        game.Run("call gameOverLayer upCar", "call gameOverLayer upLife", "call gameOverLayer upBoost", "call gameOverLayer upCar");
        Assert.Equal((1, 1, 1, 0, 19500), (GameData.Instance.CarLevel, GameData.Instance.BoostLevel, GameData.Instance.LifeLevel,
            GameData.Instance.RevengeLevel, GameData.Instance.TotalScore));
        Assert.Equal(("等级1", "20千", "19500分"), (game.Text("gameOverLayer/bottom/boost/level"), game.Text("gameOverLayer/bottom/car/scoreUp/num"),
            game.Text("gameOverLayer/pts/num")));

        // gotoHome destroys the layer and shows home. restartGame on a reopened layer prints
        // startGame, destroys the layer and leaves a car in play.
        game.Run("call gameOverLayer gotoHome", "frames 1");
        Assert.Null(game.Find("gameOverLayer"));
        Assert.True(game.Shows("homeLayer"));
        game.Run("open gameOverLayer", "frames 1");
        Assert.Contains("startGame", game.Run("call gameOverLayer restartGame", "frames 1"));
        Assert.Null(game.Find("gameOverLayer"));
        Assert.NotNull(game.Car);
    }

    [Fact]
    public void TheSkinScreenShowsTheCoinsRefusesBelow200AndGoesBack()
    {
        // 150 coins fall below what the unlock asks for, so the unlock must be refused.
        using var game = new TestGame(2, d => d.Coin = 150);
        game.Run("open skinLayer", "frames 1");
        Assert.Equal("150", game.Text("skinLayer/coin/num"));
        // The skin screen lists 20 items; item 0 is unlocked and item 1 is locked.
        Assert.Equal(20, game.Children("skinLayer/Scroll View"));
        Assert.False(game.Shows("skinLayer/Scroll View/0/lock"));
        Assert.True(game.Shows("skinLayer/Scroll View/1/lock"));
        // The refusal prints the not-enough message, and the coins stay at 150.
        Assert.Contains("金币不足", game.Run("call skinLayer unlockClick"));
        Assert.Equal(150, GameData.Instance.Coin);
        game.Run("call skinLayer back", "frames 1");
        Assert.Null(game.Find("skinLayer"));
    }
}
