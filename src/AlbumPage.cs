/*
 * Sets up an album of still-image buttons for the currently selected character and opens a still
 * popup when one is clicked. Awake picks that character's button textures and unlocked-still flags
 * from the saved game data, then walks AlbumBtns by position so entry i of each array belongs to
 * button i. Clicks recover the button's position from its object name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Torsato.Lib;

public class AlbumPage : TorsatoBasePage
{
	/// <summary>
	/// アルバムボタン
	/// </summary>
	public GameObject[] AlbumBtns;

	public Texture[] KajiBtnImgs;
	public Texture[] KuryuBtnImgs;
	public Texture[] KurosakiBtnImgs;

	private int m_sBtnCnt = 0;								// ボタン数
	private UIButton[] m_pAlbumBtns;				// アルバムボタン
	private UITexture[] m_pBtnTexs;					// ボタンテクスチャ
	private Texture[] m_pCurBtnImgs = null;	// 現在選択中キャラのアルバムボタンテクスチャ



	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		// 該当キャラのボタンテクスチャとスチルGET済フラグをセットする
		bool[] gettedstill = null;
		// The character chosen elsewhere decides which texture set and which still flags apply;
		// the flag arrays hold five or six entries depending on the character.
		GameData gamedata = GameDataManager.GameDatas;
		switch (gamedata.selected_charactor)
		{
		case GameManager.eCharactor.Kaji:
			m_pCurBtnImgs = KajiBtnImgs;
			gettedstill = new bool[]{gamedata.kaji_still_1, gamedata.kaji_still_2, gamedata.kaji_still_3, gamedata.kaji_still_4, gamedata.kaji_still_5};
			break;
		case GameManager.eCharactor.Kuryu:
			m_pCurBtnImgs = KuryuBtnImgs;
			gettedstill = new bool[]{gamedata.kuryu_still_1, gamedata.kuryu_still_2, gamedata.kuryu_still_3, gamedata.kuryu_still_4, gamedata.kuryu_still_5, gamedata.kuryu_still_6};
			break;

		case GameManager.eCharactor.Kurosaki:
			m_pCurBtnImgs = KurosakiBtnImgs;
			gettedstill = new bool[]{gamedata.kurosaki_still_1, gamedata.kurosaki_still_2, gamedata.kurosaki_still_3, gamedata.kurosaki_still_4, gamedata.kurosaki_still_5, gamedata.kurosaki_still_6};
			break;
		}

		m_sBtnCnt = this.AlbumBtns.Length;
		m_pAlbumBtns = new UIButton[this.m_sBtnCnt];
		m_pBtnTexs = new UITexture[this.m_sBtnCnt];

		for (int i=0; i<this.m_sBtnCnt; ++i)
		{
			m_pAlbumBtns[i] = this.AlbumBtns[i].GetComponent<UIButton>();
			// Each button needs a child object named "Texture" whose UITexture shows the still.
			m_pBtnTexs[i] = this.AlbumBtns[i].transform.FindChild("Texture").GetComponent<UITexture>();

			// テクスチャ設定されていない場合はオブジェクトを非表示にする
			if (m_pCurBtnImgs[i] == null)
			{
				// A button with no texture assigned is hidden entirely.
				this.AlbumBtns[i].SetActive(false);
			}
			// スチルGET済の場合はボタンにテクスチャを設定する
			else if (gettedstill != null && gettedstill[i] == true)
			{
				m_pBtnTexs[i].mainTexture = m_pCurBtnImgs[i];
			}
			// スチルが未取得の場合はボタンを押せないようにする
			else
			{
				// Disabling only the UIButton component keeps a locked still visible without its
				// texture but not clickable.
				m_pAlbumBtns[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// アルバムボタンをクリックしたときの処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public void OnClickAlbumBtn (GameObject obj)
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Decide);
		
		string path = obj.name;
		// アルバムボタンの場合
		if (path.IndexOf ("Album") != -1)
		{
			int btnindex = -1;
			// Strips the five-character "Album" prefix, so "Album3" leaves "3"; Int32.Parse throws
			// if the rest is not digits.
			string ss = path.Remove (0, 5);
			btnindex = Int32.Parse (ss);
			Debug.Log ("btn " + btnindex);
			Hashtable param = new Hashtable();
			param.Add("chara", GameDataManager.GameDatas.selected_charactor.ToString());
			// Button names count from 1, so "Album3" sends index 2 to the popup.
			param.Add("index", btnindex - 1);
			PopupController.CallPopup(PopupController.ePopup.StillPopup, param);
		}
	}
	
	/// <summary>
	/// Onclicks the return button.
	/// </summary>
	public void OnClickReturnBtn ()
	{
		// SE再生
		m_pSoundMng.PlaySe (SoundManager.eSe.Cancel);

		PageController.CallPage (PageController.ePage.CharaHomePage);
	}
}
