/*
 * Runs the falling-tile play field. It splits the screen into four lanes, then feeds a song's
 * first-hand notes one at a time into tiles taken from a pool, stacking each tile above the
 * previous one in a random lane that avoids recent lanes. Update sends taps on Note colliders to
 * their tile and ends the game on a tap that hits any other collider. While isPlayGame is set, it
 * also ends the game when an unused tile reaches the bottom edge. StartGenerate must load a song
 * before MoveUpNode runs, and when the song runs out it loops in arcade mode with rising speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayMap : MonoBehaviour {
	[HideInInspector]
	public bool isPlayGame;
	[HideInInspector]
	public bool isGenerateSong = false;
	[HideInInspector]
	public bool isArcadaMode;

	public List<Sprite>listPokemonsSprites = new List<Sprite>();

	public List<NodeData> listNodesBuffer = new List<NodeData>();
	/// <summary>
	/// Tiles currently placed, oldest first. InstanceNode appends each new tile at the end, so the
	/// tile placed before it sits at Count - 2.
	/// </summary>
	public List<NodeData> listNodesInWork = new List<NodeData>();

	[HideInInspector]
	public List<float> listWayPositions = new List<float>();
	[HideInInspector]
	public float size_scale_node = 1f;


	/// <summary>
	/// Verses keyed by index. Keys 0 up to Count - 1 are read directly, so the keys must run
	/// contiguously from 0.
	/// </summary>
	private Dictionary<int ,VerseOf> listSongNotes = new Dictionary<int, VerseOf>();

	[HideInInspector]
	public string baseBeats = "0.5";

	private int last_pos_in_song = 0;
	private int last_pos_in_vert = 0;

	private NodeData select_nodeData; //Храним выделеный нод

	//Для отображения звезд во время игры с мелодией
	private int step_to_stars;
	private int curent_iterator_for_stars;

	private float acrade_accelerator = 0;

	public int ads_iteraor;

	/// <summary>
	/// Length of the current run of consecutive M_0.5 tiles, used to lay them out in pairs.
	/// </summary>
	private int count_m_code = 0;



	private void Awake()
	{
		
	}

	private void Start () {
		InitSizeGame();

	}

	private void Update () {
		if(!isGenerateSong)
			return;
		

		if(Input.touchCount > 0 )
		{
			Touch[] allTaps = Input.touches;
			for(int i = 0; i < allTaps.Length ; i++)
			{
				if(Input.GetTouch(i).phase != TouchPhase.Began)
						continue;
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(allTaps[i].position);

				int layer_mask = 256; 
				RaycastHit2D hit_point = Physics2D.Raycast(new Vector2(worldPoint.x, worldPoint.y), Vector2.zero, 0, layer_mask);

				// A tap that hits nothing returns from Update, which also skips the missed-tile
				// check below for this frame.
				if(hit_point.collider == null)
					return;
				
				if(hit_point.collider.CompareTag("Note"))
				{
					NodeData _nd = hit_point.collider.GetComponent<NodeData>();

					// Comparing against the last selected tile stops a second tap on the same tile
					// from calling MouseClick again.
					if(_nd != null && select_nodeData != _nd )
					{
						select_nodeData = _nd;
						select_nodeData.MouseClick();
					}
				}
				else
				{
					GameObject.Instantiate(Core.GetInstance().effect_finger_miss, worldPoint, Quaternion.identity);
					GameOver();
					return;
				}
			}
		}

	
		if(isPlayGame)
		{
			Vector2 currPos = new Vector2(0, 0);
			// Screen point (0,0) is the bottom-left corner, so the ray runs rightwards along the
			// bottom edge of the view for 100 world units.
			Vector3 worldPoint = Camera.main.ScreenToWorldPoint(currPos);
			
			int layer_mask = 256; 

			RaycastHit2D[] hit_points = Physics2D.RaycastAll(new Vector2(worldPoint.x, worldPoint.y), Vector2.right, 100, layer_mask);
			if(hit_points.Length == 0)
				return;
			
			foreach(RaycastHit2D point in hit_points)
			{
				NodeData _nd = point.collider.GetComponent<NodeData>();

				if(_nd != null)
				{
					// A tile crossing the bottom edge with isUse still false was missed, and the
					// first one found ends the game.
					if(!_nd.isUse)
					{
						GameObject.Instantiate(Core.GetInstance().effect_note_miss, new Vector2(_nd.tr.position.x, worldPoint.y), Quaternion.identity);
						GameOver();
						break;
					}
				}
			}

		}				

	}

	public void GameOver()
	{
		SoundController.GetInstance().PlaySingle(SoundController.SingleType.GAMEOVER);
		Core.GetInstance().endless.SetActive(false);
		// Cancelling here keeps a pending endless banner from appearing after the game has ended.
		CancelInvoke("EndlessEnable");
		Core.GetInstance().mc_MoveCamera.Stop();
		isGenerateSong = false;
		Invoke("WaitToGameOver",2f);
	
	}
	void WaitToGameOver()
	{		
		Core.GetInstance().mc_GameOver_GUI.gameObject.SetActive(true);
		Core.GetInstance().mc_GameOver_GUI.InitGameOver();
		Invoke ("IntersistentShowAtWait",0);
	}
	public void IntersistentShowAtWait()
	{
		// Counts game overs: the counter goes to 1, then to 2, which resets it to 0 and shows an
		// interstitial, so an ad appears on every second game over.
		ads_iteraor++;
		if (ads_iteraor > 1) {
			ads_iteraor = 0;
			GoogleAdMobManager.GetInstance().ShowInterstitialAd();
		}
		
	}


	public void Restart()
	{
		ClearMap();
		StartGenerate();

	}

	public void ClearMap()
	{
		Core.GetInstance().mc_MoveCamera.ReposCamera();

		while(listNodesInWork.Count > 0)
		{
			DestroyNode(listNodesInWork[0]);

		}

	}




	private void InitSizeGame()
	{

		// Each lane is a quarter of the screen and cell_width is half a lane, so the odd multiples
		// 1, 3, 5 and 7 below are lane centres; on a 1080-pixel-wide screen they fall at 135, 405,
		// 675 and 945.
		float row_width = Screen.width / 4f;
		float cell_width = row_width / 2;
	
		
		Vector3 pointAB =  Camera.main.ScreenToWorldPoint(new Vector3(row_width, 0, 0));
		Vector3 pointA =  Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
		// Scale follows the world width of one lane: scale = 1.1 * laneWidth / 1.465, so a lane
		// 1.465 units wide gives a scale of 1.1.
		float density_screen = (pointAB.x - pointA.x) * 100 / 1.465f;
		size_scale_node = 1.1f * density_screen/ 100;
		Vector3 point1 =  Camera.main.ScreenToWorldPoint(new Vector3(cell_width, 0, 0));
		listWayPositions.Add(point1.x);
		point1 =  Camera.main.ScreenToWorldPoint(new Vector3(cell_width * 3, 0, 0));
		listWayPositions.Add(point1.x);
		point1 =  Camera.main.ScreenToWorldPoint(new Vector3(cell_width * 5, 0, 0));
		listWayPositions.Add(point1.x);
		point1 =  Camera.main.ScreenToWorldPoint(new Vector3(cell_width * 7, 0, 0));
		listWayPositions.Add(point1.x);
		
		Transform borderBg = Core.GetInstance().mc_MoveCamera.listBgs_borders_1[0];
		borderBg.gameObject.SetActive(false);
		borderBg.position = new Vector3(pointAB.x, borderBg.position.y, borderBg.position.z);
		borderBg = Core.GetInstance().mc_MoveCamera.listBgs_borders_1[2];
		borderBg.gameObject.SetActive(false);
		borderBg.position = new Vector3(-pointAB.x, borderBg.position.y, borderBg.position.z);
		borderBg = Core.GetInstance().mc_MoveCamera.listBgs_borders_1[1];
		borderBg.gameObject.SetActive(false);	
		
	
	}

	public void StartGenerate()
	{
		Transform borderBg = Core.GetInstance().mc_MoveCamera.listBgs_borders_1[0];
		borderBg.gameObject.SetActive(true);
		borderBg = Core.GetInstance().mc_MoveCamera.listBgs_borders_1[2];
		borderBg.gameObject.SetActive(true);
		borderBg = Core.GetInstance().mc_MoveCamera.listBgs_borders_1[1];
		borderBg.gameObject.SetActive(true);
	
		last_pos_in_song = 0;
		last_pos_in_vert = 0;
		select_nodeData = null;
		isGenerateSong = true;	
		isArcadaMode = false;
		acrade_accelerator = 0; 
		Core.GetInstance().endless.SetActive(false);
		
		listSongNotes = SongController.GetSong(Core.GetInstance().current_song_id);
	
		
		int max_notes = 0;
		foreach ( var pair in listSongNotes ){
			max_notes += pair.Value.listFirstHand.Count;
		}
		// Stars come up about once per third of the song; with 30 first-hand notes, integer
		// division gives 10, and InitNodeInGame shows the stars after 15 tiles.
		step_to_stars = max_notes / 3;
		curent_iterator_for_stars = 0;
		
		Core.GetInstance().mc_MoveCamera.SetSpeedBeats(listSongNotes[last_pos_in_vert].speed);

		Core.GetInstance().mc_Stars_GUI.RestartStars();
		
		// Ten tiles are placed up front, and MoveUpNode then places one new tile for each tile it
		// removes, so the count stays steady.
		for(int i = 0; i < 10; i++)
		{
			InitNodeInGame();
		}

	
	}

	public void MoveUpNode(NodeData _nd = null)
	{
		if(_nd == null)
		{
			DestroyNode(listNodesInWork[0]);
		}
		else
		{
			DestroyNode(_nd);
		}

		InitNodeInGame();
	}

	void EndlessDisable()
	{
		Core.GetInstance().endless.SetActive(false);
	}

	void EndlessEnable()
	{
		Core.GetInstance().endless.SetActive(true);
		Invoke("EndlessDisable", 1f);
	}



	private void InitNodeInGame() //Генерирует блоки для 1-вой руки
	{
		if(last_pos_in_vert < listSongNotes.Count && listSongNotes[last_pos_in_vert].listFirstHand.Count == last_pos_in_song ) 
		{
			last_pos_in_song = 0;
			last_pos_in_vert++;
		}
		// Once the song wraps around, this same call starts again from verse 0 in endless mode.
		if(last_pos_in_vert == listSongNotes.Count)//если песня закончилась, начать играть заново
		{
			last_pos_in_vert = 0;
			last_pos_in_song = 0;
			isArcadaMode = true;
			Invoke("EndlessEnable", 4f);
		}

		baseBeats = listSongNotes[last_pos_in_vert].baseBeats;
		// The pool key joins the note code and the verse's beat string; for example, code M with
		// baseBeats 0.5 gives M_0.5.
		NodeData nd = InstanceNode(listSongNotes[last_pos_in_vert].listFirstHand[last_pos_in_song].cod + "_" + baseBeats );//запрашиваем ноду по имени, length_nodeId это имя пула, способ оптимизции

		if(nd.cod_id == "M_0.5" || nd.cod_id == "L_0.5" || nd.cod_id == "M_0.25")
			nd.spr.sprite = listPokemonsSprites[UnityEngine.Random.Range(0, listPokemonsSprites.Count)];
	
			
		float numY = -1;
		int exlusiv_rand1 = 0;
		int exlusiv_rand2 = 0;
		// The new tile is already in the list, so Count > 1 means a previous tile exists at Count
		// - 2.
		if(listNodesInWork.Count > 1)   //если это не первая нода
		{
			NodeData _nd = listNodesInWork[listNodesInWork.Count - 2]; //достаем последнюю ноду
			numY = _nd.top_point.position.y; //получаем ее верхнюю точку для привязки следующей ноды
			exlusiv_rand1 = _nd.way; //получаем полосу последней ноды, чтобы не было одинаковых нод
			exlusiv_rand2 = _nd.way;
			
			if(nd.cod_id == "M_0.5")
			{
				count_m_code ++;
			}
			if(nd.cod_id != "M_0.5")
				count_m_code = 0;
			
			// Consecutive M_0.5 tiles are laid out in pairs. For a run M, M, M, M the count goes
			// 1, 2, 3, 2: the second tile sits level with the first, the third resets the count to
			// 1 and goes on top, and the fourth sits level with the third. The lane two back is
			// also excluded, so the two tiles of a pair use different lanes.
			if(_nd.cod_id == "M_0.5" && nd.cod_id == "M_0.5")//если предыдущие ноды были покемоны, то привязывать к нижней точке, а не верхней
			{
				if(count_m_code != 3)
				{
					numY = _nd.tr.position.y;
				}
				else
				{
					count_m_code = 1;
				}
				if(listNodesInWork.Count  > 2)
				{
					NodeData _nd2 = listNodesInWork[listNodesInWork.Count - 3];
					exlusiv_rand2 = _nd2.way;
				}
			}
			
			// A non-M tile that follows an M_0.5 tile also avoids the lane of the tile two back,
			// which keeps it off both tiles of a preceding pair.
			if(listNodesInWork.Count > 2 && _nd.cod_id == "M_0.5" && nd.cod_id != "M_0.5" )//в любом случае убираем полосу предидущего пропущенного покемона
			{
				NodeData _nd2 = listNodesInWork[listNodesInWork.Count - 3];
				exlusiv_rand2 = _nd2.way;
			}
		}
		
		
		
		int rand_way =  GetRandomWay(exlusiv_rand1, exlusiv_rand2);
		nd.way = rand_way;
		nd.tr.position = new Vector3(listWayPositions[rand_way],numY , nd.tr.position.z);
		nd.mc_Note = listSongNotes[last_pos_in_vert].listFirstHand[last_pos_in_song];
		nd.InithandPoints();
		
		last_pos_in_song ++;
		
		
		curent_iterator_for_stars ++;
		// && binds tighter than ||, so this reads as (enough tiles and not arcade) or (arcade and
		// fewer than 3 stars); in arcade mode the stars are re-initialised on every tile until
		// three are held.
		if(curent_iterator_for_stars >= step_to_stars + 5 && !isArcadaMode || (isArcadaMode && Core.GetInstance().mc_Stars_GUI.GetCurrentStars() < 3 )  )
		{
			curent_iterator_for_stars = 0;
			Core.GetInstance().mc_Stars_GUI.gameObject.SetActive(true);
			Core.GetInstance().mc_Stars_GUI.StarsInit();
		}
		
		if(isArcadaMode )
		{
			// Each tile placed in arcade mode adds 0.02 to the speed; for example, 50 tiles add
			// 1.0 to the verse speed.
			acrade_accelerator += 0.02f;
			Core.GetInstance().mc_MoveCamera.SetSpeedBeats(listSongNotes[last_pos_in_vert].speed + acrade_accelerator);
		}

		

	}

	private NodeData InstanceNode(string _length_id) //метод берет из буфера нужный нод
	{
		if(_length_id == "U_" + baseBeats)
			_length_id = "L_" + baseBeats;

		NodeData _nd = null;
		// With no break, the last matching tile in the buffer wins. If nothing matches, null is
		// returned, so the pool must hold an idle tile for every code the song uses.
		foreach(NodeData node in listNodesBuffer)
		{
			if(node.cod_id == _length_id)
			{
				_nd = node;
			}
		}

		if(_nd != null)
		{
			_nd.tr.localScale = new Vector3 (size_scale_node, size_scale_node, size_scale_node);//размер нода
			listNodesBuffer.Remove(_nd);
			listNodesInWork.Add(_nd);
		}

		return _nd;
	}

	private void DestroyNode(NodeData _nd) //убирает ноду из работы на край камеры и делает ввисибл
	{
		listNodesInWork.Remove(_nd);
		listNodesBuffer.Add(_nd);
		_nd.tr.position = new Vector3(-7f , 0 , _nd.tr.position.z);//убираем ноду на жопу
		if(_nd.cod_id == "L_0.5" || _nd.cod_id == "M_0.5" || _nd.cod_id == "M_0.25" )
		{
			_nd.single_hide.Reset();
			_nd.single_hide.enabled = false;
		}
		
		
		_nd.isUse = false;
	}

	
	private int GetRandomWay(int _exlusiv, int _exlusiv2)
	{ 
		List<int> rand = new List<int>();
		// Two different exclusions leave two lanes and two equal ones leave three; the first tile
		// passes 0 and 0, so it never lands in lane 0.
		for(int i = 0; i < 4 ; i++)//исключает полосу предидущей ноды
		{
			if(i != _exlusiv && i != _exlusiv2)
				rand.Add(i);
		}
		int random = rand[UnityEngine.Random.Range(0, rand.Count)];
		return random;
	}
	public float GetAccelerator(){
		return acrade_accelerator;
	}
}
