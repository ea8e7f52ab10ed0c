/*
 * Runs the settings screen as four tabs, where each tab button lights its own image and opens its
 * popup. It also has a return button that saves and goes back to the main page, and a purchase
 * restore button. Start adds a PaymentUtil component and opens tab 0.
 */
using Torsato.Lib;
using static GeneralEnum;
using System.Collections;
using UnityEngine;

public class SettingPage : TorsatoBasePage
{
    // バナータブ
    public UITexture[] TabBtnTexs;
    /// <summary>
    /// Indexed in parallel with TabBtnTexs, so both image arrays need at least as many entries as
    /// TabBtnTexs.
    /// </summary>
    public Texture[] TabOnBtnImgs;
    public Texture[] TabOffBtnImgs;

    // 課金
    PaymentUtil pu;

    // 現在選択中のタブインデックス
    int m_sSelectedTabIndex = -1;

    void Start()
    {
        pu = gameObject.AddComponent<PaymentUtil>();

        // 初期設定はオプション
        this.changeTab( 0 );
        PopupController.CallPopup(PopupController.ePopup.SettingPopup);
    }

    /// <summary>
    /// Returns false and changes nothing when index is already selected, so tapping the current tab
    /// does not reopen its popup. Otherwise every tab gets its off image, and then index gets its
    /// on image. Because the selection starts at -1, the first call from Start always succeeds.
    /// </summary>
    bool changeTab( int index )
    {
        if( this.m_sSelectedTabIndex != index )
        {
            this.m_sSelectedTabIndex = index;

            for( int i=0; i < this.TabBtnTexs.Length; i++ )
            {
                this.TabBtnTexs[i].mainTexture = this.TabOffBtnImgs[i];
            }

            this.TabBtnTexs[index].mainTexture = this.TabOnBtnImgs[index];

            return true;
        }

        return false;
    }

    public void OnClickSettingBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // Tab indices 0 to 3 pair with the settings, name input, how-to and Q&A popups in that
        // order.
        if (this.changeTab(0))
            PopupController.CallPopup(PopupController.ePopup.SettingPopup);
    }

    public void OnClickNameInputBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        if (this.changeTab(1))
            PopupController.CallPopup(PopupController.ePopup.NameInputPopup);
    }

    public void OnClickHowToBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        if (this.changeTab(2))
            PopupController.CallPopup(PopupController.ePopup.HowToPopup);
    }

    public void OnClickQandABtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        if (this.changeTab(3))
            PopupController.CallPopup(PopupController.ePopup.QandAPopup);
    }

    public void OnClickReturnBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // 保存
        GameDataManager.SaveData();

        // Data is saved before the popup closes and the page changes.
        PopupController.ClosePopup();
        PageController.CallPage(PageController.ePage.MainPage);
    }

    public void OnClickRestoreBtn()
    {
        this.m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // With no network, only a message popup is shown. Otherwise the restore runs through the
        // PaymentUtil that Start added, with isRestore set just before the call.
        Hashtable args = new Hashtable();

        // 通信が使用できない
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            args.Add("message_text", "通信できませんでした。¥n通信できるところでお試しください");
            PopupController.CallPopup(PopupController.ePopup.MessagePopup, args);
            return;
        }
        //課金のリストア
        pu.isRestore = true;
        pu.Restore();
    }
}
