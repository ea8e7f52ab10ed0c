using UnityEngine;
using System;
using Torsato.Lib;

public class ExtraHomePage : TorsatoBasePage
{
	/// <summary>
	/// Indexed by tab number; the Off and On arrays must be at least as long as TabBtnTexs.
	/// </summary>
	public Texture[] TabOffBtnImgs;	// タブボタンOFFテクスチャ
	public Texture[] TabOnBtnImgs;	// タブボタンONテクスチャ
	public UITexture[] TabBtnTexs;	// タブボタンテクスチャ
	public Texture[] CharaContentsImgs;	// キャラエキストラコンテンツテクスチャ
	public UITexture ContentsTex;	// キャラのエキストラコンテンツ
	public GameObject GetBtnObj;	// 開放するボタン
	public GameObject ReadBtnObj;	// 読むボタン

	/// <summary>
	/// Starts at -1 so the first changeTab(0) from Start passes the guard and draws the page.
	/// </summary>
	private int m_sSelectedTabIndex = -1; // 選択中のタブ
	
	// Use this for initialization
	void Start ()
	{
		changeTab(0);
	}

	/// <summary>
	/// Changes the tab.
	/// </summary>
	/// <param name="index">Index.</param>
	private void changeTab(int index)
	{
		// Clicking the tab already shown redraws nothing, though the click sound still plays.
		if (m_sSelectedTabIndex != index)
		{
			m_sSelectedTabIndex = index;

			// タブボタンのテクスチャを設定
			for (int i=0; i<this.TabBtnTexs.Length; ++i)
			{
				// Every tab is set to its off image first, so only the selected one ends up on.
				this.TabBtnTexs[i].mainTexture = TabOffBtnImgs[i];
			}
			this.TabBtnTexs[index].mainTexture = TabOnBtnImgs[index];

			// コンテンツのテクスチャを設定
			ContentsTex.mainTexture = CharaContentsImgs[index];

			// An index other than 0 to 2 leaves this false, so the unlock button shows.
			bool opened = false;
			// 各ページのオープン状態を持たせたフラグが立っているかどうか
			switch (index)
			{
			case 0: // 雅貴
				opened = GameDataManager.GameDatas.release_kaji_extra_story;
				break;
			case 1: // 狂竜戦士
				opened = GameDataManager.GameDatas.release_kuryu_extra_story;
				break;
			case 2: // 黒崎
				opened = GameDataManager.GameDatas.release_kurosaki_extra_story;
				break;
			}

			// まだ開放されていない場合は"開放する"ボタンを表示、開放されたら"読む"ボタンを表示する
			if (opened)
			{
				GetBtnObj.SetActive(false);
				ReadBtnObj.SetActive(true);
			}
			else
			{
				GetBtnObj.SetActive(true);
				ReadBtnObj.SetActive(false);
			}
		}
	}


	#region [OnClick Event]
	/// <summary>
	/// Onclicks the tab button1.
	/// </summary>
	public void OnClickTabBtn1()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);
		
		changeTab(0);
	}

	/// <summary>
	/// Onclicks the tab button2.
	/// </summary>
	public void OnClickTabBtn2()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);

		changeTab(1);
	}

	/// <summary>
	/// Onclicks the tab button3.
	/// </summary>
	public void OnClickTabBtn3()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);

		changeTab(2);
	}
	
	/// <summary>
	/// Onclicks the get button.
	/// </summary>
	public void OnClickGetBtn()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);

		PageController.CallPage(PageController.ePage.InvitePage);
	}
	
	/// <summary>
	/// Onclicks the read button.
	/// </summary>
	public void OnClickReadBtn()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);
		
		// ストーリー開始ポップアップを呼び出す
		GameManager.SelectedStoryIndex = 1;
		// Tab number plus one gives the character value, so tab 0 becomes eCharactor value 1; tab
		// order must follow the enum.
		GameDataManager.GameDatas.selected_charactor = (GameManager.eCharactor)(m_sSelectedTabIndex + 1);
		GameDataManager.GameDatas.selected_story = GameManager.eStoryCategory.Extra;
		PopupController.CallPopup(PopupController.ePopup.StoryStartPopup);
	}
	
	/// <summary>
	/// Onclicks the invite button.
	/// </summary>
	public void OnClickInviteBtn()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);
		
		PageController.CallPage(PageController.ePage.InvitePage);
	}
	
	/// <summary>
	/// Onclicks the home button.
	/// </summary>
	public void OnClickHomeBtn()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);
		
		PageController.CallPage(PageController.ePage.MainPage);
	}
	#endregion
}
