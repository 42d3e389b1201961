/*
 * Acts as the scene's hub: the single instance registered in Awake gives other scripts, through
 * GetInstance, the camera, play map, menu, game-over and star panels. Menu and game-over buttons
 * store a song id or a retry or back flag, then darken the screen. Update drives the fader alpha,
 * and when it reaches full black PlayAfterFinishAnim swaps the active screens and fades back in.
 * It also keeps the score labels in step with StaticUserData, spends total score to unlock songs,
 * and passes share, store-page, purchase and ad requests on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Core : MonoBehaviour
{
    public GameObject effect_finger_miss, effect_note_miss;
    public ParticleSystem num_effect_3, num_effect_5, num_effect_7;

    public MoveCamera mc_MoveCamera;
    public PlayMap mc_PlayMap;
    public Menu_GUI mc_Menu_GUI;
    public GameOver_GUI mc_GameOver_GUI;
    public Stars_GUI mc_Stars_GUI;

    public GameObject endless;
    public Text score_GUI, total_score_GUI;
    public Image sp_fader;
    public int current_song_id;

    public List<StoreData> listStoreDatas = new List<StoreData>();

    /// <summary>
    /// isFaderActive means a fade is running; isFade picks its direction, true darkening toward
    /// alpha 1 and false clearing toward alpha 0.
    /// </summary>
    bool isFaderActive, isFade;
    /// <summary>
    /// Set by the retry and back buttons and read only when a darkening fade completes, so they
    /// decide what PlayAfterFinishAnim does; both are cleared after it runs.
    /// </summary>
    bool isBackActive, isRetryActive;

    void Awake()
    {
        // Assigned in Awake so other scripts can reach it from their Start methods; a later Core
        // waking up would replace it.
        instance = this;
        // init returns early after its first run, so a repeated Awake does not register the
        // billing listeners twice.
        GoogleBillingManager.init();
    }

    public static Core GetInstance()
    {
        return instance;
    }
    private static Core instance;


    // Use this for initialization
    void Start()
    {
        // Loads the saved total into the shared static before the labels are first drawn.
        StaticUserData.total_score = SaveManager.GetInstance().SM_getTotalScore();
        UpdateScores();
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the back key arrives as Escape, so it quits the app from any screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (isFaderActive)
        {
            int k = -1;
            if (isFade)
                k = 1;

            // Alpha moves 3 units per second in the chosen direction, so a full fade takes about a
            // third of a second; at 60 fps each frame shifts it by about 0.05.
            sp_fader.color = new Color(0f, 0f, 0f, sp_fader.color.a + Time.deltaTime * k * 3f);

            if (isFade)
            {
                if (sp_fader.color.a >= 1f)
                {
                    isFaderActive = false;

                    // Only a finished darkening fade leads on to PlayAfterFinishAnim; a finished
                    // clearing fade passes false and nothing follows.
                    FadeFinishEvent(isFade);
                }
            }
            else
            if (sp_fader.color.a <= 0f)
            {
                isFaderActive = false;

                FadeFinishEvent(isFade);
            }
        }
    }


    //UI
    public void SocialShare_btn()
    {
        #region Social Share
        {
            string title = "My best score";
            // The share text carries the current total score, with Russian text chosen for three
            // system languages.
            string body = "My record score in 'Piano Tap 2' " + StaticUserData.total_score;
            if (Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Belarusian || Application.systemLanguage == SystemLanguage.Ukrainian)
            {
                title = "Мой рекорд";
                body = "Мой рекорд в 'Piano Tap 2' " + StaticUserData.total_score;
            }
            // The store link is appended to the body before the Android share sheet opens.
            AndroidSocialGate.StartShareIntent(
                title,
                body + " https://play.google.com/store/apps/details?id=com.BrivoTix.PianoTap2",
                string.Empty
                );
        }
        #endregion
    }

    public void Like_btn()
    {
        #region Like
        {
            Application.OpenURL("market://details?id=com.BrivoTix.PianoTap2");
        }
        #endregion
    }

    public void MoreGame_btn()
    {
        #region more game
        {
            // Searches the store by the publisher name held in URLController, which must already
            // exist when the button is pressed.
            Application.OpenURL("market://search?q=pub:" + URLController.GetInstance().team_name);
        }
        #endregion
    }

    public void RemoveAd_btn()
    {
        // The outcome arrives in GoogleBillingManager's purchase listener, which stores the
        // ads-off flag on success.
        GoogleBillingManager.purchase(GoogleBillingManager.PURCHAS_REMOVE_ADS);
    }

 
    /// <summary>
    /// Starts the clearing fade: Update lowers alpha until it reaches 0.
    /// </summary>
    public void FaderShow()
    {
        isFaderActive = true;
        isFade = false;
    }

    /// <summary>
    /// Starts the darkening fade; reaching alpha 1 triggers PlayAfterFinishAnim.
    /// </summary>
    public void FaderHide()
    {
        isFaderActive = true;
        isFade = true;
    }

    void FadeFinishEvent(bool _status)
    {
        if (_status)
            PlayAfterFinishAnim();
    }

    public void Play_btn(int _song_id)
    {
        // Stored before the fade because GameOver_GUI later uses it as an index into the menu's
        // song list.
        current_song_id = _song_id;
        FaderHide();
    }

    public void PlayAfterFinishAnim()
    {
        // Branches are tried in order: a visible menu starts a new game whatever the flags say;
        // otherwise retry wins over back.
        if (mc_Menu_GUI.gameObject.activeSelf)
        {
            mc_PlayMap.StartGenerate();
            mc_Menu_GUI.gameObject.SetActive(false);
            score_GUI.gameObject.SetActive(true);
            score_GUI.text = "0";
        }
        else
           if (isRetryActive)
        {
            mc_PlayMap.Restart();
            mc_GameOver_GUI.gameObject.SetActive(false);
            score_GUI.text = "0";
        }
        else
            if (isBackActive)
        {
            // Back to menu clears the map, refreshes the menu and hides the first three border
            // backgrounds, so listBgs_borders_1 needs at least three entries.
            mc_PlayMap.ClearMap();

            score_GUI.gameObject.SetActive(false);
            mc_GameOver_GUI.gameObject.SetActive(false);
            mc_Menu_GUI.gameObject.SetActive(true);

            mc_Menu_GUI.UpdateMenu();

            Transform tr_bg_current = GetInstance().mc_MoveCamera.listBgs_borders_1[0];
            tr_bg_current.gameObject.SetActive(false);
            tr_bg_current = GetInstance().mc_MoveCamera.listBgs_borders_1[2];
            tr_bg_current.gameObject.SetActive(false);
            tr_bg_current = GetInstance().mc_MoveCamera.listBgs_borders_1[1];
            tr_bg_current.gameObject.SetActive(false);
        }

        // Every branch, and the case where none matches, ends by clearing the overlay and
        // resetting both flags.
        FaderShow();

        isRetryActive = false;
        isBackActive = false;
    }

    public void Ratry_btn()
    {
        // Setting the flag after starting the fade is fine because it is read only when the fade
        // completes in a later frame.
        FaderHide();

        isRetryActive = true;
    }

    public void BackTomenu_btn()
    {
        FaderHide();

        isBackActive = true;
    }



    public void UpdateScores()
    {
        score_GUI.text = StaticUserData.score.ToString();
        total_score_GUI.text = StaticUserData.total_score.ToString();
    }


    //Stor
    public void StoreBuy(int _id_item)
    {
        // Takes the first entry with this id that the player can afford, and unlocks the menu song
        // at the same index with zero stars. Example: a total of 500 and a price of 300 leave 200.
        foreach (StoreData tmpData in listStoreDatas)
        {
            if (tmpData.id_item == _id_item)
            {
                if (StaticUserData.total_score >= tmpData.price_item)
                {
                    StaticUserData.total_score -= tmpData.price_item;
                    SongItem song = mc_Menu_GUI.listSongItems[_id_item];
                    song.isOpen = true;
                    song.InitStars(0);
                    song.UpdateOpenStatus();

                    break;
                }
            }
        }
        // Labels refresh and both the song data and the total are saved even when nothing was
        // bought.
        UpdateScores();

        SaveManager.GetInstance().SM_setSongsData();
        SaveManager.GetInstance().SM_setTotalScore(StaticUserData.total_score);
    }

    public void IntersistentShowAtWait()
    {
        GoogleAdMobManager.GetInstance().ShowInterstitialAd();
    }
}
