/*
 * Shows one texture from BgTexs, chosen by the "background" argument and sized to that texture's
 * own width and height.
 */
using System.Collections;
using UnityEngine;

public class ImagePopup : TorsatoBasePopup
{
	public Texture[] BgTexs;

	public UITexture texture;

	private int indexNum;

	// Use this for initialization
	public override void Initialize(Hashtable args)
	{
		// Without this key indexNum stays 0, and the first texture is shown.
		if (args.ContainsKey("background"))
		{
			indexNum = int.Parse(args["background"].ToString());
		}
	}

	void Start()
	{
		texture.mainTexture = BgTexs[indexNum];
		texture.width = BgTexs[indexNum].width;
		texture.height = BgTexs[indexNum].height;
	}

	#region View_Callback
	public void OnClickCloseBtn()
	{
		m_pSoundMng.PlaySe(Torsato.Lib.SoundManager.eSe.Decide);
		Close();
	}
	#endregion
}
