/*
 * Awards result stars one call at a time. Each StarsInit call raises count_stars by one and
 * activates up to three star objects. If the count beats the current song's stored stars, it
 * updates the stored value and saves song data. After 2 seconds it plays the hide animation.
 * RestartStars must reset the counter before a new round, or counts carry over.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stars_GUI : MonoBehaviour
{
	public GameObject star_1;

	public GameObject star_2;

	public GameObject star_3;

	public Image image_star_1;

	public Image image_star_2;

	public Image image_star_3;

	public Animator anim_star_1;

	public Animator anim_star_2;

	public Animator anim_star_3;

	private int count_stars;

	public void StarsInit()
	{
		count_stars++;
		if (count_stars >= 1)
		{
			star_1.SetActive(true);
		}
		if (count_stars >= 2)
		{
			star_2.SetActive(true);
		}
		if (count_stars == 3)
		{
			star_3.SetActive(true);
		}
		// The stored best only rises. With 2 stored, a count of 1 changes nothing, while a count
		// of 3 stores 3 and saves.
		if (Core.GetInstance().mc_Menu_GUI.listSongItems[Core.GetInstance().current_song_id].count_open_stars < count_stars)
		{
			Core.GetInstance().mc_Menu_GUI.listSongItems[Core.GetInstance().current_song_id].count_open_stars = count_stars;
			SaveManager.GetInstance().SM_setSongsData();
		}
		Invoke("DisablePanel", 2f);
	}

	public void RestartStars()
	{
		count_stars = 0;
	}

	private void DisablePanel()
	{
		// Only stars active when the delayed call fires get the "hide" trigger.
		if (star_1.activeSelf)
		{
			anim_star_1.SetTrigger("hide");
		}
		if (star_2.activeSelf)
		{
			anim_star_2.SetTrigger("hide");
		}
		if (star_3.activeSelf)
		{
			anim_star_3.SetTrigger("hide");
		}
	}

	public int GetCurrentStars()
	{
		return count_stars;
	}
}
