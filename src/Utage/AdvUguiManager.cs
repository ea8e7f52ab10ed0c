/*
 * Drives the adventure screen's UI. It opens and closes the message window, selection and backlog
 * panels according to a UiStatus value, and adds a sliding header with a config button, skip and
 * auto indicators, and an exit confirmation window. Button handlers and pointer taps change state
 * through ChangeStatus, which also clears the engine's skip flag in some states and keeps
 * m_bIsConfigMenu in step. Each frame, Update reads mouse and keyboard input for the current
 * status and eases the header toward its target, then LateUpdate sets the config button and
 * indicators from the same flags. When the component is built in code, InitOnCreate must run first
 * because every handler reads engine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

namespace Utage
{
	/// <summary>
	/// uGUIで作成したADV用UIマネージャ
	/// 未実装要素多数
	/// プロジェクトごとに自由に作って置き換えて使ってください
	/// </summary>
	[AddComponentMenu("Utage/ADV/UiManager")]
	public class AdvUguiManager : AdvUiManager
	{
		/// <summary>
		/// Any of the three panels may be left unassigned; each place that opens or closes them
		/// checks for null first.
		/// </summary>
		[SerializeField]
		AdvUguiMessageWindow messageWindow;

		[SerializeField]
		AdvUguiSelectionManager selection;

		[SerializeField]
		AdvUguiBacklogManager backLog;

		//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
		[SerializeField]
		private GameObject			HeaderContentsObj;
		[SerializeField]
		private GameObject			HeaderPanelObj;
		[SerializeField]
		private GameObject			ConfigBtnObj;
		/// <summary>
		/// True while the header should be slid in. Update moves the header toward HeaderInPosY
		/// when it is set and toward HeaderOutPosY otherwise, and LateUpdate hides the config
		/// button while it is set.
		/// </summary>
		private bool				m_bIsConfigMenu;

		/// <summary>
		/// Close snaps the header straight to this Y, so the next Open starts from the out
		/// position.
		/// </summary>
		public float				HeaderOutPosY = 1334.0f;
		public float				HeaderInPosY;
		public float				HeaderMoveRate = 5.0f;

		public GameObject			SkipPlayingImg;
		public GameObject			AutoPlayingImg;

		private bool				m_bIsSkip;
		private bool				m_bIsAuto;

		public	GameObject			ConfirmWindowObj;
		//-----追加部分-----

		public void InitOnCreate(AdvEngine engine, AdvUguiMessageWindow messageWindow, AdvUguiSelectionManager selection, AdvUguiBacklogManager backLog)
		{
			this.engine = engine;
			this.messageWindow = messageWindow;
			this.selection = selection;
			this.backLog = backLog;
		}

		public override void Open()
		{
			ChangeStatus(UiStatus.Default);
			gameObject.SetActive(true);

			// Unlike the header, ConfirmWindowObj is not null-checked, so it must be assigned.
			ConfirmWindowObj.SetActive( false );
			if ( HeaderPanelObj != null ) { HeaderPanelObj.SetActive( true ); }
		}

		public override void Close()
		{
			gameObject.SetActive(false);
			if (messageWindow != null) messageWindow.Close();
			if (selection != null) selection.Close();
			if (backLog != null) backLog.Close();
			
			//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
			if ( HeaderPanelObj != null ) { HeaderPanelObj.SetActive( false ); HeaderPanelObj.transform.localPosition = new Vector2( 0, HeaderOutPosY ); }
			m_bIsConfigMenu = false;
			//-----追加部分-----
		}
		//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
		public void OnClickConfigBtn()
		{
			// Each call flips the flag, so the button toggles the menu. ChangeStatus then enters
			// ConfigMenu, which sets the flag again, or Default, which clears it.
			m_bIsConfigMenu = !m_bIsConfigMenu;
			
			if ( ConfigBtnObj != null ) {
				ConfigBtnObj.SetActive( m_bIsConfigMenu );
			}
			
			ChangeStatus( m_bIsConfigMenu ? UiStatus.ConfigMenu : UiStatus.Default );
			
			// Any press of the config button calls ToggleAuto while auto page advance is on.
			if( this.engine.Config.IsAutoBrPage ){
				this.engine.Config.ToggleAuto();
			}
		}
		
		public void OnTapSkip()
		{
			// ChangeStatus(Default) leaves IsSkip alone, so skip switched on here stays on while
			// the menu closes.
			this.engine.Config.IsSkip = ! this.engine.Config.IsSkip;
			
			//スキップのタップで設定を閉じる
			m_bIsConfigMenu = false;
			ChangeStatus(UiStatus.Default);
		}
		
		public void OnTapAuto()
		{
			this.engine.Config.IsAutoBrPage = !this.engine.Config.IsAutoBrPage;
			
			//オートのタップで設定を閉じる
			m_bIsConfigMenu = false;
			ChangeStatus(UiStatus.Default);
		}
		
		//終了ボタンを押したとき
		public void OnClickAdvEndBtn()
		{
			// Before the tutorial is cleared, the enabled Home and StorySelect children are
			// hidden. After it is cleared, their Disable counterparts are hidden. Children are
			// found by name, so the scene objects must keep these names.
			ConfirmWindowObj.SetActive( true );
			// tutorialクリア時のみStorySelectも飛べるように改修
			// チュートリアルクリア状態で分岐する
			if( ! GameDataManager.GameDatas.tutorial_clear ){
				ConfirmWindowObj.transform.FindChild("Home").gameObject.SetActive( false );
				ConfirmWindowObj.transform.FindChild("StorySelect").gameObject.SetActive( false );
			}else{
				ConfirmWindowObj.transform.FindChild("HomeDisable").gameObject.SetActive( false );
				ConfirmWindowObj.transform.FindChild("StorySelectDisable").gameObject.SetActive( false );
			}
			
			m_bIsConfigMenu = false;
			
			// Confirm has no case in ChangeStatus, so the panels stay as they are, and
			// OnPointerDown ignores taps while it is set.
			ChangeStatus( UiStatus.Confirm );
		}
		
		//ホームへ行くボタンを押したとき
		public void OnClickHomeBtn()
		{
			// Picks the page the main scene starts on, loads game data if needed, clears the
			// read-end flag, then loads the "main" scene. OnClickStorySelectBtn follows the same
			// steps with CharaHomePage.
			GameDataManager.BootPage = PageController.ePage.MainPage;
			
			if( GameDataManager.IsGameData == false ){	GameDataManager.LoadData();	}
			// 読了時の表示の再生を終了させるフラグを立てる
			GameDataManager.ResetStoryReadEnd();
			Application.LoadLevel("main");
		}
		
		//キャラクター選択画面に行くとき
		public void OnClickStorySelectBtn()
		{
			GameDataManager.BootPage = PageController.ePage.CharaHomePage;
			
			if( GameDataManager.IsGameData == false ){	GameDataManager.LoadData();	}
			// 読了時の表示の再生を終了させるフラグを立てる
			GameDataManager.ResetStoryReadEnd();
			Application.LoadLevel("main");
		}
		
		//絶対終了ウィンドウを戻るとき
		public void OnClickBackBtn()
		{
			ConfirmWindowObj.SetActive( false );
			
			ChangeStatus( UiStatus.Default );
		}

		//オプションに飛ぶとき
		public void OnTapOptionBtn()
		{
			// Does nothing while a popup is already showing. Otherwise the settings popup receives
			// the engine's Config under "adv_config", and OnCloseSettingPopup is hooked to its
			// close callback to return to Default.
			if ( PopupController.IsCurrentPopup ) { return; }

			ChangeStatus( UiStatus.Option );
			m_bIsConfigMenu = false;
			
			Hashtable hashOption = new Hashtable();
			hashOption.Add( "adventure", true );
			hashOption.Add( "adv_config", this.engine.Config );
			
			TorsatoBasePopup basePopup = PopupController.CallPopup( PopupController.ePopup.SettingPopup, hashOption, null );
			basePopup.CloseCallback += OnCloseSettingPopup;
		}
		
		//設定ポップアップが閉じる時
		public void OnCloseSettingPopup()
		{
			m_bIsConfigMenu = false;

			ChangeStatus( UiStatus.Default );
		}

		/// <summary>
		/// Opens or closes panels for the new state, then stores it. Backlog, HideMessageWindow and
		/// ConfigMenu turn skip off. Option and Confirm match no case and only set status. Backlog
		/// with no backlog panel returns early and leaves status unchanged.
		/// </summary>
		protected override void ChangeStatus(UiStatus newStatus)
		{
			switch (newStatus)
			{
			case UiStatus.Backlog:
				if (backLog == null) return;

				if (messageWindow != null) messageWindow.Close();
				if (selection != null) selection.Close();
				if (backLog != null) backLog.Open();

				//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
				this.engine.Config.IsSkip = false;
				m_bIsConfigMenu = false;
				//-----追加部分-----
				break;
			case UiStatus.HideMessageWindow:
				if (messageWindow != null) messageWindow.Close();
				if (selection != null) selection.Close();
				if (backLog != null) backLog.Close();

				//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
				this.engine.Config.IsSkip = false;
				m_bIsConfigMenu = false;
				//-----追加部分-----
				break;
				
			case UiStatus.Default:
				if (messageWindow != null) messageWindow.Open();
				if (selection != null) selection.Open();
				if (backLog != null) backLog.Close();

				//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
				m_bIsConfigMenu = false;
				//-----追加部分-----
				break;
			// Leaves every panel as it is and only stops skip and marks the menu open.
			case UiStatus.ConfigMenu:
				this.engine.Config.IsSkip = false;
				m_bIsConfigMenu = true;
				break;	
			}

			status = newStatus;
		}
		
		private void OnTapCloseWindow()
		{
			Status = UiStatus.HideMessageWindow;
		}

		void Update()
		{
			// Right-click switches between Default and HideMessageWindow, and wheel-up opens the
			// backlog from either state. In Default these inputs, plus wheel-down (when enabled in
			// config) or Return to advance, only act while the page waits for input.
			switch (engine.UiManager.Status)
			{
			case UiStatus.Backlog:
				break;
				
			case UiStatus.HideMessageWindow:
				if (InputUtil.IsMousceRightButtonDown())
				{
					engine.UiManager.Status = UiStatus.Default;
				}
				else if (InputUtil.IsInputScrollWheelUp())
				{
					engine.UiManager.Status = UiStatus.Backlog;
				}
				break;
				
			case UiStatus.Default:
			
				//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
				if( engine.Page.IsWaitPage ){
				//-----追加部分
					if (InputUtil.IsMousceRightButtonDown())
					{
						engine.UiManager.Status = UiStatus.HideMessageWindow;
					}
					else if (InputUtil.IsInputScrollWheelUp())
					{
						engine.UiManager.Status = UiStatus.Backlog;
					}
					else if ((engine.Config.IsMouseWheelSendMessage && InputUtil.IsInputScrollWheelDown()) ||
						InputUtil.IsInputKeyboadReturnDown())
					{
						engine.Page.InputSendMessage();
					}

				//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
				}
				//-----追加部分
				break;
			}
			
			//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
			if ( HeaderPanelObj != null ) {
				Vector2 from = HeaderPanelObj.transform.localPosition;
				// Lerp moves the header a fraction of the remaining gap each frame. At 60 fps with
				// HeaderMoveRate 5 that is 5 × 1/60 ≈ 0.083, so the header covers about 8% of the
				// gap per frame and slows as it nears the target.
				HeaderPanelObj.transform.localPosition = Vector2.Lerp( from, m_bIsConfigMenu ? new Vector2( 0, HeaderInPosY ) : new Vector2( 0, HeaderOutPosY ), Time.deltaTime * HeaderMoveRate );
			}
			
			//-----追加部分
		}

		//-----追加部分 (追加前：表示テキスト中にオプションボタンを表示）-----
		// LateUpdateを追加。
		void LateUpdate()
		{
			//メッセージ待ちかつ設定メニューじゃない時ボタン表示
			if ( ConfigBtnObj != null ) {
				// The button shows only when the menu is closed, the page is waiting, and status
				// is Default. Running in LateUpdate means it reflects this frame's Update.
				ConfigBtnObj.SetActive( !m_bIsConfigMenu && engine.Page.IsWaitPage	&& engine.UiManager.Status == UiStatus.Default );
			}
			
			// スキップ中フラグを表示 (有効中のみ)
			if( SkipPlayingImg != null )	{ SkipPlayingImg.SetActive( engine.Config.IsSkip );}
			
			// オート中フラグを表示 (有効中のみ)
			if( AutoPlayingImg != null )	{ AutoPlayingImg.SetActive( engine.Config.IsAutoBrPage );}
		}

		public void OnPointerDown(BaseEventData data)
		{
			// Only the left button (index 0) reacts, and the cast expects a PointerEventData.
			if ( (data as PointerEventData).button != 0 ) { return; }
			
			switch (engine.UiManager.Status)
			{
			case UiStatus.Backlog:
				break;
			case UiStatus.HideMessageWindow:
				engine.UiManager.Status = UiStatus.Default;
				break;
			case UiStatus.Default:
				// Each tap does one thing, in this order: stop skip, else stop auto, else finish
				// the text being shown, else run the base handler. With skip and auto both on, the
				// first tap ends skip and the second ends auto.
				if ( engine.Config.IsSkip ){
					//スキップ中は画面タッチでスキップオフ
					engine.Config.ToggleSkip();
				}
				else if( engine.Config.IsAutoBrPage){
					//オート再生中は画面タッチでオートストップ
					engine.Config.ToggleAuto();
				} else if (engine.Page.IsShowingText) // テキスト表示中の時、タップで次のページまで一気に行く
				{
					if (engine.Config.IsSkip == false) engine.Page.InputSendMessage();
				}
				
				else{
					base.OnPointerDown(data as PointerEventData);
				}
				break;
			// A tap stops skip or auto, one per tap, returns to Default, and closes any popup that
			// is showing.
			case UiStatus.ConfigMenu:	//設定メニュー表示中の画面タップで設定OFF
				
				//スキップオートがオンなら切る
				if (engine.Config.IsSkip)
				{
					//スキップ中は画面タッチでスキップオフ
					engine.Config.ToggleSkip();
				}
				else if( engine.Config.IsAutoBrPage){
					//オート再生中は画面タッチでオートストップ
					engine.Config.ToggleAuto();
				}
				
				//ポップアップが出ているならポップアップだけ閉じる
				m_bIsConfigMenu = false;
				ChangeStatus( UiStatus.Default );
				if( PopupController.IsCurrentPopup ){
					PopupController.ClosePopup();
				}
				break;
			// Taps are ignored here so the settings popup or the confirm window handles input.
			case UiStatus.Option:
			case UiStatus.Confirm:
				break;
			}
		}
		//-----追加部分-----
	}
}
