/*
 * Downloads game assets from an S3 bucket into the app's persistent data folder and records in the
 * save data what has been fetched. Each public entry point picks a bucket prefix from the game
 * state and hands it to Download. It sets done_dl flags on GameDataManager.GameDatas or on the
 * given GameData only when Download reports no error. Download lists the prefix through
 * StorageClient, makes local folders for zero-size keys, and fetches the rest one at a time. It
 * updates a shared progress pair that TotalNum, DoneNum and Progress read. ValidateUpdate compares
 * a version text from the bucket with the running version.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class StorageManager : MonoBehaviour
{
    private StorageClient storageClient;

    void Awake()
    {
        if (storageClient == null)
        {
            // The client is added to this same GameObject; StorageClient does the listing and the
            // transfers that Download waits on.
            storageClient = gameObject.AddComponent<StorageClient>();
        }

        // Reading Instance here triggers the one-time load of the connection settings that supply
        // the bucket name.
        rt = ResourceText.Instance;
        baseDir = Application.persistentDataPath;
    }

    private ResourceText rt;

    private string baseDir;
    /// <summary>
    /// Key is the total step count and Value the steps done, both set by Download; before the first
    /// download both are 0.
    /// </summary>
    private KeyValuePair<int, int> prog = new KeyValuePair<int,int>();

    #region 外部アクセス

    public int TotalNum
    {
        get { return prog.Key; }
    }

    public int DoneNum
    {
        get { return prog.Value; }
    }

    public KeyValuePair<int, int> Progress
    {
        get { return prog; }
    }

    // 課金動線ダウンロード
    public void DownloadOnInsentive(object chara)
    {
        // The object overloads cast their argument to the typed form and forward it; an argument
        // of the wrong type throws at the cast.
        DownloadOnInsentive((GameManager.eCharactor)(int)chara);
    }
    // 課金ダウンロード
    public void DownloadOnPayment(object data)
    {
        DownloadOnPayment((GameData)data);
    }
    // 課金ダウンロード
    public void DownloadForRestore(object data)
    {
        DownloadForRestore((GameData)data);
    }
    // アップデートダウンロード
    public void DownloadOnUpdate(object currentVersion)
    {
        // Any object is accepted here, because its ToString text is used as the version.
        DownloadOnUpdate(currentVersion.ToString());
    }

    /// <summary>
    /// 初回起動時、ゲーム内アセット取得
    /// </summary>
    public void DownloadOnInstall()
    {
        var bn = rt.ExternalConnect.S3BucketName;
        var dir = "release/firstdownload/";

        // A failed listing or file leaves the flag off, so the next start downloads again.
        if (!Download(bn, dir)) return;

        // Only a first download with no error sets this flag, and SaveEnd is then set to null.
        GameDataManager.GameDatas.done_dl_first = true;
        GameDataManager.SaveEnd = null;
    }

    /// <summary>
    /// 課金動線ダウンロード
    /// </summary>
    public void DownloadOnInsentive(GameManager.eCharactor chara)
    {
        var bn = rt.ExternalConnect.S3BucketName;
        var dir = string.Empty;

        // Every character maps to the same release/ prefix, and None or any other value returns
        // without downloading. The Download result is not used for any flag.
        switch (chara)
        {
            case GameManager.eCharactor.Kaji:
                dir = "release/";
                break;
            case GameManager.eCharactor.Kuryu:
                dir = "release/";
                break;
            case GameManager.eCharactor.Kurosaki:
                dir = "release/";
                break;
            default:
                return;
        }

        Download(bn, dir);
   }

    /// <summary>
    /// 課金後のダウンロード
    /// </summary>
    public void DownloadOnPayment(GameData data)
    {
        var bn = rt.ExternalConnect.S3BucketName;
        var chara = data.selected_charactor;
        var story = data.selected_story;

        // 未選択状態ならリターン
        if (chara == GameManager.eCharactor.None) return;

        var dir = "release/accounting/";

        // The path joins the character number and the story, e.g. Kuryu (2) with Another1 gives
        // release/accounting/2_another1_Accounting/; Prologue and Extra return before any
        // download.
        switch (story)
        {
            case GameManager.eStoryCategory.Main:
                dir = dir + ((int)chara).ToString() + "_story_Accounting/";
                break;
            case GameManager.eStoryCategory.Another1:
                dir = dir + ((int)chara).ToString() + "_another1_Accounting/";
                break;
            case GameManager.eStoryCategory.Another2:
                dir = dir + ((int)chara).ToString() + "_another2_Accounting/";
                break;
            case GameManager.eStoryCategory.Another3:
                dir = dir + ((int)chara).ToString() + "_another3_Accounting/";
                break;
            default:
                return;
        }
        Debug.Log(dir);
        if (!Download(bn, dir)) return;

        // Each character and story pair has its own done_dl field, and these are set only after
        // Download has returned without a failure.
        switch (chara)
        {
            case GameManager.eCharactor.Kaji:
                switch (story)
                {
                    case GameManager.eStoryCategory.Main:
                        GameDataManager.GameDatas.done_dl_kaji_story = true;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        GameDataManager.GameDatas.done_dl_kaji_another_story_1 = true;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        GameDataManager.GameDatas.done_dl_kaji_another_story_2 = true;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        GameDataManager.GameDatas.done_dl_kaji_another_story_3 = true;
                        break;
                    default:
                        return;                      
                }
                break;
            case GameManager.eCharactor.Kuryu:
                switch (story)
                {
                    case GameManager.eStoryCategory.Main:
                        GameDataManager.GameDatas.done_dl_kuryu_story = true;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        GameDataManager.GameDatas.done_dl_kuryu_another_story_1 = true;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        GameDataManager.GameDatas.done_dl_kuryu_another_story_2 = true;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        GameDataManager.GameDatas.done_dl_kuryu_another_story_3 = true;
                        break;
                    default:
                        return;
                }
                break;
            case GameManager.eCharactor.Kurosaki:
                switch (story)
                {
                    case GameManager.eStoryCategory.Main:
                        GameDataManager.GameDatas.done_dl_kurosaki_story = true;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        GameDataManager.GameDatas.done_dl_kurosaki_another_story_1 = true;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        GameDataManager.GameDatas.done_dl_kurosaki_another_story_2 = true;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        GameDataManager.GameDatas.done_dl_kurosaki_another_story_3 = true;
                        break;
                    default:
                        return;
                }
                break;
            default:
                return;
        }

        GameDataManager.SaveEnd = null;
    }

    /// <summary>
    /// 課金後のダウンロード
    /// </summary>
    public void DownloadForRestore(GameData data)
    {
        var bn = rt.ExternalConnect.S3BucketName;
        System.Type settingdata = typeof(GameData);
        System.Reflection.FieldInfo Flg, DDFlg;
        var dir = "release/accounting/";

        // Each row of OpenDlFlagDestinations names a purchase flag field and a download flag field
        // of GameData, both read by reflection as bools. A row is downloaded whenever its purchase
        // flag is set.
        for (var i = 0; i < GeneralEnum.OpenDlFlagDestinations.GetLength(0); i++)
        {
            var flg = GeneralEnum.OpenDlFlagDestinations[i, 0];
            var ddFlg = GeneralEnum.OpenDlFlagDestinations[i, 1];

            Flg = settingdata.GetField(flg);
            DDFlg = settingdata.GetField(ddFlg);

            var isBuy = (bool)Flg.GetValue(data);
            var isDl = (bool)DDFlg.GetValue(data);

            if (isBuy)
            {
                dir = "release/accounting/";
                // Rows are taken four per character: row i gives character i / 4 + 1, and the
                // switch gives the story, e.g. row 6 gives 2_another2_Accounting/. Rows from 12 up
                // are skipped.
                var chara = i / 4 + 1;
                switch (i)
                {
                    case 0:
                    case 4:
                    case 8:
                        dir = dir + chara.ToString() + "_story_Accounting/";
                        break;
                    case 1:
                    case 5:
                    case 9:
                        dir = dir + chara.ToString() + "_another1_Accounting/";
                        break;
                    case 2:
                    case 6:
                    case 10:
                        dir = dir + chara.ToString() + "_another2_Accounting/";
                        break;
                    case 3:
                    case 7:
                    case 11:
                        dir = dir + chara.ToString() + "_another3_Accounting/";
                        break;
                    default:
                        continue;
                }
                // The download flag is written into the passed GameData only after a run with no
                // error, so a failed row stays unmarked.
                if (Download(bn, dir))
                {
                    DDFlg.SetValue(data, true);
                }
            }
        }
        GameDataManager.SaveEnd = null;
    }
    /// <summary>
    /// アップデートチェック＆適用
    /// </summary>
    public IEnumerator ValidateUpdate(string currentVersion, System.Action<bool> needUpdate)
    {
        // The only yield is the early break, so the whole check runs on the first MoveNext of the
        // enumerator.
        var ret = false;

        var bn = rt.ExternalConnect.S3BucketName;
        var version = storageClient.DownloadText(bn, "release/version.xml");
        // DownloadText returns an empty string when the download fails: no update is reported.
        if (string.IsNullOrEmpty(version))
        {
            needUpdate(false);
            yield break;
        }

        var currntVers = Util.ConvertVersionStringForCompare(currentVersion);
        var updtVers = Util.ConvertVersionStringForCompare(version);

        // 先頭から比べて最初に違う桁が現状バージョンより大きければ対象あり(ない桁は0)
        for (var i = 0; i < currntVers.Length || i < updtVers.Length; i++)
        {
            var currnt = (i < currntVers.Length) ? currntVers[i] : 0;
            var updt = (i < updtVers.Length) ? updtVers[i] : 0;
            if (currnt != updt)
            {
                ret = currnt < updt;
                break;
            }
        }

        // The callback is called once with the result, after the server text has arrived or failed.
        needUpdate(ret);
    }

    /// <summary>
    /// アップデート専用
    /// </summary>
    public void DownloadOnUpdate(string currentVersion)
    {
        var bn = rt.ExternalConnect.S3BucketName;
        var dir = "release/";

        // フォルダ読み込みの前には必ず
        storageClient.DownloadText(bn, "release/update.xml");
        // The result of Download is discarded, and nothing in this method marks the update as
        // applied.
        Download(bn, dir);
    }
    #endregion
    #region 単純化

    /// <summary>
    /// s3Keyを指定して、keyがディレクトリならディレクトリを作る
    /// keyがファイルならダウンロード
    /// </summary>
    /// <returns>一覧もファイルもすべて取得できたか</returns>
    private bool Download(string bucketName, string dir)
    {
        // 全体ディレクトリ取得するまでもやらしといてください
        var objList = storageClient.GetObjectKeyList(bucketName, dir);
        while (objList == null) continue;
        // ok starts from the listing's error state and can only be cleared after that. One failed
        // file makes the whole call report failure, while later files are still fetched.
        var ok = !storageClient.isError;

        // ディレクトリは手書きでやるか、現状列挙で
        var bufCount = objList.Count;
        // Total is the object count plus one and Done starts at 1, e.g. three objects run from 1
        // of 4 to 4 of 4; an empty listing leaves 1 of 1.
        prog = new KeyValuePair<int, int>(bufCount + 1, 1);

        if (bufCount > 0)
        {
            var cnt = 1;
            // 列挙
            foreach (var objs in objList)
            {
                // A size of zero marks a folder key, and its local path drops the listing prefix
                // from the key, e.g. prefix release/ with key release/img/ gives baseDir/img/.
                if (objs.Value == 0)
                {
                    // ディレクトリ作成
                    var folderName = baseDir + "/" + objs.Key.Replace(dir, string.Empty);

                    if (!Directory.Exists(folderName))
                    {
                        Directory.CreateDirectory(folderName);
                    }
                }
                else
                {
                    // キー指定してダウンロード
                    storageClient.DownloadResourceBucket(bucketName, objs.Key, baseDir, dir);

                    // ダウンロード終了まで待機
                    while (storageClient.isRunning) continue;
                    ok = ok && !storageClient.isError;
                }
                cnt++;
                // Progress advances after every key, folders included.
                prog = new KeyValuePair<int, int>(bufCount + 1, cnt);
            }
        }
        return ok;
    }
    #endregion
}
