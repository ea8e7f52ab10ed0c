/*
 * Picks which exported scenario set and setting data to run from the saved game data, hands them
 * to the engine starter, then drives the start and end of play. Awake turns the selected story
 * category, character and release flags into an eStoryType. It does this at once when game data is
 * already loaded, or lets the load-complete event do the rest. OnGameDataLoadEnd maps that value
 * to one scenario array and its setting data and initializes the engine with them. A coroutine
 * started in Start waits for the fade and engine boot, copies player names and options into the
 * engine, opens the title, and on scenario end records reading and loads the "main" scene.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Utage;

/// <summary>
/// デモ用のタイトル
/// </summary>
[AddComponentMenu("Utage/TemplateUI/Title")]
public class UtageUguiBoot : UguiView
{
	/// <summary>
	/// ゲーム起動時に表示するデモの種類
	/// </summary>
	public enum eStoryType
	{
		/// <summary>
		/// Values are implicit after prologue = 0, so each entry's number is its position: kaji
		/// entries run 1 to 9, kuryu 10 to 18 and kurosaki 19 to 27; inserting or reordering
		/// entries shifts every later number.
		/// </summary>
		prologue = 0 ,

		/// <summary>
		/// Each character block has the same nine-entry shape: main story and its free variant,
		/// three another-story pairs, then one extra story with no free variant.
		/// </summary>
		kaji_story ,
		kaji_story_free ,
		kaji_another_story_1 ,
		kaji_another_story_1_free ,
		kaji_another_story_2 ,
		kaji_another_story_2_free ,
		kaji_another_story_3 ,
		kaji_another_story_3_free,
		kaji_extra_story ,

		kuryu_story ,
		kuryu_story_free ,
		kuryu_another_story_1 ,
		kuryu_another_story_1_free ,
		kuryu_another_story_2 ,
		kuryu_another_story_2_free ,
		kuryu_another_story_3 ,
		kuryu_another_story_3_free,
		kuryu_extra_story ,

		kurosaki_story ,
		kurosaki_story_free ,
		kurosaki_another_story_1 ,
		kurosaki_another_story_1_free ,
		kurosaki_another_story_2 ,
		kurosaki_another_story_2_free ,
		kurosaki_another_story_3 ,
		kurosaki_another_story_3_free,
		kurosaki_extra_story ,
    }

    /// <summary>
    /// エンジン
    /// </summary>
    [SerializeField]
    AdvEngine engine;
    /// <summary>
    /// Returns the serialized engine, or on first use finds one in the scene and stores it in the
    /// field, so later reads of the field see the same instance.
    /// </summary>
    public AdvEngine Engine { get { return engine ?? (engine = FindObjectOfType<AdvEngine>()); } }

    /// <summary>
    /// フエードイン用の黒塗りパネル
    /// </summary>
    public UguiFadeTextureStream fadeTextureStream;

    /// <summary>
    /// 開始時にエンジンがオープンするタイトル
    /// </summary>
    public UtageUguiTitle title;

    /// <summary>
    /// Receives the engine, the chosen setting data and the chosen scenario array in
    /// OnGameDataLoadEnd; it is called there without a null check, so it has to be assigned in the
    /// inspector.
    /// </summary>
    public AdvEngineStarter AdvEngineStarterCom;

    //
    // 各キャラクターごとの選択エリア登録一覧
    //
    public AdvScenarioDataExported[] PrologueData;

    /// <summary>
    /// Scenario arrays per character and story slot; OnGameDataLoadEnd picks exactly one of these,
    /// or PrologueData, by m_eCurStory, and the _Free arrays are the ones used when the matching
    /// release flag is false.
    /// </summary>
    public AdvScenarioDataExported[] Kaji_StoryData;
    public AdvScenarioDataExported[] Kaji_StoryData_Free;
    public AdvScenarioDataExported[] Kaji_AnotherStoryData1;
    public AdvScenarioDataExported[] Kaji_AnotherStoryData1_Free;
    public AdvScenarioDataExported[] Kaji_AnotherStoryData2;
    public AdvScenarioDataExported[] Kaji_AnotherStoryData2_Free;
    public AdvScenarioDataExported[] Kaji_AnotherStoryData3;
    public AdvScenarioDataExported[] Kaji_AnotherStoryData3_Free;
    public AdvScenarioDataExported[] Kaji_ExtraStoryData;

    public AdvScenarioDataExported[] Kuryu_StoryData;
    public AdvScenarioDataExported[] Kuryu_StoryData_Free;
    public AdvScenarioDataExported[] Kuryu_AnotherStoryData1;
    public AdvScenarioDataExported[] Kuryu_AnotherStoryData1_Free;
    public AdvScenarioDataExported[] Kuryu_AnotherStoryData2;
    public AdvScenarioDataExported[] Kuryu_AnotherStoryData2_Free;
    public AdvScenarioDataExported[] Kuryu_AnotherStoryData3;
    public AdvScenarioDataExported[] Kuryu_AnotherStoryData3_Free;
    public AdvScenarioDataExported[] Kuryu_ExtraStoryData;

    public AdvScenarioDataExported[] Kurosaki_StoryData;
    public AdvScenarioDataExported[] Kurosaki_StoryData_Free;
    public AdvScenarioDataExported[] Kurosaki_AnotherStoryData1;
    public AdvScenarioDataExported[] Kurosaki_AnotherStoryData1_Free;
    public AdvScenarioDataExported[] Kurosaki_AnotherStoryData2;
    public AdvScenarioDataExported[] Kurosaki_AnotherStoryData2_Free;
    public AdvScenarioDataExported[] Kurosaki_AnotherStoryData3;
    public AdvScenarioDataExported[] Kurosaki_AnotherStoryData3_Free;
    public AdvScenarioDataExported[] Kurosaki_ExtraStoryData;
    
    /// <summary>
    /// Setting data matched by name to the scenario arrays above; for every story type the array
    /// and setting data of the same name are selected together.
    /// </summary>
    public AdvSettingDataManager PrologueSettingData;

    public AdvSettingDataManager Kaji_StorySettingData;
    public AdvSettingDataManager Kaji_Story_FreeSettingData;
    public AdvSettingDataManager Kaji_AnotherStorySettingData1;
    public AdvSettingDataManager Kaji_AnotherStory_FreeSettingData1;
    public AdvSettingDataManager Kaji_AnotherStorySettingData2;
    public AdvSettingDataManager Kaji_AnotherStory_FreeSettingData2;
    public AdvSettingDataManager Kaji_AnotherStorySettingData3;
    public AdvSettingDataManager Kaji_AnotherStory_FreeSettingData3;
    public AdvSettingDataManager Kaji_ExtraStorySettingData;

    public AdvSettingDataManager Kuryu_StorySettingData;
    public AdvSettingDataManager Kuryu_Story_FreeSettingData;
    public AdvSettingDataManager Kuryu_AnotherStorySettingData1;
    public AdvSettingDataManager Kuryu_AnotherStory_FreeSettingData1;
    public AdvSettingDataManager Kuryu_AnotherStorySettingData2;
    public AdvSettingDataManager Kuryu_AnotherStory_FreeSettingData2;
    public AdvSettingDataManager Kuryu_AnotherStorySettingData3;
    public AdvSettingDataManager Kuryu_AnotherStory_FreeSettingData3;
    public AdvSettingDataManager Kuryu_ExtraStorySettingData;

    public AdvSettingDataManager Kurosaki_StorySettingData;
    public AdvSettingDataManager Kurosaki_Story_FreeSettingData;
    public AdvSettingDataManager Kurosaki_AnotherStorySettingData1;
    public AdvSettingDataManager Kurosaki_AnotherStory_FreeSettingData1;
    public AdvSettingDataManager Kurosaki_AnotherStorySettingData2;
    public AdvSettingDataManager Kurosaki_AnotherStory_FreeSettingData2;
    public AdvSettingDataManager Kurosaki_AnotherStorySettingData3;
    public AdvSettingDataManager Kurosaki_AnotherStory_FreeSettingData3;
    public AdvSettingDataManager Kurosaki_ExtraStorySettingData;

    /// <summary>
    /// Story chosen in Awake. When game data is not loaded yet at Awake, the mapping switch is
    /// skipped, so OnGameDataLoadEnd uses whatever the field already holds: the inspector value, or
    /// prologue since it is 0.
    /// </summary>
    public eStoryType m_eCurStory;
    /// <summary>
    /// Filled by OnGameDataLoadEnd; it stays null when m_eCurStory matches no case, and in that
    /// case the engine starter is not called.
    /// </summary>
    public AdvScenarioDataExported[] m_pCurStoryDatas;
    public AdvSettingDataManager m_pCurStorySettingData;

    /// <summary>
    /// Scenario label the engine starts at. Awake fills it with the selected story index as text,
    /// e.g. index 3 becomes "3"; an empty string leaves the engine's own start label alone.
    /// </summary>
    public string SheetLabelName;

    //
    // Popup Controller
    //
    public PopupController PopupControllerCom;

    /// <summary>
    /// Resolves the story type from loaded game data, then finishes setup immediately; without game
    /// data it requests a load and defers setup to the load-complete event.
    /// </summary>
    void Awake()
    {
        if( GameDataManager.GameDatas != null )
        {
            // Set only on this branch; on the deferred load path the label keeps its serialized
            // value.
            SheetLabelName = GameManager.SelectedStoryIndex.ToString();

            // There is no default case, so a category not listed here leaves m_eCurStory
            // unchanged.
            switch( GameDataManager.GameDatas.selected_story )
            {
                case GameManager.eStoryCategory.Prologue:
                {
                    m_eCurStory = eStoryType.prologue;
                }
                break;

                // Main
                case GameManager.eStoryCategory.Main:
                {
                    // For each character, a true release flag selects the full story and false the
                    // _free one, e.g. Main with Kuryu and release_kuryu_story false gives
                    // kuryu_story_free (11). An unlisted character leaves the value unchanged.
                    switch( GameDataManager.GameDatas.selected_charactor )
                    {
                        // Kaji mode
                        case GameManager.eCharactor.Kaji:
                        {
                            if( GameDataManager.GameDatas.release_kaji_story )
                                m_eCurStory = eStoryType.kaji_story;
                            else
                                m_eCurStory = eStoryType.kaji_story_free;
                        }
                        break;

                        // Kuryu mode
                        case GameManager.eCharactor.Kuryu:
                        {
                            if( GameDataManager.GameDatas.release_kuryu_story )
                                m_eCurStory = eStoryType.kuryu_story;
                            else
                                m_eCurStory = eStoryType.kuryu_story_free;
                        }
                        break;

                        // Kurosaki mode
                        case GameManager.eCharactor.Kurosaki:
                        {
                            if( GameDataManager.GameDatas.release_kurosaki_story )
                                m_eCurStory = eStoryType.kurosaki_story;
                            else
                                m_eCurStory = eStoryType.kurosaki_story_free;
                        }
                        break;
                    }
                }
                break;

                // Another1
                case GameManager.eStoryCategory.Another1:
                {
                    switch( GameDataManager.GameDatas.selected_charactor )
                    {
                        // Kaji mode
                        case GameManager.eCharactor.Kaji:
                        {
                            if( GameDataManager.GameDatas.release_kaji_another_story_1 )
                                m_eCurStory = eStoryType.kaji_another_story_1;
                            else
                                m_eCurStory = eStoryType.kaji_another_story_1_free;
                        }
                        break;

                        // Kuryu mode
                        case GameManager.eCharactor.Kuryu:
                        {
                            if( GameDataManager.GameDatas.release_kuryu_another_story_1 )
                                m_eCurStory = eStoryType.kuryu_another_story_1;
                            else
                                m_eCurStory = eStoryType.kuryu_another_story_1_free;
                        }
                        break;

                        // Kurosaki mode
                        case GameManager.eCharactor.Kurosaki:
                        {
                            if( GameDataManager.GameDatas.release_kurosaki_another_story_1 )
                                m_eCurStory = eStoryType.kurosaki_another_story_1;
                            else
                                m_eCurStory = eStoryType.kurosaki_another_story_1_free;
                        }
                        break;
                    }
                }
                break;

                // Another2
                case GameManager.eStoryCategory.Another2:
                {
                    switch( GameDataManager.GameDatas.selected_charactor )
                    {
                        // Kaji mode
                        case GameManager.eCharactor.Kaji:
                        {
                            if( GameDataManager.GameDatas.release_kaji_another_story_2 )
                                m_eCurStory = eStoryType.kaji_another_story_2;
                            else
                                m_eCurStory = eStoryType.kaji_another_story_2_free;
                        }
                        break;

                        // Kuryu mode
                        case GameManager.eCharactor.Kuryu:
                        {
                            if( GameDataManager.GameDatas.release_kuryu_another_story_2 )
                                m_eCurStory = eStoryType.kuryu_another_story_2;
                            else
                                m_eCurStory = eStoryType.kuryu_another_story_2_free;
                        }
                        break;

                        // Kurosaki mode
                        case GameManager.eCharactor.Kurosaki:
                        {
                            if( GameDataManager.GameDatas.release_kurosaki_another_story_2 )
                                m_eCurStory = eStoryType.kurosaki_another_story_2;
                            else
                                m_eCurStory = eStoryType.kurosaki_another_story_2_free;
                        }
                        break;
                    }                    
                }
                break;

                // Another3
                case GameManager.eStoryCategory.Another3:
                {
                    switch( GameDataManager.GameDatas.selected_charactor )
                    {
                        // Kaji mode
                        case GameManager.eCharactor.Kaji:
                        {
                            if( GameDataManager.GameDatas.release_kaji_another_story_3 )
                                m_eCurStory = eStoryType.kaji_another_story_3;
                            else
                                m_eCurStory = eStoryType.kaji_another_story_3_free;
                        }
                        break;

                        // Kuryu mode
                        case GameManager.eCharactor.Kuryu:
                        {
                            if( GameDataManager.GameDatas.release_kuryu_another_story_3 )
                                m_eCurStory = eStoryType.kuryu_another_story_3;
                            else
                                m_eCurStory = eStoryType.kuryu_another_story_3_free;
                        }
                        break;

                        // Kurosaki mode
                        case GameManager.eCharactor.Kurosaki:
                        {
                            if( GameDataManager.GameDatas.release_kurosaki_another_story_3 )
                                m_eCurStory = eStoryType.kurosaki_another_story_3;
                            else
                                m_eCurStory = eStoryType.kurosaki_another_story_3_free;
                        }
                        break;
                    }
                }
                break;

                // Extra
                case GameManager.eStoryCategory.Extra:
                {
                    // Extra stories have no free variant, so no release flag is checked here.
                    switch( GameDataManager.GameDatas.selected_charactor )
                    {
                        // Kaji mode
                        case GameManager.eCharactor.Kaji:
                            m_eCurStory = eStoryType.kaji_extra_story;
                            break;

                        // Kuryu mode
                        case GameManager.eCharactor.Kuryu:
                            m_eCurStory = eStoryType.kuryu_extra_story;
                            break;

                        // Kurosaki mode
                        case GameManager.eCharactor.Kurosaki:
                            m_eCurStory = eStoryType.kurosaki_extra_story;
                            break;
                    }
                }
                break;
            }

            // 情報取得が完了してれば処理を実行する
            OnGameDataLoadEnd();
        }
        else
        {
            // The handler is subscribed before LoadData runs, so the handler is already in place
            // even if loading completes inside that call.
            GameDataManager.LoadEnd += OnGameDataLoadEnd;
            GameDataManager.LoadData();
        }
    }

    /// <summary>
    /// The optional parameter lets Awake call this with no argument and lets it serve as the
    /// load-complete handler; the passed data is not read, only m_eCurStory is.
    /// </summary>
    void OnGameDataLoadEnd(GameData datas = null)
    {
        // Cleared first so that a story type with no case here leaves both null and the engine
        // setup below is skipped rather than reusing an older selection.
        m_pCurStoryDatas = null;
        m_pCurStorySettingData = null;
        switch( m_eCurStory )
        {
            case eStoryType.prologue:
            {
                m_pCurStoryDatas = PrologueData;
                m_pCurStorySettingData = PrologueSettingData;
            }
            break;
            
            case eStoryType.kaji_story:
            {
                m_pCurStoryDatas = Kaji_StoryData;
                m_pCurStorySettingData = Kaji_StorySettingData;
            }
            break;

            case eStoryType.kaji_story_free:
            {
                m_pCurStoryDatas = Kaji_StoryData_Free;
                m_pCurStorySettingData = Kaji_Story_FreeSettingData;
            }
            break;

            case eStoryType.kaji_another_story_1:
            {
                m_pCurStoryDatas = Kaji_AnotherStoryData1;
                m_pCurStorySettingData = Kaji_AnotherStorySettingData1;
            }
            break;

            case eStoryType.kaji_another_story_1_free:
            {
                m_pCurStoryDatas = Kaji_AnotherStoryData1_Free;
                m_pCurStorySettingData = Kaji_AnotherStory_FreeSettingData1;
            }
            break;

            case eStoryType.kaji_another_story_2:
            {
                m_pCurStoryDatas = Kaji_AnotherStoryData2;
                m_pCurStorySettingData = Kaji_AnotherStorySettingData2;
            }
            break;

            case eStoryType.kaji_another_story_2_free:
            {
                m_pCurStoryDatas = Kaji_AnotherStoryData2_Free;
                m_pCurStorySettingData = Kaji_AnotherStory_FreeSettingData2;
            }
            break;

            case eStoryType.kaji_another_story_3:
            {
                m_pCurStoryDatas = Kaji_AnotherStoryData3;
                m_pCurStorySettingData = Kaji_AnotherStorySettingData3;
            }
            break;

            case eStoryType.kaji_another_story_3_free:
            {
                m_pCurStoryDatas = Kaji_AnotherStoryData3_Free;
                m_pCurStorySettingData = Kaji_AnotherStory_FreeSettingData3;
            }
            break;

            case eStoryType.kaji_extra_story:
            {
                m_pCurStoryDatas = Kaji_ExtraStoryData;
                m_pCurStorySettingData = Kaji_ExtraStorySettingData;
            }
            break;

            case eStoryType.kuryu_story:
            {
                m_pCurStoryDatas = Kuryu_StoryData;
                m_pCurStorySettingData = Kuryu_StorySettingData;
            }
            break;

            case eStoryType.kuryu_story_free:
            {
                m_pCurStoryDatas = Kuryu_StoryData_Free;
                m_pCurStorySettingData = Kuryu_Story_FreeSettingData;
            }
            break;

            case eStoryType.kuryu_another_story_1:
            {
                m_pCurStoryDatas = Kuryu_AnotherStoryData1;
                m_pCurStorySettingData = Kuryu_AnotherStorySettingData1;
            }
            break;

            case eStoryType.kuryu_another_story_1_free:
            {
                m_pCurStoryDatas = Kuryu_AnotherStoryData1_Free;
                m_pCurStorySettingData = Kuryu_AnotherStory_FreeSettingData1;
            }
            break;

            case eStoryType.kuryu_another_story_2:
            {
                m_pCurStoryDatas = Kuryu_AnotherStoryData2;
                m_pCurStorySettingData = Kuryu_AnotherStorySettingData2;
            }
            break;

            case eStoryType.kuryu_another_story_2_free:
            {
                m_pCurStoryDatas = Kuryu_AnotherStoryData2_Free;
                m_pCurStorySettingData = Kuryu_AnotherStory_FreeSettingData2;
            }
            break;

            case eStoryType.kuryu_another_story_3:
            {
                m_pCurStoryDatas = Kuryu_AnotherStoryData3;
                m_pCurStorySettingData = Kuryu_AnotherStorySettingData3;
            }
            break;

            case eStoryType.kuryu_another_story_3_free:
            {
                m_pCurStoryDatas = Kuryu_AnotherStoryData3_Free;
                m_pCurStorySettingData = Kuryu_AnotherStory_FreeSettingData3;
            }
            break;

            case eStoryType.kuryu_extra_story:
            {
                m_pCurStoryDatas = Kuryu_ExtraStoryData;
                m_pCurStorySettingData = Kuryu_ExtraStorySettingData;
            }
            break;

            case eStoryType.kurosaki_story:
            {
                m_pCurStoryDatas = Kurosaki_StoryData;
                m_pCurStorySettingData = Kurosaki_StorySettingData;
            }
            break;

            case eStoryType.kurosaki_story_free:
            {
                m_pCurStoryDatas = Kurosaki_StoryData_Free;
                m_pCurStorySettingData = Kurosaki_Story_FreeSettingData;
            }
            break;

            case eStoryType.kurosaki_another_story_1:
            {
                m_pCurStoryDatas = Kurosaki_AnotherStoryData1;
                m_pCurStorySettingData = Kurosaki_AnotherStorySettingData1;
            }
            break;

            case eStoryType.kurosaki_another_story_1_free:
            {
                m_pCurStoryDatas = Kurosaki_AnotherStoryData1_Free;
                m_pCurStorySettingData = Kurosaki_AnotherStory_FreeSettingData1;
            }
            break;

            case eStoryType.kurosaki_another_story_2:
            {
                m_pCurStoryDatas = Kurosaki_AnotherStoryData2;
                m_pCurStorySettingData = Kurosaki_AnotherStorySettingData2;
            }
            break;

            case eStoryType.kurosaki_another_story_2_free:
            {
                m_pCurStoryDatas = Kurosaki_AnotherStoryData2_Free;
                m_pCurStorySettingData = Kurosaki_AnotherStory_FreeSettingData2;
            }
            break;

            case eStoryType.kurosaki_another_story_3:
            {
                m_pCurStoryDatas = Kurosaki_AnotherStoryData3;
                m_pCurStorySettingData = Kurosaki_AnotherStorySettingData3;
            }
            break;

            case eStoryType.kurosaki_another_story_3_free:
            {
                m_pCurStoryDatas = Kurosaki_AnotherStoryData3_Free;
                m_pCurStorySettingData = Kurosaki_AnotherStory_FreeSettingData3;
            }
            break;

            case eStoryType.kurosaki_extra_story:
            {
                m_pCurStoryDatas = Kurosaki_ExtraStoryData;
                m_pCurStorySettingData = Kurosaki_ExtraStorySettingData;
            }
            break;
        }

        // Only the scenario array decides whether to initialize; the setting data is passed as is,
        // even if that inspector slot is empty.
        if( m_pCurStoryDatas != null )
        {
            // The Engine property gives the serialized reference, or finds the engine in the scene
            // when the field was left empty.
            AdvEngineStarterCom.InitOnCreate( Engine , m_pCurStorySettingData , m_pCurStoryDatas , "Story" );

            // The label is written after InitOnCreate, so it overrides the start label the engine
            // would otherwise use.
            if( SheetLabelName != string.Empty )
                Engine.StartScenarioLabel = SheetLabelName;
        }

        // Runs on every call, whether or not a story was found.
        PopupControllerCom.Initialize( null );
    }

	/// <summary>
	/// 開始
	/// </summary>
	public void Start()
	{
		//タイトル画面を非アクティブにして、パネルのフェードアウトを始める
		title.gameObject.SetActive(false);

		// The rest of startup runs in a coroutine so it can wait across frames for the fade,
		// engine boot and scenario end.
		StartCoroutine(CoUpdate());
	}

	/// <summary>
	/// Order matters: fade, then engine boot, then copying settings into the engine, then opening
	/// the title, then waiting for the scenario end. Settings are written only after boot loading
	/// ends and before the title opens.
	/// </summary>
	IEnumerator CoUpdate()
	{
		//黒パネルのフェードをまつ
		if (fadeTextureStream)
		{
			// The panel is activated before Play; if no fade panel is assigned, this wait is
			// skipped entirely.
			fadeTextureStream.gameObject.SetActive(true);
			fadeTextureStream.Play();
			while (fadeTextureStream.IsPlaying)
			{
				// Yields one frame per check until the fade stops playing.
				yield return 0;
			}
		}

		//エンジンのロードがまだ終わっていなければ待つ
		while (this.Engine.IsWaitBootLoading)
		{
			// Polls every frame; the Engine property used in this loop also stores a found engine
			// in the field, which the direct engine field reads below rely on.
			yield return 0;
		}

        // 名前・名字パラメータの対応
        // 　・参照される直前に値をセットするようにする。
        if( GameDataManager.GameDatas != null )
        {
            // Game data is checked again here because this coroutine may run before the deferred
            // load completes; in that case no player settings are copied.
            GameData datas = GameDataManager.GameDatas;

            var user_name = datas.user_name;
            // The stored parameter is cast to string and compared by value; the engine parameter
            // is written only when it differs from the saved name.
            var stored_name = ( string )engine.Param.GetParameter( "name" );

            if( stored_name != user_name )
            {
                engine.Param.TrySetParameter( "name" , user_name );
            }

            // Same comparison for the last name, reusing the two locals.
            user_name = datas.user_last_name;
            stored_name = ( string )engine.Param.GetParameter( "last_name" );

            if( stored_name != user_name )
            {
                engine.Param.TrySetParameter( "last_name" , user_name );
            }

            // Text speed is copied straight across after a cast to float.
            engine.Config.MessageSpeed = ( float )datas.text_speed_value;
            // The saved value is an opacity and the engine wants transparency, so it is inverted:
            // a window_alpha_value of 0.8 becomes a transparency of 0.2.
            engine.Config.MessageWindowTransparency = 1f - ( float )datas.window_alpha_value;

            // Ambience follows the BGM setting: mute sets both to 0, otherwise both get
            // bgm_volume.
            if( datas.bgm_mute == true )
            {
                engine.Config.AmbienceVolume = engine.Config.BgmVolume = 0f;
            }
            else
            {
                engine.Config.AmbienceVolume = engine.Config.BgmVolume = ( float )datas.bgm_volume;
            }

            // Voice follows the SE setting: mute silences both, otherwise both take the saved SE
            // volume.
            if( datas.se_mute == true )
            {
                engine.Config.VoiceVolume = engine.Config.SeVolume = 0f;
            }
            else
            {
                engine.Config.VoiceVolume = engine.Config.SeVolume = ( float )datas.se_voluem;
            }
        }

        // オート、スキップ状態はしっかり初期化しておく
        this.engine.Config.IsSkip = false;
        // Skip and auto-page are both forced off, so a story never begins in skip or auto mode.
        this.engine.Config.IsAutoBrPage = false;

        // 未読スキップはONのまま変えない
        this.engine.Config.IsSkipUnread = true;

		//パネルのフェードアウトを待つ
		Close();
		//タイトルを開く
		title.Open();

		// シナリオが終わったら読了を記録してメインへ戻る
		while (!this.Engine.IsEndScenario)
		{
			yield return 0;
		}
		// The read end is recorded only once the engine reports the scenario has ended, and before
		// the scene change below.
		GameDataManager.SetStoryReadEnd();
		// Loading the "main" scene replaces the current scene, so nothing after this in the
		// coroutine is needed.
		Application.LoadLevel("main");
	}
}
