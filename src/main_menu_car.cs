/*
 * Restores the saved music, sound and control-mode settings in Awake. The mute state picks each
 * audio button's normal style, and InGameGUI.control_modes receives the control mode. Start asks
 * the ads object for a banner. Every frame, Update moves this object forward, re-reads the saved
 * cash and lets Escape close the info view. check_ach reports saved achievements to the ads
 * object.
 */
using UnityEngine;

public class main_menu_car : MonoBehaviour
{
	public GUISkin skin;

	float native_width = 1280;
	float native_height = 800;
	public int[] track_prices;
	public Rect[] track_pricesR;
	public GameObject[] locations;
	public Texture2D logo;
	public Rect logoR;
	int location_index;
	bool is_location;
	int max_locations=1;

	public GUIStyle play_btn;
	public Rect play_btnR;

	public GUIStyle game_btn;
	public Rect game_btnR;
	bool is_game_mode;

	public static int game_mode;

	public GUIStyle rate_btn;
	public Rect rate_btnR;
	public GUIStyle sound_btn, music_btn;
	public Rect soundR, music_btnR;

//	desert & beach buttons
public GUIStyle desert;
	public Rect desertR;

	public  GUIStyle desert_night;
	public Rect desert_nightR;

	public GUIStyle beach;
	public Rect beachR;

	public GUIStyle beach_night;
	public Rect beach_nightR;

	public static int location_selected=0;

	public GUIStyle back;
	public Rect backR;

	public GUIStyle one_way, two_way;
	public Rect one_wayR, two_wayR;

	public Texture2D location_sel_bg;


	public 	Texture2D lock_tex;
	public Rect [] lock_texR;

	public GUIStyle buy_btn;
	public Rect buy_btnR;

	public Texture2D money_label;
	public Rect money_labelR;
	public Rect cash_label_textR;
	//---------------- main menu button buttons-----
	public GUIStyle leaderboard;
	public Rect leaderboardR;
	public GUIStyle ach;
	public Rect achR;
	public GUIStyle settings;
	public Rect settingsR;
	//---------------- settings -------------
	public Texture2D setting_bg;
	public Rect settings_bgR;
	bool is_car_seletion;
	bool is_settings;

	public  Texture2D [] control_modes;
	public Rect  control_mode;

	public GUIStyle set_back;
	public Rect set_backR;
	public GUIStyle set_next;
	public Rect set_nextR;
	public GUIStyle set_prev;
	public Rect set_prevR;

	//--------------quit-----------

	public Texture2D quit_bg;
	public Rect quit_bgR;
	public GUIStyle yes;
	public Rect yesR;
	public GUIStyle no;
	public Rect noR;
	bool is_quit;
	public GUIStyle quit_btn;
	public Rect quit_btnR;
//---------------------Info ---------------
	public GUIStyle info_btn;
		public Rect info_btnR;
	public Texture2D info;
	bool is_info;

	bool isMusicMute;
	//------Audio -----------
	bool isSoundMute;

	
	private GameObject ads_obj;
	int total_cash;

	int control_mode_index;
	float x_threshold;
	bool is_main=false;

	void Awake()
	{
		ads_obj  = GameObject.Find("GoogleMobileAdsObj");

		//for Music Sound
		if(PlayerPrefs.GetString("Music") == "yes")
		{
			// A saved "yes" means muted. A muted button shows its active style as normal, and an
			// unmuted one shows its focused style.
			isMusicMute = true;
			music_btn.normal = music_btn.active;
		}
		else
		{
			isMusicMute = false;
			music_btn.normal = music_btn.focused;
		}
		
		//For Sound Mute
		if(PlayerPrefs.GetString("Sound") == "yes")
		{
			isSoundMute = true;
			sound_btn.normal = sound_btn.active;
		}
		else
		{
			isSoundMute = false;
			sound_btn.normal = sound_btn.focused;
		}

		// PlayerPrefs.GetInt returns 0 for a missing key, so 0 means no mode was saved. It is
		// replaced by 1 and saved, and in both branches InGameGUI.control_modes gets the current
		// mode.
		control_mode_index = PlayerPrefs.GetInt("control_modes");
		
		if(control_mode_index==0)
		{
			control_mode_index = 1;
			InGameGUI.control_modes = control_mode_index;
			PlayerPrefs.SetInt("control_modes",1);
			
		}
		else
		{
			InGameGUI.control_modes = control_mode_index;
		}


	}

	// Use this for initialization
	void Start ()
	{

		if(GameObject.Find("GoogleMobileAdsObj"))
		{
			GameObject.Find("GoogleMobileAdsObj").SendMessage("ShowBanner");
		}

	}



	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(is_info)
			{
				is_info = false;
			}
		}
		// Moves this object forward 40 units per second. Re-reading user_cash each frame keeps
		// total_cash current with changes saved elsewhere.
		transform.Translate(0, 0, 40 * Time.deltaTime);
		total_cash = PlayerPrefs.GetInt("user_cash");
	}

	public void check_ach()
	{
		// Checks the saved flags for achievements 1 to 12 and sends the number of each one set to
		// 1 to the ads object found in Awake.
		for(int i = 1; i <= 12; i++)
		{
			if(PlayerPrefs.GetInt("ach_unlocked_"+i) == 1)
			{
				ads_obj.SendMessage("unlock_ach", i);
			}
		}
	}

}//main class
