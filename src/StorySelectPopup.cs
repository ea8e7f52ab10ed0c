/*
 * Builds the story selection popup for the selected character and starts a story from it. Awake
 * reads that character's saved progress index and marks each story button as read, current or
 * locked; the two ending buttons unlock only once progress reaches 11. Clicking a button saves
 * game data, stores the chosen story number in GameManager.SelectedStoryIndex and opens
 * StoryStartPopup, which picks its images from that number.
 */
using UnityEngine;

public class StorySelectPopup : TorsatoBasePopup
{
	public GameObject[] StoryBtns;
	public GameObject NormalEndBtn;
	public GameObject HappyEndBtn;
	public GameObject ReadMarkObj;

	public Texture[] UnReleseBtnImgs;
	public Texture[] OffNormalEndBtnImgs;
	public Texture[] OnNormalEndBtnImgs;
	public Texture[] OffHappyEndBtnImgs;
	public Texture[] OnHappyEndBtnImgs;

	public UITexture NormalEndBtnTex;
	public UITexture HappyEndBtnTex;

	UIButton[] m_pStoryBtns = null;
	UIButton m_pNormalEndBtn;
	UIButton m_pHappyEndBtn;
	ChangeTexture m_pNormalEndBtnCT;
	ChangeTexture m_pHappyEndBtnCT;

	void Awake()
	{
		// Stays 0 for a character not handled below, which leaves only the first button playable.
		int readIndex = 0;
		switch( GameDataManager.GameDatas.selected_charactor )
		{
			case GameManager.eCharactor.Kaji : readIndex = GameDataManager.GameDatas.kaji_story_index; break;
			case GameManager.eCharactor.Kuryu : readIndex = GameDataManager.GameDatas.kuryu_story_index; break;
			case GameManager.eCharactor.Kurosaki : readIndex = GameDataManager.GameDatas.kurosaki_story_index; break;
		}

		int storyBtnLen = StoryBtns.Length;
		m_pStoryBtns = new UIButton[ storyBtnLen ];
		for( int i = 0; i < storyBtnLen; ++i )
		{
			m_pStoryBtns[i] = StoryBtns[i].GetComponent<UIButton>();
			// With readIndex 3, buttons 0 to 2 get a read mark, button 3 is playable without one,
			// and buttons 4 onward are locked.
			if( i < readIndex )
			{
				// Each read button gets its own copy of the template mark, placed at the
				// template's local position.
				GameObject readMarkObj = NGUITools.AddChild( StoryBtns[ i ], ReadMarkObj );
				readMarkObj.transform.localPosition = ReadMarkObj.transform.localPosition;
			}
			else if( i == readIndex )
			{
				// The template itself is hidden once the current story is reached; copies made for
				// earlier buttons remain.
				ReadMarkObj.SetActive( false );
			}
			else
			{
				StoryBtns[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = UnReleseBtnImgs[i];
				StoryBtns[i].transform.FindChild("Texture").GetComponent<UITexture>().color = Color.gray;
				// Disabling both the button and its ChangeTexture keeps a locked story from being
				// pressed or swapping its image.
				m_pStoryBtns[ i ].enabled = false;
				m_pStoryBtns[i].GetComponent<ChangeTexture>().enabled = false;
			}
		}

		m_pNormalEndBtn = NormalEndBtn.GetComponent<UIButton>();
		m_pNormalEndBtnCT = NormalEndBtn.GetComponent<ChangeTexture>();
		m_pHappyEndBtn = HappyEndBtn.GetComponent<UIButton>();
		m_pHappyEndBtnCT = HappyEndBtn.GetComponent<ChangeTexture>();

		// The character enum value minus one, so value 1 uses entry 0 of each ending image array.
		int imgIndex = (int)GameDataManager.GameDatas.selected_charactor - 1;
		// Both endings stay gray and disabled until progress reaches 11; from then on they show
		// their off image and get the on image for ChangeTexture.
		if( readIndex < 11 )
		{
			NormalEndBtnTex.mainTexture = OffNormalEndBtnImgs[ imgIndex ];
			NormalEndBtnTex.color = Color.gray;
			m_pNormalEndBtn.enabled = false;
			m_pNormalEndBtnCT.enabled = false;

			HappyEndBtnTex.mainTexture = OffHappyEndBtnImgs[ imgIndex ];
			HappyEndBtnTex.color = Color.gray;
			m_pHappyEndBtn.enabled = false;
			m_pHappyEndBtnCT.enabled = false;
		}
		else
		{
			NormalEndBtnTex.mainTexture = OffNormalEndBtnImgs[ imgIndex ];
			m_pNormalEndBtnCT.ChangeTex = OnNormalEndBtnImgs[ imgIndex ];

			HappyEndBtnTex.mainTexture = OffHappyEndBtnImgs[ imgIndex ];
			m_pHappyEndBtnCT.ChangeTex = OnHappyEndBtnImgs[ imgIndex ];
		}
	}

	#region callback

	public void OnClickStoryBtn( GameObject obj )
	{
		if( obj == null ) { return; }

		string objName = obj.name;
		if( objName.IndexOf( "StoryBtn" ) != -1 )
		{
			int selectIndex = -1;
			// Drops the first eight characters, the length of "StoryBtn", so a button named
			// "StoryBtn5" selects story 5; int.Parse throws if the rest is not a number.
			string trimStr = objName.Remove( 0, 8 );
			selectIndex = int.Parse( trimStr );
			m_pSoundMng.PlaySe( Torsato.Lib.SoundManager.eSe.Decide );
			GameDataManager.SaveData();
			GameManager.SelectedStoryIndex = selectIndex;
			PopupController.CallPopup( PopupController.ePopup.StoryStartPopup, null );
		}
	}

	public void OnClickNormalEndBtn()
	{
		m_pSoundMng.PlaySe( Torsato.Lib.SoundManager.eSe.Decide );
		GameDataManager.SaveData();
		// 12 and 13 are the story numbers for the normal and happy endings; StoryStartPopup uses
		// 13 to pick the happy ending background.
		GameManager.SelectedStoryIndex = 12;
		PopupController.CallPopup( PopupController.ePopup.StoryStartPopup, null );
	}
	public void OnClickHappyEndBtn()
	{
		m_pSoundMng.PlaySe( Torsato.Lib.SoundManager.eSe.Decide );
		GameDataManager.SaveData();
		GameManager.SelectedStoryIndex = 13;
		PopupController.CallPopup( PopupController.ePopup.StoryStartPopup, null );
	}

	/// <summary>
	/// 閉じるボタン 押したとき
	/// </summary>
	public void OnClickCloseBtn()
	{
		m_pSoundMng.PlaySe( Torsato.Lib.SoundManager.eSe.Cancel );
		Close();
	}

	#endregion

} // class StorySelectPopup
