using UnityEngine;
using System.Collections;
using Torsato.Lib;

public class InvitePage : TorsatoBasePage
{
    // InputInvitePopup accepts codes of this length only.
    private const int INVITE_CODE_LENGTH = 8;
    private const string INVITE_CODE_CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    public UILabel InviteCodeLbl;

    /// <summary>
    /// 招待コードが未発行なら発行して登録し、表示する
    /// </summary>
    IEnumerator Start()
    {
        if (string.IsNullOrEmpty(Util.GetInviteCode(false)) &&
            Application.internetReachability != NetworkReachability.NotReachable)
        {
            DBModel model = new GameObject("DBModel").AddComponent<DBModel>();
            string code = string.Empty;
            bool unused = false;
            // 未使用のコードが出るまで作り直す
            while (!unused)
            {
                code = createInviteCode();
                yield return StartCoroutine(model.ValidateInviteCode(code, (ret) => unused = ret));
                // 照会に失敗したら発行しない
                if (DynamoDBClient.Instance.isError)
                {
                    InviteCodeLbl.text = Util.GetInviteCode(false);
                    yield break;
                }
            }

            InviteCondition ic = new InviteCondition();
            ic.InviteCode = ResourceText.Instance.ExternalConnect.AppId + "_" + code;
            ic.InputCount = 0;
            ic.CreateDate = ic.UpdateDate = Util.GetUnixTimestamp();
            model.UpdateInviteCondition(ic);

            GameDataManager.GameDatas.invite_code = code;
            GameDataManager.SaveData();
        }

        InviteCodeLbl.text = Util.GetInviteCode(false);
    }

    private string createInviteCode()
    {
        System.Random random = new System.Random();
        char[] code = new char[INVITE_CODE_LENGTH];
        for (int i = 0; i < code.Length; i++)
        {
            code[i] = INVITE_CODE_CHARS[random.Next(INVITE_CODE_CHARS.Length)];
        }
        return new string(code);
    }

    /// <summary>
    /// ツイッターボタンを押した時
    /// </summary>
    public void OnClickTwitterBtn()
    {
        share(ExternalUtil.ExternalConnectType.TWITTER);
    }

    /// <summary>
    /// フェイスブックボタンを押した時
    /// </summary>
    public void OnClickFacebookBtn()
    {
        share(ExternalUtil.ExternalConnectType.FACEBOOK);
    }

    /// <summary>
    /// メールボタンを押した時
    /// </summary>
    public void OnClickMailBtn()
    {
        share(ExternalUtil.ExternalConnectType.MAIL);
    }

    private void share(ExternalUtil.ExternalConnectType type)
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        ExternalUtil tExUtil = gameObject.AddComponent<ExternalUtil>();
        if (!tExUtil.ShareWithInvite(type))
        {
            Hashtable tHash = new Hashtable();
            tHash.Add("message_text", "通信できませんでした。¥n通信環境のあるところで再度アクセスしてください");
            PopupController.CallPopup(PopupController.ePopup.MessagePopup, tHash, null);
        }
    }

    /// <summary>
    /// コピーボタンを押した時
    /// </summary>
    public void OnClickCopyBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        ClipboadManager.CopyString(Util.GetInviteCode(false));
    }

    /// <summary>
    /// 招待コード入力ボタンを押した時
    /// </summary>
    public void OnClickInputBtn()
    {
        m_pSoundMng.PlaySe(SoundManager.eSe.Decide);

        PopupController.CallPopup(PopupController.ePopup.InputInvitePopup);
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
