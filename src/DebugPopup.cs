/*
 * Debug panel that reads and edits the shared GameData from GameDataManager.GameDatas. Awake fills
 * the labels once: the selected character and story category, the stored index for that pair, the
 * invite view mode and how many extra stories are released. The button callbacks then change
 * release flags, reset the data or flip the invite mode on that same object. Closing saves before
 * the popup closes.
 */
using UnityEngine;

public class DebugPopup : TorsatoBasePopup
{
	#region Variable
	public UILabel SelectedCharaLbl;
	public UILabel SelectedStoryLbl;
	public UILabel SelectedStoryIndexLbl;
	public UILabel InviteViewModeLbl;
	public UILabel InviteNumLbl;

	/// <summary>
	/// Cached in Awake from GameDataManager.GameDatas; every callback below edits this object, so
	/// Awake must run before any of them.
	/// </summary>
	private GameData m_pDatas;
	#endregion

	#region GameLoop
	void Awake()
	{
		// 各種表示
		m_pDatas = GameDataManager.GameDatas;
		SelectedCharaLbl.text = m_pDatas.selected_charactor.ToString();
		SelectedStoryLbl.text = m_pDatas.selected_story.ToString();
		// Stays 0 when no category or character case matches, so an unmatched pair shows 0 rather
		// than a stored index.
		int index = 0;
		switch (GameDataManager.GameDatas.selected_story)
		{
		case GameManager.eStoryCategory.Prologue:
			// プロローグは1固定でいいんだよ！
			index = 1;
			break;
		// Each non-prologue category reads the field for the selected character, e.g. category
		// Another2 with eCharactor.Kuryu shows kuryu_another_story_2_index.
		case GameManager.eStoryCategory.Main:
			switch (GameDataManager.GameDatas.selected_charactor)
			{
			case GameManager.eCharactor.Kaji:
				index = m_pDatas.kaji_story_index;
				break;
			case GameManager.eCharactor.Kuryu:
				index = m_pDatas.kuryu_story_index;
				break;
			case GameManager.eCharactor.Kurosaki:
				index = m_pDatas.kurosaki_story_index;
				break;
			default:
				break;
			}
			break;
		case GameManager.eStoryCategory.Another1:
			switch (GameDataManager.GameDatas.selected_charactor)
			{
			case GameManager.eCharactor.Kaji:
				index = m_pDatas.kaji_another_story_1_index;
				break;
			case GameManager.eCharactor.Kuryu:
				index = m_pDatas.kuryu_another_story_1_index;
				break;
			case GameManager.eCharactor.Kurosaki:
				index = m_pDatas.kurosaki_another_story_1_index;
				break;
			default:
				break;
			}
			break;
		case GameManager.eStoryCategory.Another2:
			switch (GameDataManager.GameDatas.selected_charactor)
			{
			case GameManager.eCharactor.Kaji:
				index = m_pDatas.kaji_another_story_2_index;
				break;
			case GameManager.eCharactor.Kuryu:
				index = m_pDatas.kuryu_another_story_2_index;
				break;
			case GameManager.eCharactor.Kurosaki:
				index = m_pDatas.kurosaki_another_story_2_index;
				break;
			default:
				break;
			}
			break;
		case GameManager.eStoryCategory.Another3:
			switch (GameDataManager.GameDatas.selected_charactor)
			{
			case GameManager.eCharactor.Kaji:
				index = m_pDatas.kaji_another_story_3_index;
				break;
			case GameManager.eCharactor.Kuryu:
				index = m_pDatas.kuryu_another_story_3_index;
				break;
			case GameManager.eCharactor.Kurosaki:
				index = m_pDatas.kurosaki_another_story_3_index;
				break;
			default:
				break;
			}
			break;
		case GameManager.eStoryCategory.Extra:
			switch (GameDataManager.GameDatas.selected_charactor)
			{
			case GameManager.eCharactor.Kaji:
				index = m_pDatas.kaji_extra_story_index;
				break;
			case GameManager.eCharactor.Kuryu:
				index = m_pDatas.kuryu_extra_story_index;
				break;
			case GameManager.eCharactor.Kurosaki:
				index = m_pDatas.kurosaki_extra_story_index;
				break;
			default:
				break;
			}
			break;
		}
		SelectedStoryIndexLbl.text = index.ToString();
		InviteViewModeLbl.text = (GameManager.InviteView) ? "ON" : "OFF";
		// Counts the released extra-story flags, giving 0 to 3; OnChangeInviteNum writes these
		// same three flags.
		int count = 0;
		if (GameDataManager.GameDatas.release_kaji_extra_story)
		{
			count++;
		}
		if (GameDataManager.GameDatas.release_kuryu_extra_story)
		{
			count++;
		}
		if (GameDataManager.GameDatas.release_kurosaki_extra_story)
		{
			count++;
		}
		InviteNumLbl.text = count.ToString();
	}

