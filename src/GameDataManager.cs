/// <summary>
/// Keeps one GameData save record in a static instance, reading it from PlayerPrefs as JSON with
/// LitJson and writing it back the same way, and fires the optional static LoadEnd and SaveEnd
/// callbacks after each load and save. It also holds a static story-finished flag and a boot page.
/// SetStoryReadEnd sets that flag, records progress for the selected character and story category
/// in the loaded record, then saves it. LoadData has to run before SetStoryReadEnd or IsGameData,
/// because both read the record that load creates.
/// </summary>
public class GameDataManager {
	public string	key = "game_data";

	// ゲームデータのロードが終わった
	public static System.Action<GameData>	LoadEnd = null;

	// ゲームデータのセーブが終わった
	public static System.Action<GameData>	SaveEnd = null;

	GameData	m_pGameData = null;
	private GameDataManager() {
		m_pGameData = null;
    }
	static GameDataManager s_pInstance = new GameDataManager();

	/// <summary>
	/// The page chosen at startup; it is the main page until BootPage is set.
	/// </summary>
	static PageController.ePage	s_eBootPage = PageController.ePage.MainPage;

	void load() {
		string u_strGameData = UnityEngine.PlayerPrefs.GetString( key, string.Empty );

		// A missing key returns the empty default, which starts a fresh GameData instead of
		// parsing.
		if( u_strGameData == string.Empty ) {
			m_pGameData = new GameData();

        } else {
			m_pGameData = LitJson.JsonMapper.ToObject<GameData>( u_strGameData );
        }

		// LoadEnd receives the record whether it was just created or parsed, and its handlers run
		// synchronously inside this call.
		if( LoadEnd != null ) {
			LoadEnd( m_pGameData );
        }
    }

	/// <summary>
	/// If no record has been loaded, nothing is written, but SaveEnd still fires and receives null.
	/// </summary>
	void save() {
		if( m_pGameData != null ) {
			string u_strGameData = LitJson.JsonMapper.ToJson( m_pGameData );

			// An empty JSON result leaves the stored value unchanged.
			if( u_strGameData != string.Empty ) {
				UnityEngine.PlayerPrefs.SetString( key, u_strGameData );
			}
		}

		if( SaveEnd != null ) {
			SaveEnd( m_pGameData );
		}
	}
	/// <summary>
	/// ゲームデータをロードする
	/// </summary>
	static public void LoadData() {
		s_pInstance.load();
    }

	/// <summary>
	/// ゲームデータをセーブする
	/// </summary>
	static public void SaveData() {
		s_pInstance.save();
    }

	///<summary>
	/// ストーリー終了フラグ(singleton)
	/// </summary>
	static bool	s_bStoryReadEnd = false;

