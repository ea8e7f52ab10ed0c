/*
 * Shows a title card for the chosen story, then loads the "story" scene after WaitTimer seconds or
 * on the first touch. Start picks background and title images from the selected category, the
 * character and GameManager.SelectedStoryIndex, and Update or OnPress loads the scene once.
 */
using UnityEngine;

public class StoryStartPopup : TorsatoBasePopup
{
	public float WaitTimer = 3.0f;

	public Texture PrologueBgImgs;
	public Texture[] MainStoryStartBgImgs;
	public Texture[] MainStoryHappyEndStartBgImgs;
	public Texture[] MainStoryStartTitleImgs;
	public Texture[] AnotherStoryStartBgImgs;
	public Texture[] AnotherStoryStartTitleImgs;
	public Texture[] ExtraStoryStartBgImgs;
	public Texture[] ExtraStoryStartTitleImgs;

	public UITexture BgTex;
	public UITexture TitleTex;

	private float m_fCurTimer;
	private bool m_bStopTimer;

	private void Start()
	{
		int imgIndex = (int)GameDataManager.GameDatas.selected_charactor - 1;
		switch( GameDataManager.GameDatas.selected_story )
		{
			case GameManager.eStoryCategory.Main :
				// Story numbers start at 1, so story 13 reads title entry 12.
				TitleTex.mainTexture = MainStoryStartTitleImgs[ GameManager.SelectedStoryIndex - 1 ];
				if( GameManager.SelectedStoryIndex == 13 )
				{
					BgTex.mainTexture = MainStoryHappyEndStartBgImgs[ imgIndex ];
				}
				else
				{
					BgTex.mainTexture = MainStoryStartBgImgs[ imgIndex ];
				}
				break;
			case GameManager.eStoryCategory.Another1 :
			case GameManager.eStoryCategory.Another2 :
			case GameManager.eStoryCategory.Another3 :
				BgTex.mainTexture = AnotherStoryStartBgImgs[ imgIndex ];
				TitleTex.mainTexture = AnotherStoryStartTitleImgs[ GameManager.SelectedStoryIndex - 1 ];
				break;
			case GameManager.eStoryCategory.Prologue :
				BgTex.mainTexture = PrologueBgImgs;
				// The prologue has no title image, so the sizing step below is skipped.
				TitleTex.enabled = false;
				break;
			case GameManager.eStoryCategory.Extra :
				BgTex.mainTexture = ExtraStoryStartBgImgs[ imgIndex ];
				TitleTex.mainTexture = ExtraStoryStartTitleImgs[ imgIndex ];
				break;
		}

		if( TitleTex.enabled )
		{
			// Sizes the title widget to its texture's pixel size.
			TitleTex.width = TitleTex.mainTexture.width;
			TitleTex.height = TitleTex.mainTexture.height;
		}

		m_bStopTimer = false;
	}

	void Update()
	{
		if( m_bStopTimer == false )
		{
			m_fCurTimer += Time.deltaTime;
			// With the default of 3 seconds, the scene loads on the first frame at or after 3
			// accumulated seconds.
			if( m_fCurTimer >= WaitTimer )
			{
				m_bStopTimer = true;
				Application.LoadLevel( "story" );
			}
		}
	}

	/// <summary>
	/// タッチしたときのコールバック
	/// </summary>
	public void OnPress( bool isPress )
	{
		// The shared flag makes the scene load only once, whether the timer or a press comes
		// first.
		if( m_bStopTimer ) { return; }

		m_bStopTimer = true;
		m_pSoundMng.PlaySe( Torsato.Lib.SoundManager.eSe.Decide );
		Application.LoadLevel( "story" );
	}

} // class StoryStartPopup