	#endregion

	#region View_Callback
	/// <summary>
	/// The labels filled in Awake keep their old text after this; Awake runs only once per popup.
	/// </summary>
	public void OnClickInitializeBtn()
	{
		m_pDatas.Reset();
	}

	/// <summary>
	/// Each release callback only sets one flag to true; none of these callbacks clears a flag.
	/// </summary>
	public void OnClickKajiStoryRelease()
	{
		m_pDatas.release_kaji_story = true;
	}

	public void OnClickKajiAStory1Release()
	{
		m_pDatas.release_kaji_another_story_1 = true;
	}

	public void OnClickKajiAStory2Release()
	{
		m_pDatas.release_kaji_another_story_2 = true;
	}

	public void OnClickKajiAStory3Release()
	{
		m_pDatas.release_kaji_another_story_3 = true;
	}

	public void OnClickKuryuStoryRelease()
	{
		m_pDatas.release_kuryu_story = true;
	}

	public void OnClickKuryuAStory1Release()
	{
		m_pDatas.release_kuryu_another_story_1 = true;
	}

	public void OnClickKuryuAStory2Release()
	{
		m_pDatas.release_kuryu_another_story_2 = true;
	}

	public void OnClickKuryuAStory3Release()
	{
		m_pDatas.release_kuryu_another_story_3 = true;
	}

	public void OnClickKurosakiStoryRelease()
	{
		m_pDatas.release_kurosaki_story = true;
	}

	public void OnClickKurosakiAStory1Release()
	{
		m_pDatas.release_kurosaki_another_story_1 = true;
	}

	public void OnClickKurosakiAStory2Release()
	{
		m_pDatas.release_kurosaki_another_story_2 = true;
	}

	public void OnClickKurosakiAStory3Release()
	{
		m_pDatas.release_kurosaki_another_story_3 = true;
	}

	/// <summary>
	/// Maps a count onto the three extra-story flags in order: "2" sets the first two true and the
	/// third false, "0" or less clears all three, and 3 or more sets all. int.Parse throws on
	/// non-numeric text before any flag is touched.
	/// </summary>
	public void OnChangeInviteNum(string text)
	{
		int count = int.Parse(text);
		m_pDatas.release_kaji_extra_story = m_pDatas.release_kuryu_extra_story = m_pDatas.release_kurosaki_extra_story = false;
		m_pDatas.release_kaji_extra_story = (count > 0);
		m_pDatas.release_kuryu_extra_story = (count > 1);
		m_pDatas.release_kurosaki_extra_story = (count > 2);
	}

	/// <summary>
	/// Flips the static GameManager.InviteView and repaints its label at once, unlike the other
	/// edits here.
	/// </summary>
	public void OnClickInviteModeBtn()
	{
		GameManager.InviteView = !GameManager.InviteView;
		InviteViewModeLbl.text = (GameManager.InviteView) ? "ON" : "OFF";
	}

	/// <summary>
	/// Saves before Close, so edits made in this popup are written when it is dismissed through
	/// this button.
	/// </summary>
	public void OnClickCloseBtn()
	{
		m_pSoundMng.PlaySe(Torsato.Lib.SoundManager.eSe.Decide);
		GameDataManager.SaveData();
		Close();
	}
	#endregion
}
