// Stand-in for the admob ad plug-in: keeps what it is given, makes an interstitial ready once
// inited, and counts the ones shown. No ad service is reached.
using System;

namespace admob
{
    public enum AdmobGender { MALE }

    public class Admob
    {
        internal static Admob instance;
        public string bannerID, interstitialID, keywordsText;
        public bool testing, inited, ready;
        public AdmobGender gender;
        public int shownCount;

        public static Admob Instance() => instance ??= new Admob();

        public void initAdmob(string bannerID, string interstitialID)
        {
            Console.WriteLine("admob: init");
            this.bannerID = bannerID;
            this.interstitialID = interstitialID;
            inited = true;
        }

        public void setTesting(bool testing)
        {
            Console.WriteLine("admob: testing " + testing);
            this.testing = testing;
        }

        public void setGender(AdmobGender gender)
        {
            Console.WriteLine("admob: gender " + gender);
            this.gender = gender;
        }

        public void setKeywords(string[] keywords)
        {
            keywordsText = string.Join(", ", keywords);
            Console.WriteLine("admob: keywords " + keywordsText);
        }

        public void loadInterstitial()
        {
            // Ready at once once inited here; the real plug-in first loads the ad over the
            // network.
            ready = inited;
            Console.WriteLine("admob: load interstitial, ready " + ready);
        }

        public bool isInterstitialReady()
        {
            Console.WriteLine("admob: interstitial ready " + ready);
            return ready;
        }

        public void showInterstitial()
        {
            if (ready)
                shownCount++;
            ready = false;
            Console.WriteLine("admob: interstitial shown " + shownCount);
        }
    }
}
