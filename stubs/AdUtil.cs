/*
 * Stand-in for the Android ad code that the game reaches through AndroidJavaClass
 * (com.minigame.util.AdUtil and com.minigame.rhythmmaster.vivo.UnityPlayerActivity). No ad network
 * is here: an ad shows at once, prints one line and counts as watched.
 */
using System;

namespace com.minigame.util
{
    public static class AdUtil
    {
        private static bool watched;

        public static void showGameInterstitialAd(string index)
        {
            Console.WriteLine("ad: interstitial " + index + " shown");
            watched = true;
        }

        public static bool getAdStatus() => watched;

        public static bool getAdCache() => true;
    }
}

namespace com.minigame.rhythmmaster.vivo
{
    public static class UnityPlayerActivity
    {
        public static void showUnclockInterstitialAd() => com.minigame.util.AdUtil.showGameInterstitialAd("unlock");
    }
}
