/*
 * Shows the end-of-story screen, then moves on to a chosen page. Start marks the story as read and
 * saves it. It then picks the background and title textures from the story category, the selected
 * character and the story index, and decides the next page. Update counts to WaitTimer, and a
 * press skips the wait. m_bStopTimer is shared by both paths, so the page call and Close happen
 * only once.
 */
using Torsato.Lib;
using UnityEngine;

public class StoryEndPopup : TorsatoBasePopup {
	
	public Texture PrologueBgImgs;
	
	public Texture[] MainStoryEndBgImgs;
	public Texture[] MainStoryNormalEndBgImgs;
	public Texture[] MainStoryHappyEndBgImgs;
	public Texture[] MainStoryEndTitleImgs;
	
	public Texture[] AnotherStoryEndBgImgs;
	public Texture[] AnotherStoryNHPEndBgImgs;
	public Texture[] AnotherStoryEndTitleImgs;
	
	public Texture[] ExtraStoryEndBgImgs;
	public Texture[] ExtraStoryEndTitleImgs;
	
	public UITexture BgTex;
	public UITexture TitleTex;
	
	float m_fCurTimer;
	bool m_bStopTimer;
	
	public float WaitTimer = 3.0f;
	
	private PageController.ePage nextPage = PageController.ePage.TitlePage;
	
	
	// Use this for initialization
	void Start () {
		// Zero-based index into the per-character texture arrays; a character value of 1 gives
		// index 0.
		int num = (int)GameDataManager.GameDatas.selected_charactor - 1;
		GameDataManager.SetStoryReadEnd();
		GameDataManager.SaveData();
		
		switch(GameDataManager.GameDatas.selected_story){
			case GameManager.eStoryCategory.Main:
				// Story indices above 11 (that is, 12 and 13) use title 1, and all others use
				// title 0.
				TitleTex.mainTexture = MainStoryEndTitleImgs[(GameManager.SelectedStoryIndex > 11)? 1: 0];
				
				// Index 12 uses the normal-end art and 13 the happy-end art; every other index
				// uses the regular end art.
				if (GameManager.SelectedStoryIndex == 12){
					BgTex.mainTexture = MainStoryNormalEndBgImgs[num];
				}else if (GameManager.SelectedStoryIndex == 13){
					BgTex.mainTexture = MainStoryHappyEndBgImgs[num];
				}else{
					BgTex.mainTexture = MainStoryEndBgImgs[num];
				}
				
				bool is_share = false;
				int story_index = 0;
				switch(GameDataManager.GameDatas.selected_charactor){
				case GameManager.eCharactor.Kaji: 	is_share = GameDataManager.GameDatas.kaji_share; 		story_index = GameDataManager.GameDatas.kaji_story_index; 		break;
				case GameManager.eCharactor.Kuryu: 	is_share = GameDataManager.GameDatas.kuryu_share; 		story_index = GameDataManager.GameDatas.kuryu_story_index;		break;
				case GameManager.eCharactor.Kurosaki: 	is_share = GameDataManager.GameDatas.kurosaki_share; 	story_index = GameDataManager.GameDatas.kurosaki_story_index;	break;
				default: break;
				}
				// The share page appears only when this character has not shared yet and its story
				// index is exactly 1.
				if (is_share == false && story_index == 1){
					nextPage = PageController.ePage.SnsSharePage;
				}else{
					nextPage = PageController.ePage.CharaHomePage;
				}
				
				break;
			case GameManager.eStoryCategory.Another1: case GameManager.eStoryCategory.Another2: case GameManager.eStoryCategory.Another3:
				// Indices 11 to 13 use the NHP backgrounds, and indices above 10 use title 1.
				if (GameManager.SelectedStoryIndex == 11 || GameManager.SelectedStoryIndex == 12 || GameManager.SelectedStoryIndex == 13){
					BgTex.mainTexture = AnotherStoryNHPEndBgImgs[num];
				}else{
					BgTex.mainTexture = AnotherStoryEndBgImgs[num];
				}
				TitleTex.mainTexture = AnotherStoryEndTitleImgs[(GameManager.SelectedStoryIndex > 10)? 1: 0];
				
				nextPage = PageController.ePage.CharaHomePage;
				break;
			case GameManager.eStoryCategory.Prologue:
				BgTex.mainTexture = PrologueBgImgs;
				// Disabling the title also skips the resize below.
				TitleTex.enabled = false;
				
				// With no character chosen yet, the player goes on to character selection.
				if (GameDataManager.GameDatas.selected_charactor == GameManager.eCharactor.None){
					nextPage = PageController.ePage.CharaSelectPage;
				}else{
					nextPage = PageController.ePage.CharaHomePage;
				}
				break;
			case GameManager.eStoryCategory.Extra:
				BgTex.mainTexture = ExtraStoryEndBgImgs[num];				
				TitleTex.mainTexture = ExtraStoryEndTitleImgs[1];
				
				nextPage = PageController.ePage.ExtraHomePage;
				break;
		}
		
		// Sizes the title widget to its texture's pixel size.
		if (TitleTex.enabled){
			TitleTex.width = TitleTex.mainTexture.width;
			TitleTex.height = TitleTex.mainTexture.height;
		}
		
		m_bStopTimer = false;
	}
	
	void Update() {
		if( !m_bStopTimer ) {
			m_fCurTimer += Time.deltaTime;
			// With WaitTimer at 3.0 and 0.016-second frames, this fires after about 188 frames.
			if( m_fCurTimer >= WaitTimer ) {
				m_bStopTimer = true;
				
				// ポップアップ呼出
				PageController.CallPage(nextPage,null);				
				
				Close();
			}
		}
	}
	
	/// <summary>
	/// NGUI calls this on both press and release; since isPress is ignored, the first call triggers
	/// the transition.
	/// </summary>
	public void OnPress( bool isPress ) {
		// Ignores presses once the timer has fired or an earlier press has already moved on.
		if( m_bStopTimer ) {
			return;
		}
		
		m_bStopTimer = true;
		m_pSoundMng.PlaySe( SoundManager.eSe.Decide );
		
		// ポップアップ呼出
		PageController.CallPage(nextPage,null);
		
		Close();
	}
}
