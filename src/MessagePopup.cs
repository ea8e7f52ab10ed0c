/*
 * Shows the text passed as "message_text" in a label and closes on the button. A missing key
 * yields null from the Hashtable, so the label gets null text.
 */
using System.Collections;
using UnityEngine;

public class MessagePopup : TorsatoBasePopup
{
	#region Variable
	public UILabel MessageTextLbl;

	private string m_pMsgText;
	#endregion

	#region GameLoop
	public override void Initialize(Hashtable args)
	{
		m_pMsgText = (string)args["message_text"];
	}

	// Use this for initialization
	void Start ()
	{
		MessageTextLbl.text = m_pMsgText;
	}
	#endregion

	#region View_Callback
	public void OnClickCloseBtn()
	{
		m_pSoundMng.PlaySe(Torsato.Lib.SoundManager.eSe.Decide);
		Close();
	}
	#endregion
}
