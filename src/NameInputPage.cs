/*
 * Lets the player enter a last name and a first name, prefilled from saved data, and starts the
 * prologue once both fields are filled in.
 */
using UnityEngine;
using Torsato.Lib;

public class NameInputPage : TorsatoBasePage {

	public UIInput LastNameLbl;
	public UIInput NameLbl;

    /// <summary>
    /// 初期化
    /// </summary>
	void Start () {
		NameLbl.value = GameDataManager.GameDatas.user_name;
		LastNameLbl.value = GameDataManager.GameDatas.user_last_name;
	}

    /// <summary>
    /// 決定ボタンを押した時
    /// </summary>
    public void OnClickDecideBtn()
    {
        // Only empty strings are rejected, so a name made of spaces is accepted and saved.
        if (LastNameLbl.value == string.Empty || NameLbl.value == string.Empty)
        {
            Debug.LogWarning("name is empty string...");
            return;
        }

        GameDataManager.GameDatas.user_last_name = LastNameLbl.value;
        GameDataManager.GameDatas.user_name = NameLbl.value;
        GameDataManager.SaveData();
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // The prologue is requested as story index 1 in the Prologue category before the story
        // start popup opens.
        GameManager.SelectedStoryIndex = 1;
        GameDataManager.GameDatas.selected_story = GameManager.eStoryCategory.Prologue;
        PopupController.CallPopup(PopupController.ePopup.StoryStartPopup, null, null);
    }
}
