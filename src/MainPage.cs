/*
 * Drives the main menu screen. It sets the invite button's look from the extra-story unlock flags,
 * and each button handler plays the decide sound and then moves to a page or popup through
 * PageController or PopupController. On start, a coroutine checks whether any extra story can
 * still be unlocked. If so, it asks the server through a DBModel how many times the player's
 * invite code has been entered, and it grants one invite incentive for each newly reached
 * threshold, showing an image popup for each grant. The next button reads the saved character and
 * story category from GameDataManager.GameDatas to pick where play resumes.
 */
using Torsato.Lib;
using System.Collections;
using static GeneralEnum;
using UnityEngine;

public class MainPage : TorsatoBasePage
{
    // 招待申請ボタン
    public GameObject OnInviteContents;
    public GameObject OffInviteContents;
    /// <summary>
    /// Awake assigns OnReleaseInviteBtnImg to this field once an extra story is released, and gives
    /// OffInviteBtnTex the matching OffReleaseInviteBtnImg.
    /// </summary>
    public ChangeTexture OnInviteBtnTex;
    public UITexture OffInviteBtnTex;
    public Texture OnReleaseInviteBtnImg;
    public Texture OffReleaseInviteBtnImg;
    public GameObject GetImgObj;

    ResourceText rt;

    /// <summary>
    /// Runs before Start. Once any of the three extra stories is released, the invite button gets
    /// the released images and GetImgObj is hidden. Otherwise the default images stay and GetImgObj
    /// is shown. Both branches show the on contents and hide the off contents.
    /// </summary>
    void Awake()
    {
        if (GameDataManager.GameDatas.release_kaji_extra_story ||
           GameDataManager.GameDatas.release_kuryu_extra_story ||
           GameDataManager.GameDatas.release_kurosaki_extra_story)
        {
            OnInviteBtnTex.ChangeTex = OnReleaseInviteBtnImg;
            OffInviteBtnTex.mainTexture = OffReleaseInviteBtnImg;
            OnInviteContents.SetActive(true);
            OffInviteContents.SetActive(false);
            GetImgObj.SetActive(false);
        }
        else
        {
            OnInviteContents.SetActive(true);
            OffInviteContents.SetActive(false);
            GetImgObj.SetActive(true);
        }
    }

    /// <summary>
    /// Unity runs this as a coroutine. It stops early when all three extra stories are already
    /// released, when the device has no network, or when no invite code is stored, so no server
    /// call is made in those cases.
    /// </summary>
    IEnumerator Start()
    {
        // 全リワード開放されていたら撤退
        if (GameDataManager.GameDatas.release_kaji_extra_story &&
            GameDataManager.GameDatas.release_kuryu_extra_story &&
            GameDataManager.GameDatas.release_kurosaki_extra_story)
        {
            yield break;
        }

        // 通信
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield break;
        }

        // コード取得
        string code = Util.GetInviteCode(false);
        if (string.IsNullOrEmpty(code))
        {
            yield break;
        }

        int addenable = 0;
        int count = 0;

        // A new GameObject hosts the DBModel so its coroutine can run. The yield waits until
        // GetInviteData has finished, and its callback has set count, before the thresholds are
        // checked.
        DBModel model = new GameObject("DBModel").AddComponent<DBModel>();
        yield return StartCoroutine(model.GetInviteData((ic) =>
        {
            // A null result counts as zero entries.
            count = (ic == null) ? 0 : ic.InputCount;
        }));

        //入力数を足して解放したシナリオに応じてインセンを表示
        if (GameDataManager.GameDatas.is_code_inputed)
        {
            // A code the player entered themselves counts as one more entry on top of the server
            // count.
            count += 1;
        }

        // Each threshold adds one grant only while the matching extra story is still locked.
        // Example: with count 2, Kaji already released and the other two locked, the first check
        // adds 0, the second adds 1 and the third adds 0 because 2 is not above 2, so addenable is
        // 1.
        if (count > 0 && !GameDataManager.GameDatas.release_kaji_extra_story)
        {
            addenable += 1;
        }