    static public bool IsStoryReadEnd() {
		return s_bStoryReadEnd;
    }
	static public void ResetStoryReadEnd(){
		s_bStoryReadEnd = false;
	}
	/// <summary>
	/// Progress indices only move forward: each branch stores GameManager.SelectedStoryIndex only
	/// when it is larger than the saved index, so replaying an earlier story keeps the furthest
	/// point reached.
	/// </summary>
	static public void SetStoryReadEnd(){
		s_bStoryReadEnd = true;

		if (s_pInstance == null) {
			return ;
		}

		GameData u_pGameData = s_pInstance.m_pGameData;

		// The outer switch picks the record's selected character and the inner one its story
		// category; a value with no case changes nothing, but the record is still saved.
		switch(u_pGameData.selected_charactor){
		case GameManager.eCharactor.Kaji:
			switch(u_pGameData.selected_story){
			case GameManager.eStoryCategory.Main:				
				if (u_pGameData.kaji_story_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kaji_story_index = GameManager.SelectedStoryIndex;
				}   
				// Unlocks a still when the reached main-story index is listed in
				// GameManager.KAJI_STILL_NUM, and the position found picks the flag; for example,
				// a match at position 2 sets kaji_still_3. IndexOf returns -1 when the index is
				// not listed, and only positions 0 to 4 have a flag here.
				int kaji_still_index = System.Array.IndexOf (GameManager.KAJI_STILL_NUM, u_pGameData.kaji_story_index);
				if(kaji_still_index>=0){   
					switch(kaji_still_index){
					case 0:
						u_pGameData.kaji_still_1 = true;
						break;
					case 1:
						u_pGameData.kaji_still_2 = true;
						break;
					case 2:
						u_pGameData.kaji_still_3 = true;
						break;
					case 3:
						u_pGameData.kaji_still_4 = true;
						break;
					case 4:
						u_pGameData.kaji_still_5 = true;
						break;
					}
				}
				break;

			case GameManager.eStoryCategory.Another1:
				if (u_pGameData.kaji_another_story_1_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kaji_another_story_1_index = GameManager.SelectedStoryIndex;
				}                  
				break;

			case GameManager.eStoryCategory.Another2:
				if (u_pGameData.kaji_another_story_2_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kaji_another_story_2_index = GameManager.SelectedStoryIndex;
                }                  
				break;

			case GameManager.eStoryCategory.Another3:
				if (u_pGameData.kaji_another_story_3_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kaji_another_story_3_index = GameManager.SelectedStoryIndex;
				}                    
				break;

            case GameManager.eStoryCategory.Extra:
				// Extra stories count completions instead of keeping a maximum, so each call adds
				// one whatever SelectedStoryIndex is.
				u_pGameData.kaji_extra_story_index++;
				break;

			}
			break;
		case GameManager.eCharactor.Kuryu:
			switch(u_pGameData.selected_story){
			case GameManager.eStoryCategory.Main:
				if (u_pGameData.kuryu_story_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kuryu_story_index = GameManager.SelectedStoryIndex;
				}
				// This is the same lookup as above, with six still flags for positions 0 to 5.
				int kuryu_still_index = System.Array.IndexOf (GameManager.KURYU_STILL_NUM, u_pGameData.kuryu_story_index);

				if(kuryu_still_index>=0){
					switch(kuryu_still_index){
					case 0:
						u_pGameData.kuryu_still_1 = true;
						break;
					case 1:
						u_pGameData.kuryu_still_2 = true;
						break;
					case 2:
						u_pGameData.kuryu_still_3 = true;
						break;
					case 3:
						u_pGameData.kuryu_still_4 = true;
						break;
					case 4:
						u_pGameData.kuryu_still_5 = true;
						break;
					case 5:
						u_pGameData.kuryu_still_6 = true;
						break;
					}
				}
				break;
				
			case GameManager.eStoryCategory.Another1:
				if (u_pGameData.kuryu_another_story_1_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kuryu_another_story_1_index = GameManager.SelectedStoryIndex;
				}
				break;
			case GameManager.eStoryCategory.Another2:
				if (u_pGameData.kuryu_another_story_2_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kuryu_another_story_2_index = GameManager.SelectedStoryIndex;
				}
				break;
			case GameManager.eStoryCategory.Another3:
				if (u_pGameData.kuryu_another_story_3_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kuryu_another_story_3_index = GameManager.SelectedStoryIndex;
				}
				break;
            case GameManager.eStoryCategory.Extra:
				u_pGameData.kuryu_extra_story_index++;
				break;
			
			}
			break;
		case GameManager.eCharactor.Kurosaki:
			switch(u_pGameData.selected_story){
			case GameManager.eStoryCategory.Main:
					if (u_pGameData.kurosaki_story_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kurosaki_story_index = GameManager.SelectedStoryIndex;
				}
				int kurosaki_still_index = System.Array.IndexOf (GameManager.KUROSAKI_STILL_NUM, u_pGameData.kurosaki_story_index);

				if(kurosaki_still_index>=0){
					switch(kurosaki_still_index){
					case 0:
						u_pGameData.kurosaki_still_1 = true;
						break;
					case 1:
						u_pGameData.kurosaki_still_2 = true;
						break;
					case 2:
						u_pGameData.kurosaki_still_3 = true;
						break;
					case 3:
						u_pGameData.kurosaki_still_4 = true;
						break;
					case 4:
						u_pGameData.kurosaki_still_5 = true;
						break;
					case 5:
						u_pGameData.kurosaki_still_6 = true;
						break;
					}
				}
				break;
				
			case GameManager.eStoryCategory.Another1:
				if (u_pGameData.kurosaki_another_story_1_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kurosaki_another_story_1_index = GameManager.SelectedStoryIndex;
				}
				break;
			case GameManager.eStoryCategory.Another2:
				if (u_pGameData.kurosaki_another_story_2_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kurosaki_another_story_2_index = GameManager.SelectedStoryIndex;
				}
				break;
			case GameManager.eStoryCategory.Another3:
				if (u_pGameData.kurosaki_another_story_3_index < GameManager.SelectedStoryIndex) {
					u_pGameData.kurosaki_another_story_3_index = GameManager.SelectedStoryIndex;
				}
				break;
            case GameManager.eStoryCategory.Extra:
				u_pGameData.kurosaki_extra_story_index++;
				break;			
			}
			break;
		}

		// Writes the updated record right away, which also fires SaveEnd.
		SaveData ();
	}
	static public GameData GameDatas {
		get {
            if ( s_pInstance == null ) {
				return null;
            }
			return s_pInstance.m_pGameData;
        }
    }

	static public bool IsGameData {
		get {
			return !(s_pInstance.m_pGameData == null);
		}
	}

	static public PageController.ePage	BootPage {
		get {
			return s_eBootPage;
		}
        set {
			s_eBootPage = value;
        }
    }
}
