using UnityEngine;
using System.Collections;
using Torsato.Lib;

public class CharaSelectPage : TorsatoBasePage
{
    /// <summary>
    /// 梶ボタンを押した時
    /// </summary>
    public void OnClickKajiBtn()
    {
        selectChara(GameManager.eCharactor.Kaji);
    }

    /// <summary>
    /// 久流ボタンを押した時
    /// </summary>
    public void OnClickKuryuBtn()
    {
        selectChara(GameManager.eCharactor.Kuryu);
    }

    /// <summary>
    /// 黒崎ボタンを押した時
    /// </summary>
    public void OnClickKurosakiBtn()
    {
        selectChara(GameManager.eCharactor.Kurosaki);
    }

    /// <summary>
    /// Choosing a route ends the tutorial; the character's image shows, then the character home.
    /// </summary>
    private void selectChara(GameManager.eCharactor chara)
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        GameDataManager.GameDatas.selected_charactor = chara;
        GameDataManager.GameDatas.tutorial_clear = true;
        GameDataManager.SaveData();

        Hashtable args = new Hashtable();
        args.Add("background", (int)chara);
        args.Add("call_page", PageController.ePage.CharaHomePage.ToString());
        PopupController.CallPopup(PopupController.ePopup.AutoImagePopup, args);
    }
}
