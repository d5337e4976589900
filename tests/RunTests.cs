/*
 * Plays runs from the home screen and checks driving, scoring, police, items, lives and the end of
 * a run. Each test seeds a TestGame, presets saved data and starts with startGame. It then
 * advances frames, sends key, touch and release input, or moves objects by hand to force near
 * misses, crashes and pickups. Spawned objects are found by child index under holders such as
 * holdCar, holdItem and holdText, and private fields are read through Field. NearMiss is shared
 * with MenuTests, which uses it to finish the revenge task.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The jobs of a run, played from the example's start. Seeds: 2 gives the survive task, 5 destroy
// police, 1 revenge, 7 pick up items.
public class RunTests
{
    /// <summary>
    /// Shortcuts to the player's CarMove and to the PoliceCar at a given child index under holdCar.
    /// </summary>
    private static CarMove Car(TestGame game) => game.Car.GetComponent<CarMove>();
    private static PoliceCar Police(TestGame game, int index) => game.Find("holdCar/" + index).GetComponent<PoliceCar>();

    // Puts a police car just behind the car, inside its speed-up distance but not touching it.
    internal static void NearMiss(TestGame game)
    {
        CarMove car = Car(game);
        PoliceCar police = Police(game, 0);
        float a = car.getAngle() * Mathf.Deg2Rad;
        // The offset is 0.3 units against the car's heading. At 90 degrees, cos is 0 and sin is 1,
        // so the police car lands 0.3 below the car; copying the rotation points it the same way.
        police.transform.position = car.getRealPosition() - new Vector3(Mathf.Cos(a), Mathf.Sin(a)) * 0.3f;
        police.setRotation(car.getRotation());
        // One frame is run so callers can check the near miss's results as soon as this returns.
        game.Run("frames 1");
    }

    [Fact]
    public void StartingARunShowsTheSkinTheTaskTheLivesAndTheLevel()
    {
        // Skin 2 and car level 3 choose the car sprite, life level 1 gives two life marks, and
        // level 12 feeds the level digits.
        using var game = new TestGame(2, d => { d.Skin = 2; d.CarLevel = 3; d.LifeLevel = 1; d.Level = 12; d.Coin = 50; });
        Assert.Contains("startGame", game.Run("call homeLayer startGame", "frames 1"));
        Assert.Equal("car/car_03_02", game.Find("gameLayer/car(Clone)/car").GetComponent<SpriteRenderer>().sprite.name);
        // Exactly one of the two grid backgrounds is shown.
        Assert.NotEqual(game.Shows("gameLayer/bg/GridBg0"), game.Shows("gameLayer/bg/GridBg1"));
        Assert.False(game.Shows("homeLayer"));
        Assert.Equal(("50", "0 分", "存活30秒"), (game.Text("gameUiLayer/coin/num"), game.Text("gameUiLayer/currentScore/num"), game.Text("gameUiLayer/taskTitle")));
        Assert.Equal("存活30秒", game.Text("edgeLayer/taskDialog(Clone)/task"));
        Assert.Equal((true, true, false), (game.Shows("gameUiLayer/life/l1s"), game.Shows("gameUiLayer/life/l2s"), game.Shows("gameUiLayer/life/l3s")));
        string Digit(string path) => game.Shows(path) ? game.Find(path).GetComponent<Image>().sprite.name : "-";
        // Digits fill from the ones place: level 12 puts 2 in l1 and 1 in l2, and the next level,
        // 13, puts 3 in l3 and 1 in l4. Unused slots are hidden and read as a dash.
        Assert.Equal(new[] { "num/Serialnumber_2", "num/Serialnumber_1", "-", "-" }, new[] { 1, 2, 3, 4 }.Select(i => Digit("gameUiLayer/currentLevel/l" + i)));
        Assert.Equal(new[] { "-", "-", "num/Serialnumber_3", "num/Serialnumber_1" }, new[] { 1, 2, 3, 4 }.Select(i => Digit("gameUiLayer/nextLevel/l" + i)));
        Assert.True(game.Shows("gameUiLayer/left(Clone)") && game.Shows("gameUiLayer/right(Clone)"));
        // After this run TutorialTimes reads 1, and both tutorial hands stay until
        // invisibleTutorial hides them.
        Assert.Equal(1, GameData.Instance.TutorialTimes);
        game.Run("call gameUiLayer invisibleTutorial");
        Assert.False(game.Shows("gameUiLayer/left(Clone)") || game.Shows("gameUiLayer/right(Clone)"));
    }

    [Fact]
    public void TheTutorialHandsStopAfterFiveRuns()
    {
        // At 5 no hands are spawned and the count is not raised further.
        using var game = new TestGame(2, d => d.TutorialTimes = 5);
        game.Run("call homeLayer startGame", "frames 1");
        Assert.Null(game.Find("gameUiLayer/left(Clone)"));
        Assert.Equal(5, GameData.Instance.TutorialTimes);
    }

    [Fact]
    public void HoldingTheScreenDriftsTheCarAndLeavesSkidLinesThatFade()
    {
        using var game = new TestGame(2);
        game.Run("call homeLayer startGame", "frames 30");
        CarMove car = Car(game);
        // Turned maps a rotation change into −180 to 180: going from 0 to 350 gives (350 + 540) %
        // 360 − 180 = −10.
        float Turned(float before) => (car.getRotation() - before + 540) % 360 - 180;
        Assert.True(game.Car.transform.position.y > 2.5f);
        // After 30 frames the car has passed y 2.5 and still heads straight up at 90 degrees.
        Assert.Equal(90f, car.getAngle());

        // Holding D for 20 frames turns the car about 20 degrees clockwise, and A for 10 frames
        // turns it back about 10, leaving −10 net.
        game.Run("key D", "frames 20", "keyup D", "frames 20");
        Assert.Equal(-20f, Turned(0), 1);
        game.Run("key A", "frames 10", "keyup A", "frames 20");
        Assert.Equal(-10f, Turned(0), 1);

        float rotation = car.getRotation();
        // A touch on the right drifts the car 90 to 120 degrees clockwise in 60 frames. It also
        // drops the speed below the start speed, draws two skid lines of 60 points each and widens
        // the camera to size 11.
        Assert.Contains("sound: drift (loop)", game.Run("touch 600 300", "frames 60"));
        Assert.InRange(Turned(rotation), -120f, -90f);
        Assert.True(game.Field<float>(car, "m_carSpeed") < game.Field<float>(car, "m_carSpeedInit"));
        Assert.Equal(2, game.Children("holdLine"));
        Assert.Equal(60, game.Find("holdLine/0").GetComponent<LineRenderer>().numPositions);
        Assert.Equal(11f, Camera.main.orthographicSize);

        // Release stops the drift sound. After 120 frames the camera is back at size 10, the speed
        // is back at its start value and the camera is centered on the car within half a unit on
        // x.
        Assert.Contains("sound: stop drift", game.Run("release", "frames 120"));
        Assert.Equal(10f, Camera.main.orthographicSize);
        Assert.Equal(game.Field<float>(car, "m_carSpeedInit"), game.Field<float>(car, "m_carSpeed"));
        Assert.InRange(Camera.main.transform.position.x - game.Car.transform.position.x, -0.5f, 0.5f);

        rotation = car.getRotation();
        // A 30-frame touch on the left turns the car the other way by more than 20 degrees; two
        // lines remain, and the first holds at most 30 + 42 points.
        game.Run("touch 100 300", "frames 30", "release", "frames 60");
        Assert.True(Turned(rotation) > 20f);
        Assert.Equal(2, game.Children("holdLine"));
        Assert.True(game.Find("holdLine/0").GetComponent<LineRenderer>().numPositions <= 30 + 42);
    }

    [Fact]
    public void TheScoreRisesAndTheSurviveTaskCountsSeconds()
    {
        using var game = new TestGame(2);
        game.Run("call homeLayer startGame", "frames 60");
        // Sixty frames give 10 points and move the survive task's slider to 1/25, checked to three
        // decimals.
        Assert.Equal(10, GameData.Instance.curScore);
        Assert.Equal("10", game.Text("gameUiLayer/currentScore/num"));
        Assert.Equal(1f / 25f, game.Find("gameUiLayer/task").GetComponent<Slider>().value, 3);
    }

    [Fact]
    public void PoliceCarsComeFromAheadChaseTheCarAndShowAnEdgeArrow()
    {
        using var game = new TestGame(2);
        game.Run("call homeLayer startGame", "frames 70");
        // After 70 frames one police1 car exists more than 35 units from the car, with its edge
        // arrow shown.
        Assert.Equal(1, game.Children("holdCar"));
        PoliceCar police = Police(game, 0);
        Assert.Equal("police1(Clone)", police.gameObject.name);
        Assert.True(Vector3.Distance(police.transform.position, game.Car.transform.position) > 35f);
        Assert.True(game.Shows("edgeLayer/edge/police1"));
        float before = Vector3.Distance(police.transform.position, game.Car.transform.position);
        game.Run("frames 60");
        // It closes in by more than 10 units over 60 frames, and 90 frames later its arrow is
        // gone.
        Assert.True(Vector3.Distance(police.transform.position, game.Car.transform.position) < before - 10f);
        game.Run("frames 90");
        Assert.Null(game.Find("edgeLayer/edge/police1"));
    }

    [Fact]
    public void MorePoliceAndFasterTypesComeAsTheScoreGrowsAndTheFarthestGoesAtTheCap()
    {
        using var game = new TestGame(2);
        game.Run("call homeLayer startGame", "frames 1");
        GameControl control = game.Find("gameLayer").GetComponent<GameControl>();
        // With the score set to 1500, four calls 12 frames apart give four police1 cars.
        GameData.Instance.curScore = 1500;
        for (int i = 0; i < 4; i++) game.Run("frames 12", "call gameLayer generatePolice");
        Assert.Equal(4, game.Children("holdCar"));
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal("police1(Clone)", game.Find("holdCar/" + i).name));
        // Moving car 2 sixty units away and generating again leaves three cars, none of them more
        // than 50 units off.
        game.Find("holdCar/2").transform.position = game.Car.transform.position + new Vector3(0, 60);
        game.Run("call gameLayer generatePolice", "frames 1");
        Assert.Equal(3, game.Children("holdCar"));
        Assert.DoesNotContain(Enumerable.Range(0, 3), i => Vector3.Distance(game.Find("holdCar/" + i).transform.position, game.Car.transform.position) > 50);
        // At score 4500, two more calls make the newest car, at index 4, a police3.
        GameData.Instance.curScore = 4500;
        game.Run("call gameLayer generatePolice", "call gameLayer generatePolice");
        Assert.Equal("police3(Clone)", game.Find("holdCar/4").name);
    }

    [Fact]
    public void ThreeNearMissesBoostThenStartRevengeWhichEnds()
    {
        using var game = new TestGame(2);
        game.Run("call homeLayer startGame", "frames 70");
        // The first near miss raises the big-time count to 1, lights n1s and the speed effect,
        // attaches a trail to the car and floats a +80 text.
        NearMiss(game);
        Assert.Equal(1, game.Ui.getBigTimeCount());
        Assert.True(game.Shows("gameUiLayer/near/n1s") && game.Shows("gameUiLayer/Faster_Effect_01"));
        Assert.NotNull(game.Find("gameLayer/car(Clone)/carTrail(Clone)"));
        Assert.Equal("+80", game.Find("holdText/0").GetComponent<TextMesh>().text);
        int score = GameData.Instance.curScore;
        // After a short drift and 40 frames the speed reads 3 above the start speed, and 85 frames
        // later the trail is gone.
        game.Run("touch 600 300", "frames 5", "release", "frames 40");
        Assert.Equal(game.Field<float>(Car(game), "m_carSpeedInit") + 3f, game.Field<float>(Car(game), "m_carSpeed"));
        game.Run("frames 85");
        Assert.Null(game.Find("gameLayer/car(Clone)/carTrail(Clone)"));
        NearMiss(game);
        Assert.True(game.Shows("gameUiLayer/near/n2s"));
        // The 130 frames between near misses match ReachSuccess; the third near miss lights n3s
        // and starts revenge with its slider and effect.
        game.Run("frames 130");
        NearMiss(game);
        Assert.True(game.Shows("gameUiLayer/near/n3s") && game.Shows("gameUiLayer/Slider") && game.Shows("gameUiLayer/Revenge_Effect_01"));
        // The score has grown by at least 80 for the first near miss and 200 for the revenge
        // start, whose +200 text is among the floating texts.
        Assert.True(GameData.Instance.curScore >= score + 80 + 200);
        Assert.Contains(Enumerable.Range(0, game.Children("holdText")), i => game.Find("holdText/" + i).GetComponent<TextMesh>().text == "+200");
        Assert.True(Car(game).getRevengeMode());
        // During revenge the police car shows its revenge child.
        Assert.True(game.Shows("holdCar/0/revenge"));
        game.Run("frames 120");
        // The car is at scale 0.5 after 120 frames of revenge. Revenge is over 200 frames later,
        // with its slider and n3s hidden and the count reset, and after 60 more the car is at
        // scale 0.35.
        Assert.Equal(0.5f, game.Car.transform.localScale.x);
        game.Run("frames 200");
        Assert.False(Car(game).getRevengeMode());
        Assert.False(game.Shows("gameUiLayer/Slider") || game.Shows("gameUiLayer/near/n3s"));
        Assert.Equal(0, game.Ui.getBigTimeCount());
        game.Run("frames 60");
        Assert.Equal(0.35f, game.Car.transform.localScale.x);
    }

    /// <summary>
    /// True when any floating text under holdText reads exactly the given text.
    /// </summary>
    private static bool HoldsText(TestGame game, string text)
        => Enumerable.Range(0, game.Children("holdText")).Any(i => game.Find("holdText/" + i).GetComponent<TextMesh>().text == text);

    [Fact]
    public void CrashesWreckPoliceCarsCostALifeAndCountForTheTask()
    {
        // Seed 5 gives the destroy-police task, counted out of 5 on the slider; life level 1
        // starts with two lives.
        using var game = new TestGame(5, d => { d.LifeLevel = 1; d.Coin = 100; });
        game.Run("call homeLayer startGame", "frames 70");
        // Police 0 is moved aside, and after 300 frames a second police car exists, which is then
        // dropped half a unit from the first.
        Police(game, 0).transform.position = game.Car.transform.position + new Vector3(30, -10);
        game.Run("frames 300");
        Assert.Equal(2, game.Children("holdCar"));
        Police(game, 1).transform.position = Police(game, 0).transform.position + new Vector3(0.5f, 0);
        string output = game.Run("frames 1");
        // The two-car crash vibrates and removes both cars. It leaves one effect, one emoji and
        // one coin, floats +40 and sets the task to 2 of 5, while both lives remain.
        Assert.Contains("vibrate", output);
        Assert.Equal(0, game.Children("holdCar"));
        Assert.Equal(1, game.Children("holdCarEffect"));
        Assert.Equal(1, game.Children("holdEmoji"));
        Assert.Equal(1, game.Children("holdCoin"));
        Assert.True(HoldsText(game, "+40"));
        Assert.Equal(2f / 5f, game.Find("gameUiLayer/task").GetComponent<Slider>().value);
        Assert.Equal(2, game.Field<int>(game.Ui, "lifeCount"));

        // In the next 480 frames a life is lost and its mark hidden. A second effect appears, +20
        // floats, and the task reads 3 of 5, matching curDestroyCar 3.
        game.Run("frames 480");
        Assert.Equal(1, game.Field<int>(game.Ui, "lifeCount"));
        Assert.False(game.Shows("gameUiLayer/life/l2s"));
        Assert.Equal(2, game.Children("holdCarEffect"));
        Assert.True(HoldsText(game, "+20"));
        Assert.Equal(3f / 5f, game.Find("gameUiLayer/task").GetComponent<Slider>().value);
        Assert.Equal(3, GameData.Instance.curDestroyCar);
    }

    [Fact]
    public void AShieldOrRevengeKeepsTheLifeWhenAPoliceCarHits()
    {
        using var game = new TestGame(2, d => d.LifeLevel = 1);
        game.Run("call homeLayer startGame", "frames 70");
        // With addShield(5f), after 240 frames the police car is gone but both lives remain; the
        // shield effect is removed 60 frames later.
        Car(game).addShield(5f);
        game.Run("frames 240");
        Assert.Equal(0, game.Children("holdCar"));
        Assert.Equal(2, game.Field<int>(game.Ui, "lifeCount"));
        Assert.NotNull(game.Find("gameLayer/car(Clone)/Shield_Effect_01(Clone)"));
        game.Run("frames 60");
        Assert.Null(game.Find("gameLayer/car(Clone)/Shield_Effect_01(Clone)"));
    }

    [Fact]
    public void AnItemAppearsNearTheCarGlidesToItAndIsPickedUp()
    {
        // After 680 frames, seed 7 has spawned a bomb 7 to 15 units from the car, with its edge
        // arrow, next to one police car.
        using var game = new TestGame(7, d => d.LifeLevel = 2);
        game.Run("call homeLayer startGame", "frames 680");
        GameObject bomb = game.Find("holdItem/0");
        Assert.Equal("bomb(Clone)", bomb.name);
        Assert.InRange(Vector3.Distance(bomb.transform.position, game.Car.transform.position), 7f, 15f);
        Assert.True(game.Shows("edgeLayer/edge/bomb1"));
        Assert.Equal(1, game.Children("holdCar"));
        int effects = game.Children("holdCarEffect");
        // An offset of (2, 1) is √5 ≈ 2.24 units, inside the pickup distance of 3 that the magnet
        // test reads. The pickup removes the bomb and its arrow, removes the police car with one
        // more effect and sets the task to 1/2.
        bomb.transform.position = game.Car.transform.position + new Vector3(2, 1);
        game.Run("frames 10");
        Assert.Null(game.Find("holdItem/0"));
        Assert.Null(game.Find("edgeLayer/edge/bomb1"));
        Assert.Equal(0, game.Children("holdCar"));
        Assert.Equal(effects + 1, game.Children("holdCarEffect"));
        Assert.Equal(1f / 2f, game.Find("gameUiLayer/task").GetComponent<Slider>().value);
    }

    [Fact]
    public void AMagnetWidensThePickUpDistanceForFiveSeconds()
    {
        using var game = new TestGame(2, d => d.LifeLevel = 2);
        game.Run("call homeLayer startGame", "frames 680");
        GameObject magnet = game.Find("holdItem/0");
        Assert.Equal("magnet(Clone)", magnet.name);
        // An offset of (2, 2) is √8 ≈ 2.83 units, within the base distance of 3. The magnet
        // doubles that distance to 6 and adds an effect, and after 300 frames both are back to
        // normal.
        magnet.transform.position = game.Car.transform.position + new Vector3(2, 2);
        game.Run("frames 10");
        CarMove car = Car(game);
        Assert.Equal(6f, car.getPickupDistance());
        Assert.NotNull(game.Find("gameLayer/car(Clone)/Magnet_Effect_01(Clone)"));
        game.Run("frames 300");
        Assert.Equal(3f, car.getPickupDistance());
        Assert.Null(game.Find("gameLayer/car(Clone)/Magnet_Effect_01(Clone)"));
    }

    [Fact]
    public void ItemsLeftAloneFadeAfterTenSeconds()
    {
        using var game = new TestGame(7, d => d.LifeLevel = 2);
        game.Run("call homeLayer startGame", "frames 680");
        GameObject bomb = game.Find("holdItem/0");
        // The bomb is moved 500 units away so the car cannot reach it, and the car gets
        // addShield(20f) before the long wait.
        bomb.transform.position = game.Car.transform.position + new Vector3(-500, 0);
        Car(game).addShield(20f);
        game.Run("frames 620");
        // The bomb is fading after 620 frames and destroyed 260 frames later. Unity's overloaded
        // == reports a destroyed object as null while the C# reference is still set, which is why
        // == is used here rather than Assert.Null.
        Assert.True(bomb.GetComponent<Renderer>().material.color.a < 1);
        game.Run("frames 260");
        Assert.True(bomb == null);
        Assert.Null(game.Find("edgeLayer/edge/bomb1"));
    }

    [Fact]
    public void CoinsGlideToTheCarAndAddToTheSavedTotal()
    {
        using var game = new TestGame(2, d => { d.LifeLevel = 1; d.Coin = 100; });
        // Within 270 frames, two coins of 10 are picked up, so 100 + 10 + 10 is saved and two coin
        // texts float.
        game.Run("call homeLayer startGame", "frames 270");
        Assert.Equal(100 + 10 + 10, GameData.Instance.Coin);
        Assert.Equal(2, Enumerable.Range(0, game.Children("holdText")).Count(i => game.Find("holdText/" + i).GetComponent<TextMesh>().text == "金币+10"));
        Assert.Equal(0, game.Children("holdCoin"));
        // A coin worth 30, spawned 2.5 units away, reaches the car within 20 frames. The total
        // becomes 150, the run's coins 10 + 10 + 30 = 50, and a reload still reads 150.
        game.Ui.generateItemCoin(game.Car.transform.position + new Vector3(2.5f, 0), 30);
        game.Run("frames 1");
        Assert.Equal(1, game.Children("holdCoin"));
        game.Run("frames 20");
        Assert.Equal(0, game.Children("holdCoin"));
        Assert.Equal(150, GameData.Instance.Coin);
        Assert.Equal("150", game.Text("gameUiLayer/coin/num"));
        Assert.Equal(50, GameData.Instance.curCoin);
        TestGame.ReloadGameData();
        Assert.Equal(150, GameData.Instance.Coin);
    }

    [Fact]
    public void ADoneTaskRaisesTheLevelAndShowsTheSuccessScreen()
    {
        // Seed 1 sets the revenge-once task, and the preset best of 100 lies below the score this
        // run will reach.
        using var game = new TestGame(1, d => d.HistoryScore = 100);
        game.Run("call homeLayer startGame", "frames 70");
        Assert.Equal("复仇1次", game.Text("gameUiLayer/taskTitle"));
        NearMiss(game);
        game.Run("frames 130");
        NearMiss(game);
        game.Run("frames 130");
        NearMiss(game);
        // The level rises to 2 on the third near miss, but the success screen appears only 61
        // frames later, along with an interstitial line.
        Assert.Equal(2, GameData.Instance.Level);
        Assert.False(game.Shows("successLayer"));
        string output = game.Run("frames 61");
        Assert.Contains("ad: interstitial 2 shown", output);
        Assert.True(game.Shows("successLayer/successContentBg(Clone)"));
        // The screen shows the finished level 1 and a score above the 80 + 80 + 200 = 360 from the
        // near misses and revenge. Being above 100, that score becomes the new best on screen and
        // in data, and it stops growing once the screen is up.
        Assert.Equal("1", game.Text("successLayer/successContentBg(Clone)/level/num"));
        int score = GameData.Instance.curScore;
        Assert.True(score > 80 + 80 + 200);
        Assert.Equal("" + score, game.Text("successLayer/successContentBg(Clone)/score/num"));
        Assert.Equal("" + score, game.Text("successLayer/successContentBg(Clone)/scoreHistory/num"));
        Assert.Equal(score, GameData.Instance.HistoryScore);
        game.Run("frames 60");
        Assert.Equal(score, GameData.Instance.curScore);
    }

    [Fact]
    public void LosingTheLivesOffersAReliveAfterAnAdThenTheFailScreen()
    {
        using var game = new TestGame(2, d => d.HistoryScore = 5000);
        // With no input the run loses its lives by frame 260, plays the pop sound and shows the
        // relive screen with the run's score and the preset best of 5000.
        string output = game.Run("call homeLayer startGame", "frames 260");
        Assert.Contains("sound: pop", output);
        Assert.True(game.Shows("reliveLayer/waitContentBg(Clone)"));
        Assert.Equal("16%", game.Text("reliveLayer/waitContentBg(Clone)/progressTitle2"));
        Assert.Equal(game.Text("gameUiLayer/currentScore/num"), game.Text("reliveLayer/waitContentBg(Clone)/score/num"));
        Assert.Equal("5000", game.Text("reliveLayer/waitContentBg(Clone)/scoreHistory/num"));
        Assert.Null(game.Find("reliveLayer/countdown(Clone)"));
        // The countdown appears 60 frames later, and 60 more frames bring its fill to between 0.7
        // and 0.85.
        game.Run("frames 60");
        Assert.True(game.Shows("reliveLayer/countdown(Clone)"));
        game.Run("frames 60");
        Assert.InRange(game.Find("reliveLayer/countdown(Clone)/progress").GetComponent<Image>().fillAmount, 0.7f, 0.85f);

        // Accepting prints an interstitial line. Thirty-one frames later the relive screen is gone
        // and the run goes on with one life, its score and position still changing.
        Assert.Contains("ad: interstitial 3 shown", game.Run("call reliveLayer/countdown(Clone) countdownClick"));
        game.Run("frames 31");
        Assert.False(game.Shows("reliveLayer"));
        Assert.Equal(1, game.Field<int>(game.Ui, "lifeCount"));
        Assert.True(game.Shows("gameUiLayer/life/l1s"));
        int score = GameData.Instance.curScore;
        Vector3 position = game.Car.transform.position;
        game.Run("frames 60");
        Assert.True(GameData.Instance.curScore > score);
        Assert.True(Vector3.Distance(position, game.Car.transform.position) > 3);

        // Losing that life goes straight to the fail screen, with no second relive offer.
        Car(game).lostLife();
        Assert.True(game.Shows("failLayer/failContentBg(Clone)"));
        Assert.Equal(("1", "" + GameData.Instance.curScore, "5000"), (game.Text("failLayer/failContentBg(Clone)/level/num"),
            game.Text("failLayer/failContentBg(Clone)/score/num"), game.Text("failLayer/failContentBg(Clone)/scoreHistory/num")));
        Assert.False(game.Shows("reliveLayer"));
    }

    [Fact]
    public void ACountdownLeftToRunOutShowsTheFailScreen()
    {
        using var game = new TestGame(2);
        // Leaving the countdown alone for 360 frames prints an ad line and ends on the fail screen
        // with its home and restart buttons.
        game.Run("call homeLayer startGame", "frames 260");
        Assert.True(game.Shows("reliveLayer"));
        Assert.Contains("ad: interstitial 2 shown", game.Run("frames 360"));
        Assert.False(game.Shows("reliveLayer"));
        Assert.True(game.Shows("failLayer/failContentBg(Clone)"));
        Assert.True(game.Shows("failLayer/home(Clone)") && game.Shows("failLayer/restart(Clone)"));
    }

    [Fact]
    public void ABestScoreAndTheSavedTotalsSurviveARestart()
    {
        // The seed-1 revenge task is completed as in ReachSuccess, then 70 frames reach the
        // success screen.
        using var game = new TestGame(1, d => { d.HistoryScore = 30; d.Coin = 7; });
        game.Run("call homeLayer startGame", "frames 70");
        NearMiss(game);
        game.Run("frames 130");
        NearMiss(game);
        game.Run("frames 130");
        NearMiss(game);
        game.Run("frames 70");
        int best = GameData.Instance.HistoryScore, coins = GameData.Instance.Coin;
        Assert.True(best > 30);
        // Reloading saved data and starting the program again must give level 2 with the same best
        // score and coins, and the home label must show those coins.
        TestGame.ReloadGameData();
        Program.Start();
        Assert.Equal((2, best, coins), (GameData.Instance.Level, GameData.Instance.HistoryScore, GameData.Instance.Coin));
        Assert.Equal("" + coins, game.Text("homeLayer/coin/num"));
    }
}
