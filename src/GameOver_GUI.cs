/*
 * Fills the game-over panel for the current song with its name, a star row matching its star
 * count, and this run's score, which is added to the saved total before the run score is reset to
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver_GUI : MonoBehaviour
{
    public Text songName_txt;
    public Image star_1, star_2, star_3;
    public Text score_txt, total_score_txt;

    //Средоточине интерфейса GameOver
    public void InitGameOver()
    {
        SongItem tmpSng = Core.GetInstance().mc_Menu_GUI.listSongItems[Core.GetInstance().current_song_id];

        songName_txt.text = tmpSng.songName.text;

        star_1.enabled = false;
        star_2.enabled = false;
        star_3.enabled = false;

        // Only counts of exactly 1, 2 or 3 light any stars; any other value leaves all three off.
        if (tmpSng.count_open_stars == 1)
        {
            star_1.enabled = true;
        }
        if (tmpSng.count_open_stars == 2)
        {
            star_1.enabled = true;
            star_2.enabled = true;
        }
        if (tmpSng.count_open_stars == 3)
        {
            star_1.enabled = true;
            star_2.enabled = true;
            star_3.enabled = true;
        }

        // The run score is added to the total and then zeroed, so a second call adds nothing more;
        // the new total is saved at once.
        StaticUserData.total_score += StaticUserData.score;

        score_txt.text = StaticUserData.score.ToString();
        total_score_txt.text = StaticUserData.total_score.ToString();
        StaticUserData.score = 0;

        SaveManager.GetInstance().SM_setTotalScore(StaticUserData.total_score);
    }
}
