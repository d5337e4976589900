/*
 * Checks that the save layer round-trips data. A second, freshly built GameData must read the
 * values a first one wrote through PlayerPrefs, and EncryptUtil must write and read text files
 * both encrypted and plain. Each test uses a temp file with a unique name and deletes it at the
 * end.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void GameDataSurvivesAFreshLoadThroughEncryptedPlayerPrefs()
    {
        // The GUID gives each run its own prefs file, so a leftover file cannot supply the values
        // read later.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "drift-data-" + Guid.NewGuid() + ".txt");
        // Passing true lets Activator call GameData's non-public constructor; over an empty file
        // it must report the defaults asserted next.
        var saved = (GameData)Activator.CreateInstance(typeof(GameData), true);
        Assert.Equal((1, 0, 0, 1, 1, 1), (saved.Level, saved.Coin, saved.Skin, saved.Voice, saved.Music, saved.Vibrate));
        saved.Level = 7; saved.Coin = 1234; saved.Skin = 3; saved.Voice = 0; saved.Music = 0; saved.Vibrate = 0;
        saved.HistoryScore = 880; saved.TotalScore = 99; saved.CarLevel = 2; saved.BoostLevel = 4;
        saved.RevengeLevel = 5; saved.LifeLevel = 1; saved.TutorialTimes = 5;
        saved.setSkinStatus(3);

        // A second instance built the same way must report every value set on the first one.
        var loaded = (GameData)Activator.CreateInstance(typeof(GameData), true);
        Assert.Equal((7, 1234, 3, 0, 0, 0), (loaded.Level, loaded.Coin, loaded.Skin, loaded.Voice, loaded.Music, loaded.Vibrate));
        Assert.Equal((880, 99, 2, 4, 5, 1, 5), (loaded.HistoryScore, loaded.TotalScore, loaded.CarLevel, loaded.BoostLevel,
            loaded.RevengeLevel, loaded.LifeLevel, loaded.TutorialTimes));
        // Skin 0 reads as unlocked without being set, skin 3 was set above, and skin 4 stays at 0.
        Assert.Equal((1, 1, 0), (loaded.getSkinStatus(0), loaded.getSkinStatus(3), loaded.getSkinStatus(4)));
        string file = File.ReadAllText(PlayerPrefs.path);
        // Neither the stored coin value nor the key text may appear in the raw file.
        Assert.DoesNotContain("1234", file);
        Assert.DoesNotContain("score", file);
        File.Delete(PlayerPrefs.path);
    }

    [Fact]
    public void EncryptUtilWritesAndReadsFilesEncryptedOrPlain()
    {
        string file = Path.Combine(Path.GetTempPath(), "drift-encrypt-" + Guid.NewGuid() + ".txt");
        var util = new EncryptUtil();
        // With the flag true the file differs from the input, yet LoadTextFile with true returns
        // the input; with false both the raw file and the load match it.
        util.CreateTextFile(file, "金币=1200", true);
        Assert.NotEqual("金币=1200", File.ReadAllText(file));
        Assert.Equal("金币=1200", util.LoadTextFile(file, true));
        util.CreateTextFile(file, "金币=1200", false);
        Assert.Equal("金币=1200", File.ReadAllText(file));
        Assert.Equal("金币=1200", util.LoadTextFile(file, false));
        File.Delete(file);
    }
}
