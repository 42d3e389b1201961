/*
 * Wraps AdMob banner and interstitial ads behind a scene singleton and tracks interstitial state
 * from the controller's loaded, opened and closed events. Start sets up ads only while the
 * PlayerPrefs flag Ads is not 1, the value GoogleBillingManager stores after a remove-ads
 * purchase. If no AdMob interstitial is loaded, a show request falls back to Unity Ads. Each
 * closed interstitial triggers loading the next one.
 */
using SA.Common.Pattern;
using UnityEngine;

public class GoogleAdMobManager : MonoBehaviour
{
    private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    //Banners
    public GoogleMobileAdBanner banner1;

    //Interstisials
    private bool IsInterstisialsAdReady;
    /// <summary>
    /// True between the opened and closed events; IsAdsOpened reports it together with an on-screen
    /// banner.
    /// </summary>
    private bool IsInterstisialsAdOpen;

    public static GoogleAdMobManager GetInstance()
    {
        return instance;
    }
    private static GoogleAdMobManager instance;
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // When ads are removed no handlers are hooked and nothing loads, so IsAdsReady stays
        // false.
        if (PlayerPrefs.GetInt("Ads", 0) == 1)
            return;

        AndroidAdMobController.Instance.Init(MY_BANNERS_AD_UNIT_ID);

        AndroidAdMobController.Instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
        AndroidAdMobController.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
        AndroidAdMobController.Instance.OnInterstitialOpened += OnInterstisialsOpen;
        AndroidAdMobController.Instance.OnInterstitialClosed += OnInterstisialsClosed;
        LoadInterstitialAd();
    }

    //Universal

    public bool IsAdsOpened()
    {
        if (banner1 != null)
            if (banner1.IsOnScreen)
                return true;

        if (IsInterstisialsAdOpen)
            return true;

        return false;
    }

    public bool IsAdsReady()
    {
        if (IsInterstisialsAdReady)
            return true;

        return false;
    }

    //Intersistial
    public void LoadInterstitialAd()
    {
        AndroidAdMobController.Instance.LoadInterstitialAd();
    }

    public void ShowInterstitialAd()
    {
        // Checked again here so a purchase made during this session takes effect without a
        // restart.
        if (PlayerPrefs.GetInt("Ads", 0) == 1)
            return;

        if (IsInterstisialsAdReady)
        {
            AndroidAdMobController.Instance.ShowInterstitialAd();
        }
        else
        {
            // The fallback shows a Unity ad only if one reports ready; otherwise nothing appears.
            ShowAd();
        }
    }

    //Banners

    public void CreateBannerCustomPos(int _x, int _y)
    {
        // An existing banner is moved and shown instead of creating a second one; the first call
        // creates a leaderboard-size banner at the given position.
        if (banner1 != null)
        {
            BannerShow(_x, _y);
            return;
        }

        banner1 = AndroidAdMobController.Instance.CreateAdBanner(_x, _y, GADBannerSize.IAB_LEADERBOARD);
    }

    public void BannerHide()
    {
        if (banner1 == null)
            return;

        banner1.Hide();
    }

    public void BannerShow()
    {
        if (banner1 == null)
            return;

        if (PlayerPrefs.GetInt("Ads", 0) == 1)
            return;

        banner1.Show();
    }

    void BannerShow(int _x, int _y)
    {
        if (banner1 == null)
            return;

        banner1.SetBannerPosition(_x, _y);
        banner1.Show();
    }

    void BannerRefresh()
    {
        banner1.Refresh();
    }

    public void BannerDestrouy()
    {
        AndroidAdMobController.Instance.DestroyBanner(banner1.id);
        banner1 = null;
    }

    void OnBannerLoaded(GoogleMobileAdBanner eventBanner)
    {

    }

    //Interstisials
    void OnInterstisialsLoaded()
    {
        IsInterstisialsAdReady = true;
    }

    void OnInterstisialsOpen()
    {
        // Opening uses up the loaded ad, so ready stays false until the next load event.
        IsInterstisialsAdReady = false;
        IsInterstisialsAdOpen = true;
    }

    void OnInterstisialsClosed()
    {
        IsInterstisialsAdReady = false;
        IsInterstisialsAdOpen = false;
        // The next interstitial is requested as soon as one closes, so one can be ready for the
        // next ShowInterstitialAd.
        AndroidAdMobController.Instance.LoadInterstitialAd();
    }

    public void ShowAd()
    {
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.Advertisement.Show();
        }
    }
}
