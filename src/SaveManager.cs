/*
 * Keeps song menu state and a total score in PlayerPrefs and restores the menu on startup. Awake
 * stores the singleton and starts a coroutine that waits frame by frame until Core exists. It then
 * splits the saved songs string into records and copies each record onto the menu item at the same
 * index. SM_setSongsData writes the same format back, so reading and writing must agree on field
 * order and on the order of the item list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveManager : MonoBehaviour {
	private static SaveManager instance;


	public static SaveManager GetInstance(){
		return instance;
	}
		


	private void Awake()
	{
		instance = this;
		StartCoroutine(WaitForLoadAllClass());
	}

	private IEnumerator WaitForLoadAllClass()
	{
		
		while (true)
		{
			if(Core.GetInstance() != null)
				break;
			else
				yield return null;
		}
		
		string str_song = SM_getSongsData();
		
		string[] stringSeparators = new string[] {"^"};
		// Records are split on ^ and fields on ,. RemoveEmptyEntries drops the empty record after
		// the trailing ^ that SM_setSongsData writes. Fields are joined without escaping, so
		// parsing relies on names and descriptions containing neither character.
		string[] songs_datas = str_song.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
		
		for(int i = 0; i < songs_datas.Length ; i++)
		{
			
			stringSeparators = new string[] {","};
			string[] fields = songs_datas[i].Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
			
			// Record i fills menu item i, so the list needs at least as many items as there are
			// saved records.
			SongItem song = Core.GetInstance().mc_Menu_GUI.listSongItems[i];
			song.songName.text = fields[0];
			song.songDesc.text = fields[1];
			// Field 2 is the star count and field 3 the open flag. bool.Parse ignores case, so
			// both the lowercase true in the default string and the True written by ToString
			// parse.
			song.isOpen = bool.Parse(fields[3]);
			song.InitStars(int.Parse(fields[2]));
			song.UpdateOpenStatus();
		}
	}
	

	public int SM_getTotalScore()
	{
		return PlayerPrefs.GetInt("total_score", 0);
	}
	
	public void SM_setTotalScore(int _score)
	{
		PlayerPrefs.SetInt("total_score", _score);
	}
	
	
	
	public void SM_setSongsData()
	{
		string songs_data = string.Empty;
		List<SongItem> listSongItems = Core.GetInstance().mc_Menu_GUI.listSongItems;
		
		for(int i = 0; i < listSongItems.Count ; i++)
		{
			songs_data += listSongItems[i].songName.text + "," + listSongItems[i].songDesc.text + "," + listSongItems[i].count_open_stars + "," + listSongItems[i].isOpen.ToString();
			songs_data += "^";
		}
		
		PlayerPrefs.SetString("SongsData", songs_data);	
	}
	
	public string SM_getSongsData()
	{
		// This default applies until songs data has been saved once: every song starts with zero
		// stars, the first ten are open and the rest are locked.
		return PlayerPrefs.GetString("SongsData", "Complicated,Avril Lavigne Piano Cover,0,true" +
		                             "^Roar Piano Cover,Katy Perry,0,true" +
		                             "^Heathens Cover,Twenty one pilots,0,true" +
		                             "^Hello Piano Cover,Adele,0,true" +
		                             "^Counting Stars Cover,OneRepublic,0,true" +
		                             "^What Ive Done Cover,Linkin Park,0,true" +
		                             "^Sam Smith - La La La,Naughty Boy Cover,0,true" +
		                             "^Just Give Me A Reason,Pink Cover,0,true" +
		                             "^Let her go Cover,Passenger,0,true" +
		                             "^Super Mario,Piano Cover song,0,true"+
		                             "^Try Piano Cover,Pink,0,false"+
		                             "^Game Of Trones OST,Piano Cover song,0,false"+
		                             "^Pirates Of Caribian OST,Piano Cover song,0,false"+
		                             "^Sweet Dreams Cover,Marilyn Manson,0,false"+
		                             "^Smells like teen spirit ,Nirvana Piano cover,0,false"+
		                             "^Sub Pielea Mea Cover,Carla Dreams,0,false"+
		                             "^Pink Panter,Piano Cover,0,false"+
		                             "^Set fire to the rain Cover,Adele,0,false"+
		                             "^Happy New Year,Piano Cover,0,false"+
		                             "^How You Remind Me,Nickelback Piano Cover,0,false"+
		                             "^All About That Bass,Meghan Trainor Piano Cover,0,false"+
		                             "^Starlight Tutorial,Muse Piano Cover,0,false"+
		                             "^While Your Lips,Nightwish Piano Cover,0,false"+
		                             "^Smoke on the water,Deep Purple Piano Cover,0,false"+
		                             "^Someday,Nickelback Piano Cover,0,false"+
		                             "^Bad Blood,Taylor Swift Piano Cover,0,false"+
		                             "^Shake It Off,Taylor Swift Piano Cover,0,false");
	}
}
