/*
 * Wraps the admob plugin: at Start it initialises with the inspector's banner and interstitial
 * IDs, applies test mode, gender and keyword targeting, then preloads an interstitial so a later
 * showInterstitial call can find one ready.
 */
using UnityEngine;
using admob;

public class AdmobService : MonoBehaviour {

    private Admob ad;
    public string bannerID;
    public string interstitialID;
    public bool testMode;

    void Start()
    {
        initAdmob();
    }

    void initAdmob()
    {
        ad = Admob.Instance();
        ad.initAdmob(bannerID, interstitialID);
        

        ad.setTesting(testMode);
        ad.setGender(AdmobGender.MALE);
        string[] keywords = { "game", "horror", "male game" };
        ad.setKeywords(keywords);

        Debug.Log("admob inited");
        ad.loadInterstitial();
    }

    public void showInterstitial()
    {
        // When no ad is ready nothing is shown now; the load request prepares one for a later
        // call.
        if (ad.isInterstitialReady())
            ad.showInterstitial();
        else
            ad.loadInterstitial();
    }

}
