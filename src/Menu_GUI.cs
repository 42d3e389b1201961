/*
 * Runs the main menu. It refreshes each song's stars and the score labels, and waits for
 * URLController to appear before starting it. Each time the menu is enabled it shows one promo
 * banner picked at random from that controller's list. Clicking the banner logs an analytics event
 * with its link and opens it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Menu_GUI : MonoBehaviour
{
    public List<SongItem> listSongItems = new List<SongItem>();
    public Image banner_2;
    string bunner_url_1, bunner_url_2, bunner_url_3;
    string currentUrlAds;

    public void UpdateMenu()
    {
        for (int i = 0; i < listSongItems.Count; i++)
        {
            SongItem song = listSongItems[i];
            song.InitStars(song.count_open_stars);
        }

        Core.GetInstance().UpdateScores();
    }


    void Awake()
    {
        StartCoroutine(WaitForLoadBannerController());
    }

    IEnumerator WaitForLoadBannerController()
    {
        // Checks once per frame, since URLController may wake after this menu.
        while (URLController.GetInstance() == null)
        {
            yield return null;
        }

        URLController.GetInstance().Init();
    }

    void OnEnable()
    {
        UpdateBunners();
    }



    public void UpdateBunners()
    {
        // The banner stays hidden when there is no controller or no banner data.
        banner_2.gameObject.SetActive(false);

        if (URLController.GetInstance() == null || URLController.GetInstance().listBunnerDatas.Count == 0)
            return;

        List<BunnerData> tmpList = new List<BunnerData>(URLController.GetInstance().listBunnerDatas);
        // The integer Random.Range excludes the upper bound, so k is always a valid index.
        int k = UnityEngine.Random.Range(0, tmpList.Count);
        k = UnityEngine.Random.Range(0, tmpList.Count);
        banner_2.sprite = tmpList[k].icon_sprite;
        bunner_url_2 = tmpList[k].game_url;
        tmpList.RemoveAt(k);

        banner_2.gameObject.SetActive(true);
    }


    public void ClickToAds(int _id)
    {
        // The argument is ignored; the link of the banner currently shown is opened.
        string url = bunner_url_2;

        SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("Events", "Bunner_btn", url);
        Application.OpenURL(url);
    }
}
