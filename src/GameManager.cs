/*
 * Boots the game from the scene's Awake. It records itself as the static instance and initializes
 * the page and popup controllers with itself. It then either loads save data and opens the title
 * page once loading ends, or, when data is already present, opens the saved boot page and shows
 * the story-end popup if a story was left finished. Start begins the game music, and OnGUI draws a
 * debug button; static members carry the selected story index and the invite flag between scenes.
 */
using UnityEngine;

using Torsato.Lib;

public class GameManager : MonoBehaviour
{
	// コントローラ
	public PageController PageControllerCom;	//	シーンの移動を管理
	public PopupController PopupControllerCom;	//	ポップアップを管理
    public SoundManager SoundManagerCom;		//	サウンドを管理

	// シングルトンインスタンス
	private static GameManager s_pInstance;
    public bool Skip_Tutorial = true;
    // GUI表示
    public bool IsDebugMenu = true;
    // ストーリー一覧リスト上で選択しているストーリー
    private static int s_sSelectedStoryIndex;

    /// <summary>
    /// キャラクター
    /// </summary>
    public enum eCharactor
    {
        None = 0,
        /// <summary>
        /// Kaji is 1 and the next two members take 2 and 3; StorageManager writes these numbers
        /// into download folder names such as 1_story_Accounting.
        /// </summary>
        Kaji = 1,
        Kuryu,
        Kurosaki,
    }

    /// <summary>
    /// ストーリーカテゴリー
    /// </summary>
    public enum eStoryCategory
    {
        None = 0,
        /// <summary>
        /// Main through Another3 are 1 to 4; the download code in StorageManager handles only these
        /// four and returns early for Prologue and Extra.
        /// </summary>
        Main = 1,
        Another1,
        Another2,
        Another3,
        Prologue,
        Extra,
    }

    /// <summary>
    /// Sceneをまたいで使いまわすメンバ変数
    /// </summary>
    public static bool InviteView = false;

    // 各キャラのストーリー毎の再生可能な静止画の枚数
    public static readonly int[] KAJI_STILL_NUM = new int[]       { 1, 4, 8, 12, 13 };
    public static readonly int[] KURYU_STILL_NUM = new int[]      { 1, 3, 6, 8, 12, 13 };
    public static readonly int[] KUROSAKI_STILL_NUM = new int[]   { 1, 3, 6, 8, 12, 13 };

    /// <summary>
    /// ストーリー一覧リスト上で選択しているストーリーのプロパティ
    /// </summary>
    public static int SelectedStoryIndex
    {
        get { return GameManager.s_sSelectedStoryIndex; }
        set { GameManager.s_sSelectedStoryIndex = value; }
    }

    private void OnGUI()
    {
        // デバッグメニュー
        if (IsDebugMenu && GUI.Button(new Rect(10, 10, 200, 60), "Debug"))
        {
            PopupController.CallPopup(PopupController.ePopup.DebugPopup);
        }
    }

	/// <summary>
	/// 最初に起動される
	/// </summary>
	private void Awake()
	{
		s_pInstance = this;

		// Both controllers receive this manager before any static CallPage or CallPopup call below
		// runs.
		PageControllerCom.Initialize( this );		// PageControllerを初期化する
		PopupControllerCom.Initialize( this );		// PopupControllerを初期化する

        if (!GameDataManager.IsGameData)
        {
            // セーブデータロード
            GameDataManager.LoadEnd += OnGameDataLoadEnd;
            GameDataManager.LoadData();
        }
        else
        {
            // 初期画面遷移
            PageController.CallPage(GameDataManager.BootPage);

            if (GameDataManager.IsStoryReadEnd())
            {
                // ストーリー読み終わっている最後に中断していたなら呼び出し
                PopupController.CallPopup(PopupController.ePopup.StoryEndPopup);
                // Clearing the flag makes the popup appear only on this boot.
                GameDataManager.ResetStoryReadEnd();
            }
        }
	}

    private void OnGameDataLoadEnd(GameData data)
    {
        // 初期画面遷移
        PageController.CallPage(PageController.ePage.TitlePage);
    }

    /// <summary>
    /// 最初に呼ばれるもの
    /// </summary>
    private void Start()
    {
        SoundManagerCom.PlayBgm( SoundManager.eBgm.GameBgm );
    }
}
