/*
 * Drives one song row in a Unity UI list. InitStars stores a star count and lights that many of
 * three star images. UpdateOpenStatus shows the active block and play button when isOpen is set,
 * or the passive block and buy button when it is not. isOpen is only read here, so callers set it
 * before calling UpdateOpenStatus.
 */
using UnityEngine;
using UnityEngine.UI;

public class SongItem : MonoBehaviour
{
	public int count_open_stars;

	public bool isOpen;

	public Text songName;

	public Text songDesc;

	public GameObject left_block_active;

	public GameObject left_block_passive;

	public GameObject play_btn;

	public GameObject buy_btn;

	public Image star_1;

	public Image star_2;

	public Image star_3;

	public void InitStars(int _count)
	{
		count_open_stars = _count;
		// All three stars are hidden first, so a count of 0 or one outside 1 to 3 shows none but
		// is still stored.
		star_1.enabled = false;
		star_2.enabled = false;
		star_3.enabled = false;
		if (_count == 1)
		{
			star_1.enabled = true;
		}
		else if (_count == 2)
		{
			star_1.enabled = true;
			star_2.enabled = true;
		}
		else if (_count == 3)
		{
			star_1.enabled = true;
			star_2.enabled = true;
			star_3.enabled = true;
		}
	}

	public void UpdateOpenStatus()
	{
		if (isOpen)
		{
			left_block_active.SetActive(true);
			left_block_passive.SetActive(false);
			play_btn.SetActive(true);
			buy_btn.SetActive(false);
		}
		else
		{
			left_block_active.SetActive(false);
			left_block_passive.SetActive(true);
			play_btn.SetActive(false);
			buy_btn.SetActive(true);
		}
	}
}
