using UnityEngine;
using System.Collections;
using Torsato.Lib;

public class CharaHomePage : TorsatoBasePage
{
    // 課金
    PaymentUtil pu;

    void Start()
    {
        // PaymentUtil lives on this page object and goes away with it.
        pu = gameObject.AddComponent<PaymentUtil>();
    }

    /// <summary>
    /// 本編ボタンを押した時
    /// </summary>
    public void OnClickMainStoryBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        GameDataManager.GameDatas.selected_story = GameManager.eStoryCategory.Main;
        PopupController.CallPopup(PopupController.ePopup.StorySelectPopup);
    }

    /// <summary>
    /// 番外編1ボタンを押した時
    /// </summary>
    public void OnClickAnotherStoryBtn1()
    {
        selectAnotherStory(GameManager.eStoryCategory.Another1);
    }

    /// <summary>
    /// 番外編2ボタンを押した時
    /// </summary>
    public void OnClickAnotherStoryBtn2()
    {
        selectAnotherStory(GameManager.eStoryCategory.Another2);
    }

    /// <summary>
    /// 番外編3ボタンを押した時
    /// </summary>
    public void OnClickAnotherStoryBtn3()
    {
        selectAnotherStory(GameManager.eStoryCategory.Another3);
    }

    private void selectAnotherStory(GameManager.eStoryCategory story)
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        GameDataManager.GameDatas.selected_story = story;
        PopupController.CallPopup(PopupController.ePopup.AnotherStorySelectPopup);
    }

    /// <summary>
    /// アルバムボタンを押した時
    /// </summary>
    public void OnClickAlbumBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PageController.CallPage(PageController.ePage.AlbumPage);
    }

    /// <summary>
    /// 購入ボタンを押した時: 選択中のストーリーを購入
    /// </summary>
    public void OnClickBuyBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // OnMarketPurchase acts only while isBuying is set.
        pu.isBuying = true;
        pu.Buy();
    }

    /// <summary>
    /// ホームボタンを押した時
    /// </summary>
    public void OnClickHomeBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PageController.CallPage(PageController.ePage.MainPage);
    }
}
