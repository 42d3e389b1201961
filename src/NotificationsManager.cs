/*
 * Schedules five local reminder notifications whenever the component wakes, after first cancelling
 * any that are still pending. Each message is picked at random from a Russian or an English list,
 * depending on the device language. Once cloud-messaging registration succeeds, it keeps a
 * generated device code in PlayerPrefs and sends that code as a query string to server_url through
 * a WWW coroutine whose response is not read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationsManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so GetInstance returns null until this component has woken, and a later
	/// instance overwrites it.
	/// </summary>
	private static NotificationsManager instance;
    public Texture2D bigPicture;
    public string server_url = "http://203.0.113.10:8080";
	private int LastNotificationId;

	public static NotificationsManager GetInstance(){
		return instance;
	}


    private void Awake()
    {
		instance = this;
        // Cancelling before scheduling stops repeated launches from stacking up duplicate
        // reminders, so the delays below always count from this launch.
        CancelAll();
        Local(86000);
		Local(259000);
        Local(604000);
		Local(1209000);
        Local(2592000);
    }
        
	private void Toast() {
		AndroidToast.ShowToastNotification("Hello Toast", 1);
	}

    /// <summary>
    /// Builds one notification with a fresh id from the shared id factory and the given delay in
    /// seconds. Random.Range with int bounds excludes the upper bound, so any of the five texts can
    /// be picked.
    /// </summary>
    public void Local(int _time_second)
    {
        List<string> listRandomStringRu = new List<string>(){
            "Я скучаю по тебе, давай поиграем со мной!",
            "Новые песни ждут вас!",
            "Песни это как жизнь!",
            "Где не хватает слов, музыка говорит!",
            "Вы хороший игрок? Заходи играть!"
        };
        
        List<string> listRandomStringEng = new List<string>(){
            "I miss you, lets play with me!",
            "New songs are whait for you!",
            "Songs it's like a life!",
            "Where words fail, music speaks!",
            "You are good player? Come show me your skill!"
        };

        // Russian, Ukrainian and Belarusian system languages get the Russian texts, and every
        // other language gets the English ones.
        if (Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Ukrainian || Application.systemLanguage == SystemLanguage.Belarusian) {
            var n = new AndroidNotificationBuilder(SA.Common.Util.IdFactory.NextId, "Piano Tab 2", listRandomStringRu[(Random.Range(0, listRandomStringRu.Count))], _time_second);
            AndroidNotificationManager.Instance.ScheduleLocalNotification(n);

        }
        else
        {
            var n = new AndroidNotificationBuilder(SA.Common.Util.IdFactory.NextId, "Piano Tab 2", listRandomStringEng[(Random.Range(0, listRandomStringEng.Count))], _time_second);
            AndroidNotificationManager.Instance.ScheduleLocalNotification(n);
        }

        
    }

	private void LoadLaunchNotification () {
        AndroidNotificationManager.Instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
        AndroidNotificationManager.Instance.LocadAppLaunchNotificationId();
    }
    private void CanselLocal () {
        AndroidNotificationManager.Instance.CancelLocalNotification(LastNotificationId, true);
    }

    private void CancelAll () {
        AndroidNotificationManager.Instance.CancelAllLocalNotifications();		
	}


	private void Reg () {
        GoogleCloudMessageService.Instance.RgisterDevice();
    }
	private void LoadLastMessage () {
        GoogleCloudMessageService.Instance.LoadLastMessage();
    }

    private void LocalNitificationsListExample () {

    }

    private void HandleActionCMDRegistrationResult (GP_GCM_RegistrationResult res) {
        if(res.IsSucceeded) {
			string generatedUnicCode = string.Empty;
			// The code is generated only once and then read back from PlayerPrefs, so the same
			// device id is sent after every successful registration.
			if (PlayerPrefs.HasKey ("GUCode")) {
				generatedUnicCode = PlayerPrefs.GetString("GUCode");
			} else {
				generatedUnicCode = GenerateUnicCode();
				PlayerPrefs.SetString("GUCode",generatedUnicCode);
			}


			AndroidMessage.Create("token", string.Empty +  GoogleCloudMessageService.Instance.registrationId);
            SendQueryToServer("/api/send?deviceID=" + generatedUnicCode);
        }
    }

    private void OnNotificationIdLoaded (int notificationid) {
        AndroidMessage.Create("Loaded", "App was laucnhed with notification id: " + notificationid);
    }

    private void OnMessageLoaded (string msg) {
    }


	/// <summary>
	/// Appends the given path and query to server_url as plain text, with no encoding.
	/// </summary>
	public void SendQueryToServer(string _url){
		string url = server_url;
		url += _url;
		StartCoroutine(SendQuery(url));	
	}

	IEnumerator SendQuery(string _query)
	{
		WWW www = new WWW ( _query );
		yield return www;
	}


	string GenerateUnicCode(){
		// Concatenates three random integers without separators, so the length varies; for example
		// 7, 123 and 45 give user_712345.
		return "user_" + Random.Range(1,1000) + Random.Range(100,1000) + Random.Range(1,1000);
	}


}
