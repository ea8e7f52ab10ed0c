/*
 * Shows one still image for a character, chosen by the "chara" and "index" arguments, and closes
 * on press.
 */
using System.Collections;
using UnityEngine;

public class StillPopup : TorsatoBasePopup
{
	#region Variable
	public Texture[] KajiStillImgs;
	public Texture[] KuryuStillImgs;
	public Texture[] KurosakiStillImgs;

	public UITexture StillTex;

	private Texture[] m_pCurSelectTexs;
	private int m_sIndex;
	#endregion

	#region GameLoop
	public override void Initialize(Hashtable args)
	{
		// A name outside these three cases leaves m_pCurSelectTexs null. "index" must hold a boxed
		// int for the cast below.
		switch (args["chara"].ToString())
		{
		case "Kaji":
			this.m_pCurSelectTexs = KajiStillImgs;
			break;
		case "Kuryu":
			this.m_pCurSelectTexs = KuryuStillImgs;
			break;
		case "Kurosaki":
			this.m_pCurSelectTexs = KurosakiStillImgs;
			break;
		}

		this.m_sIndex = (int)args["index"];
	}

	// Use this for initialization
	void Start()
	{
		StillTex.mainTexture = m_pCurSelectTexs[m_sIndex];
	}
	#endregion

	#region View_Callback
	/// <summary>
	/// Closes whatever the value of isPress, so the first press event dismisses the popup.
	/// </summary>
	public void OnPress(bool isPress)
	{
		m_pSoundMng.PlaySe(Torsato.Lib.SoundManager.eSe.Decide);
		Close();
	}
	#endregion
}
