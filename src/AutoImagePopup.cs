/*
 * Shows one background image at its full size. After WaitTimer seconds, or on the first press, it
 * opens the page named in its arguments, if any, and closes itself. Initialize must run before
 * Start, because Start uses the index that Initialize stores.
 */
using UnityEngine;
using System.Collections;
using Torsato.Lib;

public class AutoImagePopup : TorsatoBasePopup {

	public Texture[] BgTexs;
	public UITexture texture;
    public float WaitTimer = 3f;

	private int indexNum;
	private float 	m_fCurTimer;
	private bool 	m_bStopTimer;
    private string  callPage = string.Empty;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(Hashtable args)
    {
        // ToString lets "background" be passed as a number or as a numeric string. A missing
        // "call_page" leaves callPage null, so no page is opened.
        indexNum = int.Parse(args["background"].ToString());
        callPage = (string)args["call_page"];
    }

    /// <summary>
    /// 初期化
    /// </summary>
	void Start () {
		texture.mainTexture = BgTexs[indexNum];
		texture.width = BgTexs[indexNum].width;
		texture.height = BgTexs[indexNum].height;
	}

    /// <summary>
    /// 常時処理
    /// </summary>
	void Update () {
		if (!m_bStopTimer)
		{
			m_fCurTimer += Time.deltaTime;
			if (m_fCurTimer >= WaitTimer)
			{
				// Setting m_bStopTimer here, and checking it in OnPress, means the page is called
				// and the popup closed at most once.
				m_bStopTimer = true;

                if (!string.IsNullOrEmpty(callPage))
                {
                    // callPage must exactly match an ePage name, for example "MainPage";
                    // Enum.Parse throws otherwise.
                    PageController.ePage tCallPage = (PageController.ePage)System.Enum.Parse(typeof(PageController.ePage), callPage);
                    PageController.CallPage(tCallPage);
                }
                
                Close();
            }
		}
	}

    public void OnPress(bool isPress)
    {
        if (m_bStopTimer)
            return;

        m_bStopTimer = true;

        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        if (!string.IsNullOrEmpty(callPage))
        {
            PageController.ePage tCallPage = (PageController.ePage)System.Enum.Parse(typeof(PageController.ePage), callPage);
            PageController.CallPage(tCallPage);
        }

        Close();
    }
}
