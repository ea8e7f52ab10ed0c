/*
 * Builds the story-select popup for the selected character's chosen side story and sends each
 * button press on to the story start popup. Awake reads the saved progress count for that
 * character and story from the game data. Buttons below the count get a read mark, the button at
 * the count stays playable and the rest are greyed out and disabled. The three ending buttons
 * unlock together once the count reaches 10. Each click handler plays a sound, saves the game
 * data, stores a story index in GameManager.SelectedStoryIndex and then opens the story start
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Torsato.Lib;

public class AnotherStorySelectPopup : TorsatoBasePopup {

    public GameObject[]     StoryBtns;
    public GameObject       NormalEndBtn;
    public GameObject       HappyEndBtn;
    public GameObject       ExtraEndBtn;
    public GameObject       ReadMarkObj;
    public Texture[]        UnReleaseBtnImgs;
    public Texture[]        OffNormalEndBtnImgs, OnNormalEndBtnImgs;
    public Texture[]        OffHappyEndBtnImgs, OnHappyEndBtnImgs;
    public Texture[]        OffExtraEndBtnImgs, OnExtraEndBtnImgs;
    public UITexture        NormalEndBtnTex, HappyEndBtnTex, ExtraEndBtnTex;

    private UIButton[]      m_pStoryBtns;
    private UIButton        m_pNormalEndBtn, m_pHappyEndBtn, m_pExtraEndBtn;
    /// <summary>
    /// ChangeTexture components of the three ending buttons; when the endings are unlocked, their
    /// ChangeTex is set to the character's On image.
    /// </summary>
    private ChangeTexture   m_pNormalEndBtnCT, m_pHappyEndBtnCT, m_pExtraEndBtnCT;

    private void Awake()
    {
        // Stays 0 when the character or story matches no case, so only the first story button is
        // playable and the endings stay locked.
        int tReadNum = 0;

        GameData    tGameData = GameDataManager.GameDatas;

        switch (tGameData.selected_charactor)
        {
            case GameManager.eCharactor.Kaji:
                switch (tGameData.selected_story)
                {
                    case GameManager.eStoryCategory.Another1:
                        tReadNum = tGameData.kaji_another_story_1_index;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        tReadNum = tGameData.kaji_another_story_2_index;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        tReadNum = tGameData.kaji_another_story_3_index;
                        break;
                }
                break;

            case GameManager.eCharactor.Kuryu:
                switch (tGameData.selected_story)
                {
                    case GameManager.eStoryCategory.Another1:
                        tReadNum = tGameData.kuryu_another_story_1_index;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        tReadNum = tGameData.kuryu_another_story_2_index;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        tReadNum = tGameData.kuryu_another_story_3_index;
                        break;
                }
                break;

            case GameManager.eCharactor.Kurosaki:
                switch (tGameData.selected_story)
                {
                    case GameManager.eStoryCategory.Another1:
                        tReadNum = tGameData.kurosaki_another_story_1_index;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        tReadNum = tGameData.kurosaki_another_story_2_index;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        tReadNum = tGameData.kurosaki_another_story_3_index;
                        break;
                }
                break;
        }

        // Worked example: with a count of 3, buttons 0 to 2 get a read mark and button 3 is the
        // next playable story. Buttons 4 onward get the image UnReleaseBtnImgs[i], a grey tint and
        // disabled input. UnReleaseBtnImgs uses the same index i, so it needs at least as many
        // entries as StoryBtns.
        int tCnt    = StoryBtns.Length;
        m_pStoryBtns    = new UIButton[tCnt];
        for (int i = 0; i < tCnt; i++)
        {
            m_pStoryBtns[i] = StoryBtns[i].GetComponent<UIButton>();

            if (i < tReadNum)
            {
                // Each read button gets its own copy of ReadMarkObj as a child, placed at the
                // template's local position.
                GameObject tObj = NGUITools.AddChild(StoryBtns[i], ReadMarkObj);
                tObj.transform.localPosition = ReadMarkObj.transform.localPosition;
            }
            else if (i == tReadNum)
            {
                // The template itself is hidden once, on the first unread button; copies made
                // before this are separate objects and stay visible. If every button is read, this
                // branch never runs.
                ReadMarkObj.SetActive(false);
            }
            else
            {
                StoryBtns[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = UnReleaseBtnImgs[i];
                StoryBtns[i].transform.FindChild("Texture").GetComponent<UITexture>().color = Color.gray;
                // Both the UIButton and the button's ChangeTexture are disabled, so a locked
                // button neither takes presses nor runs its texture change.
                m_pStoryBtns[i].enabled = false;
                m_pStoryBtns[i].GetComponent<ChangeTexture>().enabled = false;
            }
        }

        m_pNormalEndBtn = NormalEndBtn.GetComponent<UIButton>();
        m_pNormalEndBtnCT = NormalEndBtn.GetComponent<ChangeTexture>();

        m_pHappyEndBtn = HappyEndBtn.GetComponent<UIButton>();
        m_pHappyEndBtnCT = HappyEndBtn.GetComponent<ChangeTexture>();

        m_pExtraEndBtn = ExtraEndBtn.GetComponent<UIButton>();
        m_pExtraEndBtnCT = ExtraEndBtn.GetComponent<ChangeTexture>();

        // The character enum value minus one indexes the per-character texture arrays, so a value
        // of 1 picks element 0.
        int tCharaNum   = (int)tGameData.selected_charactor - 1;
        // Endings unlock only once the count reaches 10. Below that, all three get the Off image,
        // a grey tint, and disabled UIButton and ChangeTexture components.
        if (tReadNum < 10)
        {
            NormalEndBtnTex.mainTexture = OffNormalEndBtnImgs[tCharaNum];
            NormalEndBtnTex.color       = Color.gray;
            m_pNormalEndBtn.enabled = false;
            m_pNormalEndBtnCT.enabled = false;

            HappyEndBtnTex.mainTexture = OffHappyEndBtnImgs[tCharaNum];
            HappyEndBtnTex.color = Color.gray;
            m_pHappyEndBtn.enabled = false;
            m_pHappyEndBtnCT.enabled = false;

            ExtraEndBtnTex.mainTexture = OffExtraEndBtnImgs[tCharaNum];
            ExtraEndBtnTex.color = Color.gray;
            m_pExtraEndBtn.enabled = false;
            m_pExtraEndBtnCT.enabled = false;
        }
        else
        {
            // Unlocked endings keep the Off image as their resting texture and give the On image
            // to ChangeTexture as the texture to switch to.
            NormalEndBtnTex.mainTexture = OffNormalEndBtnImgs[tCharaNum];
            m_pNormalEndBtnCT.ChangeTex = OnNormalEndBtnImgs[tCharaNum];

            HappyEndBtnTex.mainTexture = OffHappyEndBtnImgs[tCharaNum];
            m_pHappyEndBtnCT.ChangeTex = OnHappyEndBtnImgs[tCharaNum];

            ExtraEndBtnTex.mainTexture = OffExtraEndBtnImgs[tCharaNum];
            m_pExtraEndBtnCT.ChangeTex = OnExtraEndBtnImgs[tCharaNum];
        }
    }

    /// <summary>
    /// Storyボタンを押した時
    /// </summary>
    public void OnClickStoryBtn(GameObject obj)
    {
        // The pressed button arrives as obj. A press from an object whose name does not contain
        // "StoryBtn" is ignored.
        if (obj == null)
            return;

        string tObjName = obj.name;
        if (tObjName.IndexOf("StoryBtn") != -1)
        {
            int tBtnIndexNum = -1;
            // Drops the first 8 characters, the length of "StoryBtn", so a name like "StoryBtn3"
            // yields 3. This relies on the prefix being at the start of the name, and int.Parse
            // throws if the rest is not a number.
            string num = tObjName.Remove(0, 8);
            tBtnIndexNum = int.Parse(num);

            m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
            // Progress is saved before the selected index changes and the popup opens; the ending
            // handlers below use the same order.
            GameDataManager.SaveData();
            GameManager.SelectedStoryIndex = tBtnIndexNum;
            PopupController.CallPopup(PopupController.ePopup.StoryStartPopup, null, null);
        }
    }

    /// <summary>
    /// NormalEndボタンを押した時
    /// </summary>
    public void OnClickNormalEndBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
        GameDataManager.SaveData();
        // The endings use fixed indexes 11, 12 and 13 instead of a number parsed from a button
        // name.
        GameManager.SelectedStoryIndex = 11;
        PopupController.CallPopup(PopupController.ePopup.StoryStartPopup, null, null);
    }

    /// <summary>
    /// HapppyEndボタンを押した時
    /// </summary>
    public void OnClickHappyEndBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
        GameDataManager.SaveData();
        GameManager.SelectedStoryIndex = 12;
        PopupController.CallPopup(PopupController.ePopup.StoryStartPopup, null, null);
    }

    /// <summary>
    /// ExtraEndボタンを押した時
    /// </summary>
    public void OnClickPremiumEndBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
        GameDataManager.SaveData();
        GameManager.SelectedStoryIndex = 13;
        PopupController.CallPopup(PopupController.ePopup.StoryStartPopup, null, null);
    }
    
    /// <summary>
    /// Closeボタンを押した時
    /// </summary>
    public void OnClickCloseBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Cancel);
        // Closes with the cancel sound, without saving or changing the selected index.
        Close();
    }
}
