/*
 * Awake shows the stored last and first names. The decide button writes the label texts back to
 * GameData and saves them, but does not close the popup.
 */
using UnityEngine;

public class NameInputPopup : TorsatoBasePopup
{
	#region Variable
	public UILabel LastNameLbl;
	public UILabel NameLbl;//名前ラベル
	#endregion

	#region GameLoop
	void Awake()
	{
		LastNameLbl.text = GameDataManager.GameDatas.user_last_name;
		NameLbl.text = GameDataManager.GameDatas.user_name;
	}
	#endregion

	#region View_Callback
	public void OnClickDecideBtn()
	{
		m_pSoundMng.PlaySe(Torsato.Lib.SoundManager.eSe.Decide);
		// If either name is empty, the method logs a warning and returns, leaving the stored names
		// unchanged.
		if (LastNameLbl.text == string.Empty || NameLbl.text == string.Empty)
		{
			Debug.LogWarning("name is empty string...");
			return;
		}
		GameDataManager.GameDatas.user_last_name = LastNameLbl.text;
		GameDataManager.GameDatas.user_name = NameLbl.text;
		GameDataManager.SaveData();
	}

	#endregion
}
