/*
 * Tabbed help popup with four pages. Each page pairs one background texture on ContentsBgTex with
 * one active text object while the other three are hidden. Start opens the how-to page, and
 * OnClickBtn switches pages by the clicked GameObject's name.
 */
using UnityEngine;

public class HowToPopup : TorsatoBasePopup
{
	#region Variable
	public Texture HowToBgImg;
	public Texture AdviceBgImg;
	public Texture ConfirmBgImg;
	public Texture PolicyBgImg;

	public UITexture ContentsBgTex;
	public GameObject HowToTextObj;
	public GameObject AdviceTextObj;
	public GameObject ConfirmTextObj;
	public GameObject PolicyTextObj;
	public UIScrollView ScrollViewCom;
	#endregion

	#region GameLoop
	// Use this for initialization
	void Start ()
	{
		ContentsBgTex.mainTexture = HowToBgImg;
		HowToTextObj.SetActive(true);
		AdviceTextObj.SetActive(false);
		ConfirmTextObj.SetActive(false);
		PolicyTextObj.SetActive(false);
		// Resets the scroll view after the content changes, so a page does not open at the
		// previous page's scroll offset.
		ScrollViewCom.ResetPosition();
	}
	#endregion

	#region View_Callback
	public void OnClickBtn(GameObject obj)
	{
		m_pSoundMng.PlaySe(Torsato.Lib.SoundManager.eSe.Decide);
		// The case strings must match the buttons' GameObject names exactly; any other name plays
		// the sound but leaves the current page as it was.
		switch (obj.name)
		{
		case "HowToBtn":
			ContentsBgTex.mainTexture = HowToBgImg;
			HowToTextObj.SetActive(true);
			AdviceTextObj.SetActive(false);
			ConfirmTextObj.SetActive(false);
			PolicyTextObj.SetActive(false);
			ScrollViewCom.ResetPosition();
			break;
		case "AdviceBtn":
			ContentsBgTex.mainTexture = AdviceBgImg;
			HowToTextObj.SetActive(false);
			AdviceTextObj.SetActive(true);
			ConfirmTextObj.SetActive(false);
			PolicyTextObj.SetActive(false);
			ScrollViewCom.ResetPosition();
			break;
		case "ConfirmBtn":
			ContentsBgTex.mainTexture = ConfirmBgImg;
			HowToTextObj.SetActive(false);
			AdviceTextObj.SetActive(false);
			ConfirmTextObj.SetActive(true);
			PolicyTextObj.SetActive(false);
			ScrollViewCom.ResetPosition();
			break;
		case "PolicyBtn":
			ContentsBgTex.mainTexture = PolicyBgImg;
			HowToTextObj.SetActive(false);
			AdviceTextObj.SetActive(false);
			ConfirmTextObj.SetActive(false);
			PolicyTextObj.SetActive(true);
			ScrollViewCom.ResetPosition();
			break;
		default:
			break;
		}
	}
	#endregion
}