        if (count > 1 && !GameDataManager.GameDatas.release_kuryu_extra_story)
        {
            addenable += 1;
        }

        if (count > 2 && !GameDataManager.GameDatas.release_kurosaki_extra_story)
        {
            addenable += 1;
        }
        if (addenable > 0)
        {
            for (int i = 0; i < addenable; i++)
            {
                // The character that gets unlocked comes from the return value of
                // Util.AddInsentive, not from which threshold matched. A return of None means
                // nothing was granted, and no popup is shown.
                GameManager.eCharactor chara = Util.AddInsentive(Util.InsentiveType.Invite);
                if (chara != GameManager.eCharactor.None)
                {
                    int num = 0;
                    // Maps the character to the popup's background number: Kaji 1, Kuryu 2,
                    // Kurosaki 3. Any other value leaves 0.
                    switch (chara)
                    {
                        case GameManager.eCharactor.Kaji:
                            num = 1;
                            break;
                        case GameManager.eCharactor.Kuryu:
                            num = 2;
                            break;
                        case GameManager.eCharactor.Kurosaki:
                            num = 3;
                            break;
                    }

                    Hashtable args = new Hashtable();
                    args.Add("background", num);
                    PopupController.CallPopup(PopupController.ePopup.ImagePopup, args);
                }
            }
        }
    }

    /// <summary>
    /// Before the tutorial is cleared, the player must pick a character first. After that, this
    /// button goes straight to the character home.
    /// </summary>
    public void OnClickStoryBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        if (!GameDataManager.GameDatas.tutorial_clear)
        {
            // キャラ選択画面
            PageController.CallPage(PageController.ePage.CharaSelectPage);
        }
        else
        {
            // ホーム
            PageController.CallPage(PageController.ePage.CharaHomePage);
        }
    }

    public void OnClickCharaSelectBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PageController.CallPage(PageController.ePage.CharaSelectPage);
    }

    /// <summary>
    /// Resumes play from the last selected character and story category. The first switch loads
    /// that story's episode index, its release flag and the character's share flag. With no
    /// character selected, or a category that is not matched, these stay 0 and false. The second
    /// switch then picks a page or the start popup from those values.
    /// </summary>
    public void OnClickNextBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // 最後に選択したキャラが、最後に選択したストーリーで何話を開放しているか判定
        int index = 0;
        bool share = false;
        bool release = false;
        GameData gd = GameDataManager.GameDatas;

        switch (gd.selected_charactor)
        {
            case GameManager.eCharactor.Kaji:
                share = gd.kaji_share;
                switch (gd.selected_story)
                {
                    case GameManager.eStoryCategory.Main:
                        index = gd.kaji_story_index;
                        release = gd.release_kaji_story;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        index = gd.kaji_another_story_1_index;
                        release = gd.release_kaji_another_story_1;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        index = gd.kaji_another_story_2_index;
                        release = gd.release_kaji_another_story_2;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        index = gd.kaji_another_story_3_index;
                        release = gd.release_kaji_another_story_3;
                        break;
                    case GameManager.eStoryCategory.Extra:
                        index = gd.kaji_extra_story_index;
                        release = gd.release_kaji_extra_story;
                        break;
                }
                break;
            case GameManager.eCharactor.Kuryu:
                share = gd.kuryu_share;
                switch (gd.selected_story)
                {
                    case GameManager.eStoryCategory.Main:
                        index = gd.kuryu_story_index;
                        release = gd.release_kuryu_story;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        index = gd.kuryu_another_story_1_index;
                        release = gd.release_kuryu_another_story_1;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        index = gd.kuryu_another_story_2_index;
                        release = gd.release_kuryu_another_story_2;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        index = gd.kuryu_another_story_3_index;
                        release = gd.release_kuryu_another_story_3;
                        break;
                    case GameManager.eStoryCategory.Extra:
                        index = gd.kuryu_extra_story_index;
                        release = gd.release_kuryu_extra_story;
                        break;
                }
                break;
            case GameManager.eCharactor.Kurosaki:
                share = gd.kurosaki_share;
                switch (gd.selected_story)
                {
                    case GameManager.eStoryCategory.Main:
                        index = gd.kurosaki_story_index;
                        release = gd.release_kurosaki_story;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        index = gd.kurosaki_another_story_1_index;
                        release = gd.release_kurosaki_another_story_1;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        index = gd.kurosaki_another_story_2_index;
                        release = gd.release_kurosaki_another_story_2;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        index = gd.kurosaki_another_story_3_index;
                        release = gd.release_kurosaki_another_story_3;
                        break;
                    case GameManager.eStoryCategory.Extra:
                        index = gd.kurosaki_extra_story_index;
                        release = gd.release_kurosaki_extra_story;
                        break;
                }
                break;
            default:
                break;
        }

        // プロローグをやっていない場合
        if (gd.selected_story == GameManager.eStoryCategory.Prologue)
        {
            // キャラ選択未つ
            if (gd.selected_charactor == GameManager.eCharactor.None)
            {
                // In the prologue, the player goes to character select if no character is chosen
                // yet, and to the character home once one is.
                PageController.CallPage(PageController.ePage.CharaSelectPage);
            }
            // キャラ選択積み 
            else
            {
                PageController.CallPage(PageController.ePage.CharaHomePage);
            }
        }
        else
        {
            switch (gd.selected_story)
            {
                // In the main story, episode 1 without a share sends the player to the share page,
                // and episode 2 not yet released returns them home. Otherwise the next episode
                // opens while index is below 12. Example: index 5 sets SelectedStoryIndex to 6,
                // while index 12 or more calls nothing. The share flag is read only in this case.
                case GameManager.eStoryCategory.Main:
                    {
                        // 現在1話目で、シェア機能が使われていない場合
                        if (index == 1 && !share)
                        {
                            PageController.CallPage(PageController.ePage.SnsSharePage);
                        }
                        // 現在2話目で、シナリオが解放されていない場合
                        else if (index == 2 && !release)
                        {
                            PageController.CallPage(PageController.ePage.CharaHomePage);
                        }
                        // 上記以外で、シナリオが未完了の場合
                        else if (index < 12)
                        {
                            GameManager.SelectedStoryIndex = index + 1;
                            PopupController.CallPopup(PopupController.ePopup.StoryStartPopup);
                        }
                    }
                    break;
                // The three side stories follow the same steps, with a release gate at episode 1
                // and a limit of 13, so index 12 still opens episode 13.
                case GameManager.eStoryCategory.Another1:
                case GameManager.eStoryCategory.Another2:
                case GameManager.eStoryCategory.Another3:
                    {
                        // 現在1話目で、シナリオが解放されていない場合
                        if (index == 1 && !release)
                        {
                            PageController.CallPage(PageController.ePage.CharaHomePage);
                        }
                        // 上記以外で、シナリオが未完了の場合
                        else if (index < 13)
                        {
                            GameManager.SelectedStoryIndex = index + 1;
                            PopupController.CallPopup(PopupController.ePopup.StoryStartPopup);
                        }
                    }
                    break;
                // Extra stories always go to their own home page, whatever the index.
                case GameManager.eStoryCategory.Extra:
                    PageController.CallPage(PageController.ePage.ExtraHomePage);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Once any extra story is released, the invite button leads to the extra-story home instead of
    /// the invite page, matching the images that Awake chose.
    /// </summary>
    public void OnClickInviteBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        if (GameDataManager.GameDatas.release_kaji_extra_story ||
            GameDataManager.GameDatas.release_kuryu_extra_story ||
            GameDataManager.GameDatas.release_kurosaki_extra_story)
        {
            PageController.CallPage(PageController.ePage.ExtraHomePage);
        }
        else
        {
            PageController.CallPage(PageController.ePage.InvitePage);
        }
    }

    public void OnClickNewsBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PopupController.CallPopup(PopupController.ePopup.NewsPopup);
    }

    public void OnClickSettingBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PageController.CallPage(PageController.ePage.SettingPage);
    }
}
