/*
 * Offers sharing to Facebook or Twitter over a background for the selected character, plus
 * navigation to the character home page or the main page. Each share checks connectivity first. It
 * shows an error popup when the device is offline or when the share call returns false.
 */
using UnityEngine;
using System.Collections;
using Torsato.Lib;

public class SnsSharePage : TorsatoBasePage {

    public Texture[]    CharaTexs;
    public UITexture    BgImg;

    private void Awake()
    {
        // The selected character's enum value minus one picks the background; for example, a value
        // of 1 uses CharaTexs[0].
        int tCharaNum = (int)GameDataManager.GameDatas.selected_charactor;

        BgImg.mainTexture = CharaTexs[tCharaNum - 1];   
    }

    /// <summary>
    /// フェイスブックボタンを押した時
    /// </summary>
    public void OnClickFacebookBtn()
    {
        // When offline, the error popup appears without the decide sound and no ExternalUtil is
        // added.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ErrorPopup();
            return;
        }

        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        // Each click adds another ExternalUtil component to this object and shares through it.
        ExternalUtil tExUtil    = gameObject.AddComponent<ExternalUtil>();
        if (!tExUtil.ShareWithInsentive(ExternalUtil.ExternalConnectType.FACEBOOK))
            ErrorPopup();
    }

    /// <summary>
    /// ツイッターボタンを押した時
    /// </summary>
    public void OnClickTwitterBtn()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ErrorPopup();
            return;
        }

        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        ExternalUtil tExUtil    = gameObject.AddComponent<ExternalUtil>();
        if (!tExUtil.ShareWithInsentive(ExternalUtil.ExternalConnectType.TWITTER))
            ErrorPopup();
    }

    /// <summary>
    /// ストーリー選択ボタンを押した時
    /// </summary>
    public void OnClickStoryBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PageController.CallPage(PageController.ePage.CharaHomePage);
    }

    /// <summary>
    /// ホームボタンを押した時
    /// </summary>
    public void OnClickHomeBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PageController.CallPage(PageController.ePage.MainPage);
    }

    /// <summary>
    /// Every caller here uses the default message, which is passed to the message popup under the
    /// "message_text" key.
    /// </summary>
    private void ErrorPopup(string message = "通信できませんでした。¥n通信環境のあるところで再度アクセスしてください")
    {
        Hashtable tHash = new Hashtable();
        tHash.Add("message_text", message);
        PopupController.CallPopup(PopupController.ePopup.MessagePopup, tHash, null);
    }
}
