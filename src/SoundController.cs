/*
 * Plays game sounds through Unity audio and note sounds through the AudioCenter plugin. Awake
 * publishes the static instance, restores the saved master volume and starts a coroutine. That
 * coroutine waits for AudioCenter, then loads each name in listNotesNames and maps it to a plugin
 * sound id. The PlayNote methods look names up in that map, so notes requested before loading
 * finishes are dropped. SoundSwitch toggles the volume between 0 and 1 and saves it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public enum SingleType
	{
		EXPLOSION,
		MENU_CLICK,
		GAMEOVER,
		FIGURE_PUT,
		FIGURE_TAKE,
		ROTATE,
		SHOW_LAMP,
		FIREWORK,
		LINE_EXPL
	}

	public AudioSource source_hand;

	public AudioSource source_second_hand;

	public List<AudioClip> list_explosion_clips;

	public AudioClip figure_put_clip;

	public AudioClip figure_take_clip;

	public AudioClip gameover_clip;

	public AudioClip menu_clip;

	public AudioClip rotate_clip;

	public AudioClip line_expl_clip;

	public AudioClip show_lamp;

	public AudioClip firework;

	public List<string> listNotesNames = new List<string>();

	public List<AudioClip> listNotesClips = new List<AudioClip>();

	public List<int> listNotesHash = new List<int>();

	/// <summary>
	/// Set in Awake; if several controllers wake, the last one wins.
	/// </summary>
	public static SoundController instance;

	private int sound_id;

	private Dictionary<string, int> mapNotesNameAtId = new Dictionary<string, int>();

	public static SoundController GetInstance()
	{
		return instance;
	}

	private void Awake()
	{
		instance = this;
		// Restores the value saved by SoundSwitch, defaulting to full volume on first run.
		AudioListener.volume = PlayerPrefs.GetFloat("AudioVolume", 1f);
		StartCoroutine(LoadPluginSound());
	}

	private System.Collections.IEnumerator LoadPluginSound()
	{
		// Polls once per frame until the plugin has an instance, because loadSound needs it.
		while (AudioCenter.instance == null)
		{
			yield return null;
		}
		foreach (string noteName in listNotesNames)
		{
			// Dictionary.Add throws on a duplicate name, which ends the coroutine and leaves the
			// remaining names unloaded.
			mapNotesNameAtId.Add(noteName, AudioCenter.loadSound(noteName));
		}
	}

	public void PlaySingle(SingleType _type)
	{
		switch (_type)
		{
		case SingleType.EXPLOSION:
			break;
		case SingleType.MENU_CLICK:
			// Every case below shares source_hand, and PlayOneShot lets the clips overlap rather
			// than cut each other off.
			source_hand.PlayOneShot(menu_clip);
			break;
		case SingleType.GAMEOVER:
			source_hand.PlayOneShot(gameover_clip);
			break;
		case SingleType.FIGURE_PUT:
			source_hand.PlayOneShot(figure_put_clip);
			break;
		case SingleType.FIGURE_TAKE:
			source_hand.PlayOneShot(figure_take_clip);
			break;
		case SingleType.ROTATE:
			source_hand.PlayOneShot(rotate_clip);
			break;
		case SingleType.SHOW_LAMP:
			source_hand.PlayOneShot(show_lamp);
			break;
		case SingleType.FIREWORK:
			source_hand.PlayOneShot(firework);
			break;
		case SingleType.LINE_EXPL:
			source_hand.PlayOneShot(line_expl_clip);
			break;
		}
	}

	public void PlayNoteHand(string _note_id)
	{
		// Null, empty, "U", "empty" and any id containing "(" count as no note and return
		// silently.
		if (string.IsNullOrEmpty(_note_id) || _note_id == "U" || _note_id == "empty" || _note_id.Contains("("))
		{
			return;
		}
		try
		{
			// An id not in the map throws KeyNotFoundException, and the empty catch swallows it,
			// so unknown or not-yet-loaded notes simply stay silent.
			AudioCenter.playSound(mapNotesNameAtId[_note_id], 0.8f);
		}
		catch
		{
		}
	}

	public void PlayNoteHand(List<string> _list_notes_id)
	{
		foreach (string _note_id in _list_notes_id)
		{
			// A placeholder id is skipped, and the notes after it in the list still play.
			if (string.IsNullOrEmpty(_note_id) || _note_id == "U" || _note_id == "empty" || _note_id.Contains("("))
			{
				continue;
			}
			try
			{
				AudioCenter.playSound(mapNotesNameAtId[_note_id], 0.8f);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Uses the same filter, map lookup and 0.8 volume as the single-note PlayNoteHand.
	/// </summary>
	public void PlayNoteSecondHand(string _note_id)
	{
		if (string.IsNullOrEmpty(_note_id) || _note_id == "U" || _note_id == "empty" || _note_id.Contains("("))
		{
			return;
		}
		try
		{
			AudioCenter.playSound(mapNotesNameAtId[_note_id], 0.8f);
		}
		catch
		{
		}
	}

	public void SoundSwitch()
	{
		// Only exactly 1 counts as on. Any other level, such as 0.5, switches to 1 rather than 0.
		if (AudioListener.volume == 1f)
		{
			AudioListener.volume = 0f;
			PlayerPrefs.SetFloat("AudioVolume", 0f);
		}
		else
		{
			AudioListener.volume = 1f;
			PlayerPrefs.SetFloat("AudioVolume", 1f);
		}
	}
}
