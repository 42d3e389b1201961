// Stand-ins for the phone plugins that src/ calls and no package serves: the plugin singleton, AdMob
// and Unity Ads, Play billing, analytics, local notifications, cloud messages, share, toast and message
// boxes. Each prints what it was asked; results that come from the phone arrive in a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>A scene object made on first use.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }

        /// <summary>Runs an answer of the phone's in the next frame.</summary>
        protected void Later(Action answer) => StartCoroutine(NextFrame(answer));

        static IEnumerator NextFrame(Action answer)
        {
            yield return null;
            answer();
        }
    }
}

namespace SA.Common.Util
{
    public static class IdFactory
    {
        static int last;
        public static int NextId => ++last;
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Unity Ads: a video is always ready here.</summary>
    public static class Advertisement
    {
        /// <summary>
        /// Unity Ads reports IsReady as false until an ad has loaded, and Show plays a video. This
        /// stub reports ready at once, and Show only prints.
        /// </summary>
        public static bool IsReady() => true;
        public static void Show() => Console.WriteLine("ad: Unity Ads video shown");
    }
}

public enum GADBannerSize { IAB_LEADERBOARD }

public class GoogleMobileAdBanner
{
    public int id;
    public bool IsOnScreen;

    public void Show() { IsOnScreen = true; Console.WriteLine("ad: banner " + id + " shown"); }
    public void Hide() { IsOnScreen = false; Console.WriteLine("ad: banner " + id + " hidden"); }
    public void SetBannerPosition(int x, int y) => Console.WriteLine("ad: banner " + id + " moved to " + x + "," + y);
    public void Refresh() => Console.WriteLine("ad: banner " + id + " refreshed");
}

/// <summary>AdMob: an interstitial loads in the next frame; shown, it opens, and closes a frame later.</summary>
public class AndroidAdMobController : Singleton<AndroidAdMobController>
{
    public event Action OnInterstitialLoaded = delegate { }, OnInterstitialOpened = delegate { }, OnInterstitialClosed = delegate { };
    bool loaded;
    int lastBannerId;

    public void Init(string bannerUnitId) => Console.WriteLine("ad: AdMob started, banner unit " + bannerUnitId);
    public void SetInterstisialsUnitID(string unitId) => Console.WriteLine("ad: interstitial unit " + unitId);
    public void LoadInterstitialAd() => Later(() => { loaded = true; OnInterstitialLoaded(); });

    public void ShowInterstitialAd()
    {
        if (!loaded) return;
        loaded = false;
        Console.WriteLine("ad: AdMob interstitial shown");
        OnInterstitialOpened();
        Later(() => OnInterstitialClosed());
    }

    public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size)
    {
        var banner = new GoogleMobileAdBanner { id = ++lastBannerId };
        Console.WriteLine("ad: banner " + banner.id + " (" + size + ") created at " + x + "," + y);
        banner.Show();
        return banner;
    }

    public void DestroyBanner(int id) => Console.WriteLine("ad: banner " + id + " destroyed");
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public bool isSuccess;
    public GooglePurchaseTemplate purchase;
}

public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

/// <summary>Play billing, unpaid: setup and the product list succeed with nothing owned, and a purchase
/// fails unless a test sets playerPays.</summary>
public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionProductPurchased = delegate { }, ActionProductConsumed = delegate { },
        ActionBillingSetupFinished = delegate { }, ActionRetrieveProducsFinished = delegate { };
    public AndroidInventory Inventory = new AndroidInventory();
    public bool playerPays;

    public void AddProduct(string SKU) => Console.WriteLine("billing: product " + SKU);
    public void LoadStore() => Later(() => ActionBillingSetupFinished(new BillingResult { isSuccess = true }));
    public void RetrieveProducDetails() => Later(() => ActionRetrieveProducsFinished(new BillingResult { isSuccess = true }));

    public void Purchase(string SKU)
    {
        var purchase = new GooglePurchaseTemplate { SKU = SKU };
        bool paid = playerPays;
        Console.WriteLine("billing: purchase of " + SKU + (paid ? " paid" : " not paid"));
        if (paid) Inventory.Purchases.Add(purchase);
        Later(() => ActionProductPurchased(new BillingResult { isSuccess = paid, purchase = purchase }));
    }

    public void Consume(string SKU)
    {
        GooglePurchaseTemplate owned = Inventory.Purchases.Find(p => p.SKU == SKU);
        Inventory.Purchases.Remove(owned);
        Later(() => ActionProductConsumed(new BillingResult { isSuccess = owned != null, purchase = owned }));
    }
}

public class AndroidGoogleAnalytics : Singleton<AndroidGoogleAnalytics>
{
    public void StartTracking() => Console.WriteLine("analytics: tracking started");
    public void SendTiming(string category, long time) => Console.WriteLine("analytics: timing " + category + " " + time);
    public void SetKey(string key, string value) => Console.WriteLine("analytics: " + key + " = " + value);
    public void SendEvent(string category, string action, string label) => Console.WriteLine("analytics: event " + category + "/" + action + " " + label);
}

public class AndroidNotificationBuilder
{
    public int id, time;
    public string title, message;

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        this.id = id; this.title = title; this.message = message; this.time = time;
    }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    public event Action<int> OnNotificationIdLoaded = delegate { };

    public void ScheduleLocalNotification(AndroidNotificationBuilder b) =>
        Console.WriteLine("reminder #" + b.id + " in " + b.time + " s: " + b.title + ": " + b.message);
    public void CancelAllLocalNotifications() => Console.WriteLine("reminders: all cancelled");
    public void CancelLocalNotification(int id, bool clearFromPrefs) => Console.WriteLine("reminders: #" + id + " cancelled");
    /// <summary>The app was not started from a reminder here, so the id is 0.</summary>
    public void LocadAppLaunchNotificationId() => Later(() => OnNotificationIdLoaded(0));
}

public class GP_GCM_RegistrationResult
{
    public bool IsSucceeded;
}

public class GoogleCloudMessageService : Singleton<GoogleCloudMessageService>
{
    public string registrationId = string.Empty;

    public void RgisterDevice() => Console.WriteLine("push: device registration asked");
    public void LoadLastMessage() => Console.WriteLine("push: last message asked");
}

public static class AndroidSocialGate
{
    /// <summary>
    /// The subject argument is dropped here. Android's share intent carries the subject along with
    /// the text.
    /// </summary>
    public static void StartShareIntent(string caption, string message, string subject) =>
        Console.WriteLine("share: " + caption + " | " + message);
}

public static class AndroidToast
{
    /// <summary>
    /// The duration is ignored here. A real Android toast stays up for the short or long time that
    /// the duration names.
    /// </summary>
    public static void ShowToastNotification(string text, int duration) => Console.WriteLine("toast: " + text);
}

public class AndroidMessage
{
    public static AndroidMessage Create(string title, string message)
    {
        Console.WriteLine("message: " + title + ": " + message);
        return new AndroidMessage();
    }
}
