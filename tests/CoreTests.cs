using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Reads GameDataManager.GameDatas on every access, so after LoadData it reflects whatever
    /// object that property then holds; the round-trip test checks that the loaded object is that
    /// same instance.
    /// </summary>
    static GameData Data { get { return GameDataManager.GameDatas; } }

    /// <summary>
    /// The file's path under persistent data, the folder that downloads are copied into.
    /// </summary>
    static string Saved(string file) { return Path.Combine(Application.persistentDataPath, file); }

    /// <summary>
    /// The source is the sample bucket under bucket/app001-assets in the test output folder. key is
    /// the object key there, and file is the path relative to persistent data, so a copied file
    /// must match its source byte for byte as text.
    /// </summary>
    static void AssertCopied(string key, string file)
    {
        string bucket = Path.Combine(AppContext.BaseDirectory, "bucket", "app001-assets", key);
        Assert.Equal(File.ReadAllText(bucket), File.ReadAllText(Saved(file)));
    }

    /// <summary>
    /// The tests rely on SetStoryReadEnd taking route, category and chapter from these three
    /// values, so each must be set before the call.
    /// </summary>
    static void Read(GameManager.eCharactor chara, GameManager.eStoryCategory story, int index)
    {
        Data.selected_charactor = chara;
        Data.selected_story = story;
        GameManager.SelectedStoryIndex = index;
        GameDataManager.SetStoryReadEnd();
    }

    // Runs with the S3 stand-in over another folder that holds the bucket's files; the CloudFront stand-in still serves the sample bucket.
    static void WithBucket(string[] keys, Action run)
    {
        string root = Device.NewFolder("s3");
        foreach (var key in keys)
        {
            string file = Path.Combine(root, "app001-assets", key);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A key ending in '/' makes only a folder, like an S3 folder marker. Any other key
            // gets a file whose text is the key itself.
            if (!key.EndsWith("/")) File.WriteAllText(file, key);
        }
        // The variable is cleared in finally, so a failing run cannot leave later tests on this
        // folder.
        Environment.SetEnvironmentVariable("AWS_STUB_S3_ROOT", root);
        try { run(); }
        finally { Environment.SetEnvironmentVariable("AWS_STUB_S3_ROOT", null); }
    }

    // Steps frames until the callback has answered, for at most 100 frames.
    static T Await<T>(Func<Action<T>, System.Collections.IEnumerator> start, MonoBehaviour owner)
    {
        // The callback may answer during StartCoroutine itself, as the DBModel test with no own
        // code shows; the loop below then runs zero times.
        bool called = false;
        T result = default(T);
        owner.StartCoroutine(start(r => { called = true; result = r; }));
        // Each step is one 1/30 s frame, so 100 frames give the coroutine about 3.3 s of game time
        // before the assert fails.
        for (int i = 0; i < 100 && !called; i++) EngineLoop.Step(1 / 30f);
        Assert.True(called, "the coroutine never called back");
        return result;
    }

    [Fact]
    public void SaveData_LoadData_RoundTripsAcrossNewRead()
    {
        Device.Fresh();
        Data.selected_charactor = GameManager.eCharactor.Kurosaki;
        Data.selected_story = GameManager.eStoryCategory.Another2;
        // 0.1 + 0.2 is 0.30000000000000004 in double, so this checks the value survives the save
        // exactly and is not rounded. A bgm_volume of 0.0 checks that zero is kept and not
        // replaced by a default.
        Data.text_speed_value = 0.1 + 0.2;
        Data.bgm_volume = 0.0;
        Data.user_name = "花子";
        Data.kuryu_another_story_3_index = 7;
        Data.release_kaji_extra_story = true;
        Data.invite_code = "abc123";
        GameDataManager.SaveData();

        GameData loaded = null;
        // LoadEnd receives the GameData that LoadData produced.
        GameDataManager.LoadEnd = d => loaded = d;
        GameDataManager.LoadData();

        Assert.NotNull(loaded);
        Assert.Same(loaded, Data);
        Assert.Equal(GameManager.eCharactor.Kurosaki, loaded.selected_charactor);
        Assert.Equal(GameManager.eStoryCategory.Another2, loaded.selected_story);
        Assert.Equal(0.1 + 0.2, loaded.text_speed_value);
        // window_alpha_value and se_voluem are never set here, so these checks expect their
        // defaults: 0.8f widened to double, and 0.5.
        Assert.Equal((double)0.8f, loaded.window_alpha_value);
        Assert.Equal(0.0, loaded.bgm_volume);
        Assert.Equal(0.5, loaded.se_voluem);
        Assert.Equal("花子", loaded.user_name);
        Assert.Equal(7, loaded.kuryu_another_story_3_index);
        Assert.True(loaded.release_kaji_extra_story);
        Assert.False(loaded.release_kuryu_extra_story);
        Assert.Equal("abc123", loaded.invite_code);
    }

    [Fact]
    public void SetStoryReadEnd_RaisesProgress_UnlocksStill_SetsFlag_AndSaves()
    {
        Device.Fresh();
        Assert.False(GameDataManager.IsStoryReadEnd());
        // KAJI_STILL_NUM[2] is the chapter whose still is the third one, so only kaji_still_3 may
        // be set after reading it.
        Read(GameManager.eCharactor.Kaji, GameManager.eStoryCategory.Main, GameManager.KAJI_STILL_NUM[2]);

        Assert.True(GameDataManager.IsStoryReadEnd());
        // Rereads the save file, which proves that SetStoryReadEnd saved the change.
        GameDataManager.LoadData();
        Assert.Equal(GameManager.KAJI_STILL_NUM[2], Data.kaji_story_index);
        Assert.True(Data.kaji_still_3);
        Assert.False(Data.kaji_still_1 || Data.kaji_still_2 || Data.kaji_still_4 || Data.kaji_still_5);
    }

    [Fact]
    public void SetStoryReadEnd_KeepsHigherIndex_CountsExtra_PerRoute()
    {
        Device.Fresh();
        // Replaying an earlier chapter keeps the higher index; the still follows the saved index.
        Read(GameManager.eCharactor.Kaji, GameManager.eStoryCategory.Main, GameManager.KAJI_STILL_NUM[3]);
        Read(GameManager.eCharactor.Kaji, GameManager.eStoryCategory.Main, GameManager.KAJI_STILL_NUM[1]);
        // The index stays at KAJI_STILL_NUM[3], so kaji_still_4 is set; kaji_still_2, which
        // belongs to the chapter at [1], stays locked.
        Assert.Equal(GameManager.KAJI_STILL_NUM[3], Data.kaji_story_index);
        Assert.True(Data.kaji_still_4);
        Assert.False(Data.kaji_still_2);

        // A chapter without a still unlocks nothing.
        Read(GameManager.eCharactor.Kurosaki, GameManager.eStoryCategory.Main, 2);
        Assert.Equal(2, Data.kurosaki_story_index);
        Assert.False(Data.kurosaki_still_1 || Data.kurosaki_still_2 || Data.kurosaki_still_3);

        // Side stories only rise, too.
        Read(GameManager.eCharactor.Kuryu, GameManager.eStoryCategory.Another1, 5);
        Read(GameManager.eCharactor.Kuryu, GameManager.eStoryCategory.Another1, 2);
        Assert.Equal(5, Data.kuryu_another_story_1_index);

        // Extra counts each finish, whatever index is selected.
        Read(GameManager.eCharactor.Kaji, GameManager.eStoryCategory.Extra, 1);
        Read(GameManager.eCharactor.Kaji, GameManager.eStoryCategory.Extra, 1);
        // Two finishes of chapter 1 give a count of 2, not 1.
        Assert.Equal(2, Data.kaji_extra_story_index);

        // The sixth still exists only on six-still routes.
        Read(GameManager.eCharactor.Kuryu, GameManager.eStoryCategory.Main, GameManager.KURYU_STILL_NUM[5]);
        // KURYU_STILL_NUM[5] maps to the sixth still. kurosaki_still_6 stays false because nothing
        // was read on that route.
        Assert.True(Data.kuryu_still_6);
        Assert.False(Data.kuryu_still_5);
        Assert.False(Data.kurosaki_still_6);

        // Reloading shows that the extra count and the sixth still were saved.
        GameDataManager.LoadData();
        Assert.Equal(2, Data.kaji_extra_story_index);
        Assert.True(Data.kuryu_still_6);
    }

    [Fact]
    public void Util_Deserialize_InviteCode_Hash_Version()
    {
        Device.Fresh();
        // The XML root is ConnectConfig, and its child elements fill the fields of the same name.
        var config = Util.Deserialize<ExternalConnectConfig>("<ConnectConfig><AppId>x9</AppId><S3BucketName>b</S3BucketName></ConnectConfig>");
        Assert.Equal("x9", config.AppId);
        Assert.Equal("b", config.S3BucketName);

        // With no invite code the result is empty, even when a prefix is asked for.
        Assert.Equal(string.Empty, Util.GetInviteCode(false));
        Assert.Equal(string.Empty, Util.GetInviteCode(true, "app001"));
        Data.invite_code = "code7";
        Assert.Equal("code7", Util.GetInviteCode(false));
        // With a prefix, the prefix and the code are joined by '_'.
        Assert.Equal("app001_code7", Util.GetInviteCode(true, "app001"));

        // The expected value is the SHA-256 digest of "abc" written as lowercase hex.
        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Util.GetHashCode("abc"));
        // The same non-ASCII input always gives the same hash, and inputs that differ by one
        // letter give different hashes.
        Assert.Equal(Util.GetHashCode("招待"), Util.GetHashCode("招待"));
        Assert.NotEqual(Util.GetHashCode("abd"), Util.GetHashCode("abc"));

        // The parts are numbers, not strings, so 12 will compare above 2.
        Assert.Equal(new[] { 1, 0, 12 }, Util.ConvertVersionStringForCompare("1.0.12"));
    }

    [Fact]
    public void AddInsentive_Tweet_SharesSelectedCharacter_NoneWithoutOne()
    {
        Device.Fresh();
        // With no character selected, a Tweet incentive returns None and sets no share flag.
        Assert.Equal(GameManager.eCharactor.None, Util.AddInsentive(Util.InsentiveType.Tweet));
        Assert.False(Data.kaji_share || Data.kuryu_share || Data.kurosaki_share);

        Data.selected_charactor = GameManager.eCharactor.Kurosaki;
        Assert.Equal(GameManager.eCharactor.Kurosaki, Util.AddInsentive(Util.InsentiveType.Tweet));
        // The reload proves that only kurosaki_share was saved.
        GameDataManager.LoadData();
        Assert.True(Data.kurosaki_share);
        Assert.False(Data.kaji_share || Data.kuryu_share);
    }

    [Fact]
    public void AddInsentive_Invite_ReleasesExtrasInRouteOrder_ThenNone()
    {
        Device.Fresh();
        // Each Invite releases the next locked extra story in the order Kaji, Kuryu, Kurosaki and
        // returns that character; the fourth call finds none left and returns None.
        Assert.Equal(GameManager.eCharactor.Kaji, Util.AddInsentive(Util.InsentiveType.Invite));
        GameDataManager.LoadData();
        Assert.True(Data.release_kaji_extra_story);
        Assert.False(Data.release_kuryu_extra_story || Data.release_kurosaki_extra_story);

        Assert.Equal(GameManager.eCharactor.Kuryu, Util.AddInsentive(Util.InsentiveType.Invite));
        Assert.Equal(GameManager.eCharactor.Kurosaki, Util.AddInsentive(Util.InsentiveType.Invite));
        Assert.Equal(GameManager.eCharactor.None, Util.AddInsentive(Util.InsentiveType.Invite));
        GameDataManager.LoadData();
        Assert.True(Data.release_kuryu_extra_story && Data.release_kurosaki_extra_story);
    }

    [Fact]
    public void AddPurchaseItem_ReleasesMatchingStory_UnknownIdFalse()
    {
        Device.Fresh();
        // MAIN_STORY_2_ITEM_ID releases release_kuryu_story, the one flag in the expected list
        // that the two other IDs do not account for.
        Assert.True(Util.AddPurchaseItem(ScenarioStoreAssets.MAIN_STORY_2_ITEM_ID));
        Assert.True(Util.AddPurchaseItem("app001_kaji_special_3"));
        // The ID spelled "spacial" is the one accepted for Kurosaki, and "special_2" for that
        // route returns false and releases nothing.
        Assert.True(Util.AddPurchaseItem("app001_kurosaki_spacial_2"));
        Assert.False(Util.AddPurchaseItem("app001_kurosaki_special_2"));

        GameDataManager.LoadData();
        var released = new List<string>();
        // Collects every public GameData field starting with release_ that is true and sorts it by
        // ordinal order, so the expected array must name exactly the three released stories.
        foreach (var f in typeof(GameData).GetFields())
            if (f.Name.StartsWith("release_") && (bool)f.GetValue(Data)) released.Add(f.Name);
        released.Sort(StringComparer.Ordinal);
        Assert.Equal(new[] { "release_kaji_another_story_3", "release_kurosaki_another_story_2", "release_kuryu_story" }, released);
    }

    [Fact]
    public void StorageManager_DownloadOnInstall_CopiesFirstDownload()
    {
        Device.Fresh();
        // CloudFront.Start serves the sample bucket, which the downloads below read from.
        CloudFront.Start();
        var sm = new GameObject("x").AddComponent<StorageManager>();
        sm.DownloadOnInstall();

        AssertCopied("release/firstdownload/a.txt", "a.txt");
        AssertCopied("release/firstdownload/b.txt", "b.txt");
        AssertCopied("release/firstdownload/scenario/c.txt", Path.Combine("scenario", "c.txt"));
        Assert.True(Data.done_dl_first);
        Assert.Equal(new KeyValuePair<int, int>(6, 6), sm.Progress);

        // A file that CloudFront can't give leaves the download to be done again.
        Device.Fresh();
        sm = new GameObject("x").AddComponent<StorageManager>();
        // The file list comes from the S3 folder, but the contents come from CloudFront's sample
        // bucket. That bucket has a.txt but no missing.txt, so a.txt still matches the sample
        // while done_dl_first stays false.
        WithBucket(new[] { "release/firstdownload/a.txt", "release/firstdownload/missing.txt" }, sm.DownloadOnInstall);
        AssertCopied("release/firstdownload/a.txt", "a.txt");
        Assert.False(Data.done_dl_first);
    }

    [Fact]
    public void StorageManager_DownloadOnPayment_And_Restore_CopyAccountingFiles()
    {
        Device.Fresh();
        CloudFront.Start();
        var sm = new GameObject("x").AddComponent<StorageManager>();
        Data.selected_charactor = GameManager.eCharactor.Kaji;
        Data.selected_story = GameManager.eStoryCategory.Main;
        // Kaji with Main selects release/accounting/1_story_Accounting. Only that story's done
        // flag is set.
        sm.DownloadOnPayment(Data);
        AssertCopied("release/accounting/1_story_Accounting/story.txt", "story.txt");
        Assert.True(Data.done_dl_kaji_story);
        Assert.False(Data.done_dl_kaji_another_story_1);

        Device.Fresh();
        sm = new GameObject("x").AddComponent<StorageManager>();
        Data.release_kaji_another_story_1 = Data.release_kaji_another_story_2 = Data.release_kaji_another_story_3 = true;
        // Restore copies the story for each release flag that is set. Only the three another flags
        // are set here, so story.txt must not appear and done_dl_kaji_story stays false.
        sm.DownloadForRestore(Data);
        for (int i = 1; i <= 3; i++)
            AssertCopied("release/accounting/1_another" + i + "_Accounting/another" + i + ".txt", "another" + i + ".txt");
        Assert.False(File.Exists(Saved("story.txt")));
        Assert.True(Data.done_dl_kaji_another_story_1 && Data.done_dl_kaji_another_story_2 && Data.done_dl_kaji_another_story_3);
        Assert.False(Data.done_dl_kaji_story);
    }

    [Fact]
    public void StorageManager_DownloadOnPayment_NoCharacterOrExtra_DownloadsNothing()
    {
        Device.Fresh();
        CloudFront.Start();
        var sm = new GameObject("x").AddComponent<StorageManager>();
        Data.selected_charactor = GameManager.eCharactor.None;
        Data.selected_story = GameManager.eStoryCategory.Main;
        // Neither a None character nor the Extra category has a paid download. The check below
        // finds no .txt file anywhere under persistent data.
        sm.DownloadOnPayment(Data);
        Data.selected_charactor = GameManager.eCharactor.Kaji;
        Data.selected_story = GameManager.eStoryCategory.Extra;
        sm.DownloadOnPayment(Data);

        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.txt", SearchOption.AllDirectories));
        Assert.False(Data.done_dl_kaji_story);
    }

    [Fact]
    public void StorageManager_ValidateUpdate_ComparesWithServerVersion()
    {
        Device.Fresh();
        CloudFront.Start();
        var sm = new GameObject("x").AddComponent<StorageManager>();
        // The four answers are true for 1.0.0 and 1.0 and false for 1.0.1 and 2.0.0, so the
        // shorter "1.0" compares as lower than 1.0.1.
        Assert.True(Await<bool>(cb => sm.ValidateUpdate("1.0.0", cb), sm));
        Assert.False(Await<bool>(cb => sm.ValidateUpdate("1.0.1", cb), sm));
        Assert.False(Await<bool>(cb => sm.ValidateUpdate("2.0.0", cb), sm));
        Assert.True(Await<bool>(cb => sm.ValidateUpdate("1.0", cb), sm));

        // No version text on the server: the answer is no update.
        WithBucket(new[] { "release/" }, () => Assert.False(Await<bool>(cb => sm.ValidateUpdate("1.0.0", cb), sm)));
    }

    [Fact]
    public void DBModel_InviteCode_ValidUntilSaved_ThenFound()
    {
        Device.Fresh();
        var db = new GameObject("x").AddComponent<DBModel>();
        string code = Guid.NewGuid().ToString("N").Substring(0, 8);

        // True means the code is unused. The record below is stored with the app001_ prefix, and
        // after that the same bare code is reported as taken.
        Assert.True(Await<bool>(cb => db.ValidateInviteCode(code, cb), db));
        db.UpdateInviteCondition(new InviteCondition { InviteCode = "app001_" + code, InputCount = 3, CreateDate = 100 });
        Assert.False(Await<bool>(cb => db.ValidateInviteCode(code, cb), db));

        var found = Await<InviteCondition>(cb => db.GetInviteData(code, cb), db);
        Assert.Equal("app001_" + code, found.InviteCode);
        Assert.Equal(3, found.InputCount);

        Data.invite_code = code;
        // With no argument, the lookup uses Data.invite_code.
        var own = Await<InviteCondition>(cb => db.GetInviteData(cb), db);
        Assert.Equal("app001_" + code, own.InviteCode);

        // A lookup that fails does not make a code unused.
        string table = Path.Combine(Environment.GetEnvironmentVariable("AWS_STUB_DYNAMODB_ROOT"), "InviteCondition.json");
        string items = File.ReadAllText(table);
        // Writing "{" makes the table unreadable JSON, so the lookup fails. The answer must still
        // be false, and finally puts the rows back for later tests.
        File.WriteAllText(table, "{");
        try { Assert.False(Await<bool>(cb => db.ValidateInviteCode("unknown1", cb), db)); }
        finally { File.WriteAllText(table, items); }
    }

    [Fact]
    public void DBModel_NoOwnCode_GivesNull_BusyModelAnswersSecondCallAtOnce()
    {
        Device.Fresh();
        var db = new GameObject("x").AddComponent<DBModel>();
        bool called = false;
        InviteCondition got = new InviteCondition();
        // With no invite_code saved, the callback runs during StartCoroutine with null, and
        // isRunning is already false afterwards.
        db.StartCoroutine(db.GetInviteData(r => { called = true; got = r; }));
        Assert.True(called);
        Assert.Null(got);
        Assert.False(db.isRunning);

        // While one lookup waits for its frame, a second call answers "not usable" at once.
        int answers = 0;
        db.StartCoroutine(db.ValidateInviteCode("busy1", r => answers += r ? 1 : 0));
        db.StartCoroutine(db.ValidateInviteCode("busy2", r => answers += r ? 100 : 10));
        for (int i = 0; i < 5; i++) EngineLoop.Step(1 / 30f);
        // 11 is 1 from busy1 answering true plus 10 from busy2 answering false. A 100 would mean
        // the second call had been looked up too.
        Assert.Equal(11, answers);
    }
}
