/*
 * Handles the title screen. On start, when online, it reads the store link from ResourceText and
 * has a branch that shows an update message whose callback opens that link. The start button
 * routes by saved progress: a cleared tutorial goes to the main page, and a finished first
 * download starts the prologue. Otherwise it needs network and shows an initial loading popup that
 * leads to name input.
 */
using Torsato.Lib;
using System.Collections;
using static GeneralEnum;
using LitJson;
using UnityEngine;

public class TitlePage : TorsatoBasePage
{
    public float LoadingTime = 130.0f;

    public GameObject LoadingPrefab;

    GameObject m_pLoadingObj;

    float m_fCurTimer;
    StorageManager sm;
    TorsatoBasePopup pop;

    ResourceText rt;
    string storeURL;

    void Start()
    {
        rt = ResourceText.Instance;

        //バージョンチェック
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            var app_version = "1.0.0";

            storeURL = rt.LanguageText.GPUrl;
            bool isVersionUP = false;

            //isVersionUPがtrueの場合
            if (isVersionUP == true)
            {
                //最新のアップデートがあるため、アップデートしてくださいというテキストのポップアップを出す
                Hashtable args = new Hashtable();
                args.Add("message_text", "最新のアップデートがあります。¥nStoreからダウンロードし、アプリを更新してください。");
                // The popup's callback opens the store link that was read from the language text
                // above.
                PopupController.CallPopup(PopupController.ePopup.MessagePopup, args, () =>
                {
                    Application.OpenURL(storeURL);
                });
            }
        }
    }

    /// <summary>
    /// Adds each frame's elapsed seconds to m_fCurTimer, so it holds the time this component has
    /// been updating.
    /// </summary>
    void Update()
    {
        m_fCurTimer += Time.deltaTime;
    }

    /// <summary>
    /// スタートボタン押下時
    /// </summary>
    public void OnClickStartBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // GameObject.Find only finds active objects by name, so the button must be active at this
        // point. Hiding it means it cannot be pressed again while the next screen is being set up.
        GameObject.Find("StartBtn").SetActive(false);

        // チュートリアル済み
        if (GameDataManager.GameDatas.tutorial_clear)
        {
            PageController.CallPage(PageController.ePage.MainPage);
        }
        // 初回DLフラグ保存済み
        else if(GameDataManager.GameDatas.done_dl_first)
        {
            // Selects episode 1 of the prologue through the same GameManager and GameDatas fields
            // that MainPage sets before it opens the same popup.
            GameManager.SelectedStoryIndex = 1;
            GameDataManager.GameDatas.selected_story = GameManager.eStoryCategory.Prologue;
            PopupController.CallPopup(PopupController.ePopup.StoryStartPopup);
        }
        // 未チュートリアル
        else
        {
            // 通信できない
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Hashtable args = new Hashtable();
                args.Add("message_text", "通信できませんでした。¥n通信環境のあるところで再度起動してください");
                PopupController.CallPopup(PopupController.ePopup.MessagePopup, args);
                return;
            }
            Hashtable loadingInfo = new Hashtable();
            loadingInfo.Add("type", LoagingType.Initial);
            // The loading popup's callback moves to the name input page. The popup that is
            // returned is kept in pop.
            pop = PopupController.CallPopup(PopupController.ePopup.Loading,
                                               loadingInfo,
                                               () =>
                                               {
                                                   PageController.CallPage(PageController.ePage.NameInputPage);
                                               });
        }
    }
}
