/*
 * Downloads banner data and a team name from remote text files. Awake publishes the instance and
 * appends os_type and accaunt_type to the base URLs, so Init must run after Awake. Init starts
 * both downloads. Each instruction row matching this app and OS becomes a BunnerData and starts
 * its own icon download. Each icon download fills in the sprite and then asks the menu to refresh
 * its banners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BunnerData
{
	public string icon_url;

	public string game_url;

	public string version;

	public Sprite icon_sprite;
}
public class URLController : MonoBehaviour
{
	private static URLController instance;

	[HideInInspector]
	public string team_name = string.Empty;

	[HideInInspector]
	public List<BunnerData> listBunnerDatas = new List<BunnerData>();

	public string url_instruction = "http://game-data.example/ArcadeTapTapBunnerInstruction_";

	public string url_team_name = "http://game-data.example/ArcadeTapTapName_";

	public string application_id;

	public string os_type;

	public string accaunt_type;

	public static URLController GetInstance()
	{
		return instance;
	}

	private void Awake()
	{
		instance = this;
		// Concatenation happens once per Awake, so the inspector values act as prefixes.
		url_instruction += os_type;
		url_team_name += accaunt_type;
	}

	public void Init()
	{
		StartCoroutine(LoadInstruction());
		StartCoroutine(LoadTeamName());
	}

	private IEnumerator LoadTeamName()
	{
		WWW www = new WWW(URLAntiCacheRandomizer(url_team_name));
		yield return www;
		// team_name keeps its previous value when the request fails or returns empty text.
		if (string.IsNullOrEmpty(www.error) && www.text != string.Empty)
		{
			team_name = www.text;
		}
	}

	private IEnumerator LoadInstruction()
	{
		WWW www = new WWW(URLAntiCacheRandomizer(url_instruction));
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			yield break;
		}
		// Rows are split on newlines and fields on "^". A row needs exactly five fields:
		// application id, version, OS type, icon URL and game URL. For example, "A^1^X^i^g"
		// matches when application_id is "A" and os_type is "X". Empty fields are removed before
		// counting, so a row with an empty field is skipped.
		string[] lines = www.text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		string[] separator = new string[] { "^" };
		foreach (string line in lines)
		{
			string[] parts = line.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 5 && parts[0] == application_id && parts[2] == os_type)
			{
				BunnerData bunnerData = new BunnerData();
				bunnerData.icon_url = parts[3];
				bunnerData.game_url = parts[4];
				bunnerData.version = parts[1];
				listBunnerDatas.Add(bunnerData);
				StartCoroutine(LoadTextureBunner(bunnerData.icon_url));
			}
		}
	}

	private IEnumerator LoadTextureBunner(string _url)
	{
		WWW www = new WWW(_url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// Every entry sharing this icon URL gets the same sprite, built from the whole texture
			// with its pivot at the bottom-left corner.
			foreach (BunnerData bunnerData in listBunnerDatas)
			{
				if (bunnerData.icon_url == _url)
				{
					bunnerData.icon_sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2(0f, 0f));
				}
			}
		}
		// Banners are refreshed after each icon request, including failed ones, so entries without
		// a sprite may be shown.
		if (Core.GetInstance() != null)
		{
			Core.GetInstance().mc_Menu_GUI.UpdateBunners();
		}
	}

	private string URLAntiCacheRandomizer(string url)
	{
		// Appends "?p=" and two random integers written back to back, giving a different URL on
		// each call. For example, 1234567 and 42 give "?p=123456742". The int Range upper bounds
		// are exclusive.
		return url + "?p=" + Random.Range(1000000, 8000000) + Random.Range(10, 8000);
	}
}
