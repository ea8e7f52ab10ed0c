/*
 * Drives each screen through Host's typed lines after setting game data and the static story
 * selection by hand, then checks page and popup types, story engine settings, files and the saved
 * data. Select fixes the character, category and chapter that the start popup, end popup and story
 * boot read; Online switches the reachability the screens test before going online. Downloads
 * served by the local CloudFront server run in real time, so WaitFor polls frames for them, and
 * ToStory crosses from the main scene into the story scene. Each test starts from Device.Fresh and
 * requires EngineLoop.Errors to be empty at the end.
 */
using System.IO;
using System.Linq;
using Soomla.Store;
using Torsato.Lib;
using UnityEngine;
using Utage;
using Xunit;
using Chara = GameManager.eCharactor;
using Story = GameManager.eStoryCategory;

/// <summary>Each screen driven through the host's scenes and prefabs, as typed lines drive it.</summary>
public class ScreenTests
{
    /// <summary>
    /// Read on every use, so it follows the instance that the latest Device.Fresh loaded.
    /// </summary>
    static GameData Data { get { return GameDataManager.GameDatas; } }

    /// <summary>
    /// Looks under persistentDataPath, a folder Device.Fresh makes new for each test, so a file
    /// found there was written during this test.
    /// </summary>
    static bool Downloaded(string file) { return File.Exists(Path.Combine(Application.persistentDataPath, file)); }

    /// <summary>
    /// SelectedStoryIndex lives on GameManager rather than in GameData, and Device.Fresh does not
    /// touch it, so each test sets all three together.
    /// </summary>
    static void Select(Chara chara, Story story, int index)
    {
        Data.selected_charactor = chara;
        Data.selected_story = story;
        GameManager.SelectedStoryIndex = index;
    }

    static void Online(bool online)
    {
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    // Downloads run on a thread in real time: lets frames run until the condition holds, for at most about 15 s.
    static void WaitFor(System.Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++) Host.Run("wait 0.5");
        // The failure message carries Host.Screen(), so a timeout reports what was showing.
        Assert.True(done(), "timed out: " + Host.Screen());
    }

    // From the main scene into the story scene through the start popup, until the page waits for a tap.
    static void ToStory()
    {
        // The popup is opened directly; 0.1 s lets it open, OnPress starts the load, and 1 s lets
        // the story scene take over.
        PopupController.CallPopup(PopupController.ePopup.StoryStartPopup);
        Host.Run("wait 0.1");
        Host.Run("OnPress");
        Host.Run("wait 1");
        Assert.Equal("story", EngineLoop.SceneName);
    }

    /// <summary>
    /// The endings count as open when the popup's HappyEndBtn child has its UIButton enabled.
    /// </summary>
    static bool EndingsOpen() { return Host.Popup.transform.FindChild("HappyEndBtn").GetComponent<UIButton>().enabled; }

    [Fact]
    public void NewGameBootsToTitleAndSavedGameToo()
    {
        Device.Fresh();
        // Restart drops the in-memory data, so the boot below must load from the save, here from
        // an empty one.
        Device.Restart();
        Host.Start();
        Assert.IsType<TitlePage>(Host.Page);

        GameDataManager.GameDatas.tutorial_clear = true;
        GameDataManager.SaveData();
        // The second boot reads tutorial_clear back from the save, yet still starts at the title
        // page; only Start leads to the main page.
        Device.Restart();
        Host.Start();
        Assert.IsType<TitlePage>(Host.Page);
        Assert.True(GameDataManager.GameDatas.tutorial_clear);
        Host.Run("OnClickStartBtn");
        Assert.IsType<MainPage>(Host.Page);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TitleStartDownloadsFirstAssetsThenNameEntry_OfflineShowsMessage()
    {
        Device.Fresh();
        CloudFront.Start();
        Device.Restart();
        // Offline, Start shows a message, stays on the title and leaves done_dl_first false.
        Online(false);
        Host.Start();
        Host.Run("OnClickStartBtn");
        Assert.IsType<MessagePopup>(Host.Popup);
        Assert.IsType<TitlePage>(Host.Page);
        Assert.False(Data.done_dl_first);

        Online(true);
        // Restart again so the boot reloads the save before the online attempt.
        Device.Restart();
        Host.Start();
        Host.Run("OnClickStartBtn");
        WaitFor(() => Host.Page is NameInputPage);
        Assert.True(Device.Saved().done_dl_first);
        // The first assets include a nested path, so scenario/c.txt checks that subfolders are
        // made under persistentDataPath.
        Assert.True(Downloaded("a.txt") && Downloaded("b.txt") && Downloaded("scenario/c.txt"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void NameEntrySavesNamesAndOpensPrologue_RefusesEmptyField()
    {
        Device.Fresh();
        Host.Start();
        PageController.CallPage(PageController.ePage.NameInputPage);
        Host.Run("wait 0.1");
        // No value after the field name empties the last-name field.
        Host.Run("type LastNameLbl");
        Host.Run("type NameLbl 花子");
        Host.Run("OnClickDecideBtn");
        // An empty field refuses silently: no popup, user_name keeps its earlier value rather than
        // the typed one, and nothing is saved since Device.Fresh.
        Assert.Null(Host.Popup);
        Assert.Equal("結花", Data.user_name);
        Assert.Null(Device.Saved());

        Host.Run("type LastNameLbl 山田");
        Host.Run("OnClickDecideBtn");
        // With both fields filled, the names are saved and the start popup opens for prologue
        // chapter 1.
        Assert.IsType<StoryStartPopup>(Host.Popup);
        Assert.Equal(Story.Prologue, Data.selected_story);
        Assert.Equal(1, GameManager.SelectedStoryIndex);
        Assert.Equal("山田", Device.Saved().user_last_name);
        Assert.Equal("花子", Device.Saved().user_name);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StoryStartPopupLoadsStoryOnPressOrAfterThreeSeconds()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 4);
        Host.Start();
        PopupController.CallPopup(PopupController.ePopup.StoryStartPopup);
        Host.Run("wait 0.1");
        var start = Assert.IsType<StoryStartPopup>(Host.Popup);
        // The title images are zero-based, so chapter 4 shows entry 3.
        Assert.Same(start.MainStoryStartTitleImgs[3], start.TitleTex.mainTexture);
        Host.Run("OnPress");
        Assert.Equal("story", EngineLoop.SceneName);

        // A second boot with the prologue, left without a press to test the timer.
        Select(Chara.None, Story.Prologue, 1);
        Host.Start();
        PopupController.CallPopup(PopupController.ePopup.StoryStartPopup);
        // Still in the main scene at 2.5 s and in the story scene by 3.1 s, so the popup moves on
        // by itself in between.
        Host.Run("wait 2.5");
        Assert.Equal("main", EngineLoop.SceneName);
        Host.Run("wait 0.6");
        Assert.Equal("story", EngineLoop.SceneName);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StoryBootPicksFullOrFreeScenarioAndHandsNameAndSettingsToEngine()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 4);
        Data.release_kaji_story = true;
        Data.user_last_name = "山田";
        Data.user_name = "花子";
        Data.text_speed_value = 0.7;
        Data.window_alpha_value = 0.6;
        Data.bgm_mute = true;
        Data.se_voluem = 0.4;
        Host.Start();
        ToStory();
        var boot = UnityEngine.Object.FindObjectOfType<UtageUguiBoot>();
        var engine = UnityEngine.Object.FindObjectOfType<AdvEngine>();
        // The released Kaji story picks the full story type and data; the chapter index becomes
        // the start label, here "4".
        Assert.Equal(UtageUguiBoot.eStoryType.kaji_story, boot.m_eCurStory);
        Assert.Same(boot.Kaji_StoryData, boot.m_pCurStoryDatas);
        Assert.Equal("4", engine.StartScenarioLabel);
        Assert.Equal("花子", engine.Param.GetParameter("name"));
        Assert.Equal("山田", engine.Param.GetParameter("last_name"));
        Assert.Equal(0.7f, engine.Config.MessageSpeed);
        // Window transparency is one minus the stored alpha: 0.6 gives 0.4.
        Assert.Equal(0.4f, engine.Config.MessageWindowTransparency, 4);
        // bgm_mute zeroes both BGM and ambience, while the SE volume passes through as 0.4.
        Assert.Equal(0f, engine.Config.BgmVolume);
        Assert.Equal(0f, engine.Config.AmbienceVolume);
        Assert.Equal(0.4f, engine.Config.SeVolume);

        // Unreleased, the same chapter boots the free story type and data.
        Data.release_kaji_story = false;
        Data.bgm_mute = false;
        Data.se_mute = true;
        Host.Start();
        ToStory();
        boot = UnityEngine.Object.FindObjectOfType<UtageUguiBoot>();
        engine = UnityEngine.Object.FindObjectOfType<AdvEngine>();
        Assert.Equal(UtageUguiBoot.eStoryType.kaji_story_free, boot.m_eCurStory);
        Assert.Same(boot.Kaji_StoryData_Free, boot.m_pCurStoryDatas);
        // With bgm_mute off the BGM volume comes back as 0.5, and se_mute zeroes both SE and
        // voice.
        Assert.Equal(0.5f, engine.Config.BgmVolume);
        Assert.Equal(0f, engine.Config.SeVolume);
        Assert.Equal(0f, engine.Config.VoiceVolume);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StoryUiMenuSkipAutoOptionAndEndBackHome()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 2);
        Host.Start();
        ToStory();
        var ui = UnityEngine.Object.FindObjectOfType<AdvUguiManager>();
        var config = UnityEngine.Object.FindObjectOfType<AdvEngine>().Config;

        Host.Run("OnClickConfigBtn");
        Assert.Equal(AdvUiManager.UiStatus.ConfigMenu, ui.Status);
        // Turning auto on also closes the config menu; opening the menu again turns auto back off
        // before skip is tapped.
        Host.Run("OnTapAuto");
        Assert.True(config.IsAutoBrPage);
        Assert.Equal(AdvUiManager.UiStatus.Default, ui.Status);
        Host.Run("OnClickConfigBtn");
        Assert.False(config.IsAutoBrPage);
        Host.Run("OnTapSkip");
        Assert.True(config.IsSkip);
        Assert.Equal(AdvUiManager.UiStatus.Default, ui.Status);

        Host.Run("OnTapOptionBtn");
        Assert.IsType<SettingPopup>(Host.Popup);
        Assert.Equal(AdvUiManager.UiStatus.Option, ui.Status);
        // The option slider maps inversely: 0.3 gives a transparency of 0.7.
        Host.Run("OnChangeAlphaValue 0.3");
        Assert.Equal(0.7f, config.MessageWindowTransparency, 4);
        Host.Run("OnChangeSpeedValue 0.9");
        Assert.Equal(0.9f, config.MessageSpeed);
        Host.Run("OnClickCloseBtn");
        Assert.Null(Host.Popup);
        Assert.Equal(AdvUiManager.UiStatus.Default, ui.Status);
        // Closing the option popup saves the new text speed and returns the UI to its default
        // state.
        Assert.Equal(0.9, Device.Saved().text_speed_value);

        Host.Run("OnClickAdvEndBtn");
        // The end button only opens a confirm window; the home button in it leaves for the main
        // scene.
        Assert.Equal(AdvUiManager.UiStatus.Confirm, ui.Status);
        Assert.True(ui.ConfirmWindowObj.activeSelf);
        Host.Run("OnClickHomeBtn");
        Assert.Equal("main", EngineLoop.SceneName);
        Assert.IsType<MainPage>(Host.Page);
        Assert.Null(Host.Popup);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StoryEndPopupRecordsProgressAndPicksNextPage()
    {
        Device.Fresh();
        // An extra story's end counts the read and leads to the extra home.
        Select(Chara.Kuryu, Story.Extra, 1);
        Host.Start();
        // Opened directly over the boot page; the end popup reads the selection set just before.
        PopupController.CallPopup(PopupController.ePopup.StoryEndPopup);
        Host.Run("wait 0.1");
        Host.Run("OnPress");
        Assert.IsType<ExtraHomePage>(Host.Page);
        Assert.Equal(1, Device.Saved().kuryu_extra_story_index);

        // Main chapter 1 not shared yet: progress and the first still are saved, then the share page.
        Select(Chara.Kaji, Story.Main, 1);
        // Select switches the story without a new boot; 0.1 s is enough for the popup to save
        // progress, before any press.
        PopupController.CallPopup(PopupController.ePopup.StoryEndPopup);
        Host.Run("wait 0.1");
        Assert.Equal(1, Device.Saved().kaji_story_index);
        Assert.True(Device.Saved().kaji_still_1);
        Host.Run("OnPress");
        Assert.IsType<SnsSharePage>(Host.Page);

        // Already shared: the character home, after the popup's 3 s wait.
        Data.kaji_share = true;
        PopupController.CallPopup(PopupController.ePopup.StoryEndPopup);
        Host.Run("wait 3.1");
        Assert.IsType<CharaHomePage>(Host.Page);
        Assert.Null(Host.Popup);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void MainPageNextStoryRouting_AndInviteRewardOnStart()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 1);
        Data.kaji_story_index = 3;
        Data.release_kaji_story = true;
        Host.Start();
        // Index 3 with the story released leads to chapter 4, one past the saved index.
        Host.Run("OnClickNextBtn");
        Assert.IsType<StoryStartPopup>(Host.Popup);
        Assert.Equal(4, GameManager.SelectedStoryIndex);

        // Index 2 without the release leads to the character home instead of a start popup.
        Data.kaji_story_index = 2;
        Data.release_kaji_story = false;
        Host.Start();
        Host.Run("OnClickNextBtn");
        Assert.IsType<CharaHomePage>(Host.Page);
        Assert.Null(Host.Popup);

        // An extra story's next button leads to the extra home.
        Data.selected_story = Story.Extra;
        Host.Start();
        Host.Run("OnClickNextBtn");
        Assert.IsType<ExtraHomePage>(Host.Page);

        // The player's own code was entered once by a friend: the first extra story is released.
        string code = "SCR" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        Data.invite_code = code;
        // DBModel writes the item before the boot, so the start check finds an InputCount of 1.
        new GameObject("DBModel").AddComponent<DBModel>().UpdateInviteCondition(new InviteCondition { InviteCode = "app001_" + code, InputCount = 1 });
        Host.Start();
        Host.Run("wait 0.2");
        var image = Assert.IsType<ImagePopup>(Host.Popup);
        // The reward shows image 1 and releases only the Kaji extra story.
        Assert.Same(image.BgTexs[1], image.texture.mainTexture);
        Assert.True(Device.Saved().release_kaji_extra_story);
        Assert.False(Data.release_kuryu_extra_story);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StorySelectPopupsOpenChaptersByProgress()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 1);
        Data.tutorial_clear = true;
        Data.kaji_story_index = 3;
        Host.Start();
        Host.Run("OnClickStoryBtn");
        Host.Run("OnClickMainStoryBtn");
        Assert.IsType<StorySelectPopup>(Host.Popup);
        // Host.Run reports "refused" when a button will not act; with index 3 only chapters up to
        // 4 open.
        Assert.Contains("refused", Host.Run("OnClickStoryBtn StoryBtn5"));
        Assert.IsType<StorySelectPopup>(Host.Popup);
        Host.Run("OnClickStoryBtn StoryBtn4");
        Assert.IsType<StoryStartPopup>(Host.Popup);
        Assert.Equal(4, GameManager.SelectedStoryIndex);

        // Main endings open from index 11, not 10; the happy end starts chapter 13.
        Data.kaji_story_index = 10;
        Host.Run("OnClickMainStoryBtn");
        Assert.False(EndingsOpen());
        Data.kaji_story_index = 11;
        Host.Run("OnClickMainStoryBtn");
        Assert.True(EndingsOpen());
        Host.Run("OnClickHappyEndBtn");
        Assert.Equal(13, GameManager.SelectedStoryIndex);

        // Another-story endings open from index 10, one lower than the main story's, and at 9
        // chapter 10 still opens.
        Data.kaji_another_story_1_index = 9;
        Host.Run("OnClickAnotherStoryBtn1");
        Assert.IsType<AnotherStorySelectPopup>(Host.Popup);
        Assert.False(EndingsOpen());
        Host.Run("OnClickStoryBtn StoryBtn10");
        Assert.IsType<StoryStartPopup>(Host.Popup);
        Assert.Equal(10, GameManager.SelectedStoryIndex);
        Data.kaji_another_story_1_index = 10;
        Host.Run("OnClickAnotherStoryBtn1");
        Assert.True(EndingsOpen());
        Host.Run("OnClickPremiumEndBtn");
        Assert.Equal(13, GameManager.SelectedStoryIndex);
        // Choosing a premium end keeps the Another1 category selected.
        Assert.Equal(Story.Another1, Data.selected_story);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AlbumOpensUnlockedStillsOnly()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 1);
        Data.tutorial_clear = true;
        Data.kaji_still_2 = true;
        Host.Start();
        Host.Run("OnClickStoryBtn");
        Host.Run("OnClickAlbumBtn");
        var album = Assert.IsType<AlbumPage>(Host.Page);
        // Only kaji_still_2 is set: the sixth button is hidden and Album1 refuses.
        Assert.False(album.AlbumBtns[5].activeSelf);
        Assert.Contains("refused", Host.Run("OnClickAlbumBtn Album1"));
        Assert.Null(Host.Popup);
        // Button names count from 1 while arrays count from 0, so Album2 pairs with entry 1 of
        // both the button images and the stills.
        Assert.Same(album.KajiBtnImgs[1], album.AlbumBtns[1].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture);

        Host.Run("OnClickAlbumBtn Album2");
        var still = Assert.IsType<StillPopup>(Host.Popup);
        Assert.Same(still.KajiStillImgs[1], still.StillTex.mainTexture);
        // A press closes the still.
        Host.Run("OnPress");
        Assert.Null(Host.Popup);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SettingPageTabsSoundAndRestore_OfflineRestoreRefused()
    {
        Device.Fresh();
        CloudFront.Start();
        Host.Start();
        Host.Run("OnClickSettingBtn");
        var page = Assert.IsType<SettingPage>(Host.Page);
        Assert.IsType<SettingPopup>(Host.Popup);
        var bgm = UnityEngine.Object.FindObjectOfType<SoundManager>().GetComponent<AudioSource>();
        Host.Run("OnChangeBgmValue 0.3");
        Assert.Equal(0.3, Data.bgm_volume);
        // The BGM slider sets both the stored volume and the playing AudioSource.
        Assert.Equal(0.3f, bgm.volume);
        Host.Run("OnClickToggleBgm");
        Assert.True(Data.bgm_mute);
        Assert.Equal(0f, bgm.volume);
        // While muted, the slider still stores 0.4 but the source stays at 0.
        Host.Run("OnChangeBgmValue 0.4");
        Assert.Equal(0.4, Data.bgm_volume);
        Assert.Equal(0f, bgm.volume);

        Host.Run("OnClickNameInputBtn");
        Assert.IsType<NameInputPopup>(Host.Popup);
        // The name tab switches tab textures: tab 1 shows its on image and tab 0 its off image.
        Assert.Same(page.TabOnBtnImgs[1], page.TabBtnTexs[1].mainTexture);
        Assert.Same(page.TabOffBtnImgs[0], page.TabBtnTexs[0].mainTexture);
        Host.Run("OnClickHowToBtn");
        Assert.IsType<HowToPopup>(Host.Popup);

        Online(false);
        // Offline, restore stops at a message.
        Host.Run("OnClickRestoreBtn");
        Assert.IsType<MessagePopup>(Host.Popup);
        Host.Run("OnClickCloseBtn");

        Online(true);
        // A balance of 1 makes the main-story item owned; restore releases it at once, then
        // downloads the first assets and the story before its final message.
        StoreInventory.SetBalanceForTest(ScenarioStoreAssets.MAIN_STORY_1_ITEM_ID, 1);
        Host.Run("OnClickRestoreBtn");
        Assert.True(Data.release_kaji_story);
        WaitFor(() => Host.Popup is MessagePopup);
        Assert.True(Data.done_dl_first && Data.done_dl_kaji_story);
        Assert.True(Downloaded("a.txt") && Downloaded("story.txt"));
        Host.Run("OnClickCloseBtn");
        Assert.IsType<SettingPage>(Host.Page);

        Host.Run("OnClickReturnBtn");
        Assert.IsType<MainPage>(Host.Page);
        // Returning saves the mute, the muted-time volume, the release and the download flag
        // together.
        var saved = Device.Saved();
        Assert.True(saved.bgm_mute && saved.release_kaji_story && saved.done_dl_kaji_story);
        Assert.Equal(0.4, saved.bgm_volume);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SnsShareTweetsAndSetsShareFlag_OfflineShowsMessage()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 1);
        Data.kaji_story_index = 1;
        Host.Start();
        // Chapter 1 read and not shared, so the next button opens the share page.
        Host.Run("OnClickNextBtn");
        Assert.IsType<SnsSharePage>(Host.Page);

        Online(false);
        // Host.Run's output holds a "url:" line only when a URL opens; offline none opens and the
        // share flag stays false.
        Assert.DoesNotContain("url:", Host.Run("OnClickTwitterBtn"));
        Assert.IsType<MessagePopup>(Host.Popup);
        Assert.False(Data.kaji_share);
        Host.Run("OnClickCloseBtn");

        Online(true);
        Assert.Contains("url: https://twitter.com/intent/tweet?text=", Host.Run("OnClickTwitterBtn"));
        Assert.Null(Host.Popup);
        // A tweet online sets only the Kaji share flag and saves it.
        Assert.True(Device.Saved().kaji_share);
        Assert.False(Data.kuryu_share);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ExtraHomeTabsReadReleasedStoryOrGetInvite()
    {
        Device.Fresh();
        Data.release_kuryu_extra_story = true;
        Host.Start();
        // This button on the main page opens the extra home.
        Host.Run("OnClickInviteBtn");
        var page = Assert.IsType<ExtraHomePage>(Host.Page);
        // The first tab's story is not released, so it shows the get button.
        Assert.True(page.GetBtnObj.activeSelf);
        Assert.False(page.ReadBtnObj.activeSelf);

        // Tab 2 is the released Kuryu story: the read button and that character's contents image
        // show.
        Host.Run("OnClickTabBtn2");
        Assert.False(page.GetBtnObj.activeSelf);
        Assert.True(page.ReadBtnObj.activeSelf);
        Assert.Same(page.CharaContentsImgs[1], page.ContentsTex.mainTexture);
        // Reading sets Kuryu, the extra category and chapter 1 before the start popup.
        Host.Run("OnClickReadBtn");
        Assert.IsType<StoryStartPopup>(Host.Popup);
        Assert.Equal(Chara.Kuryu, Data.selected_charactor);
        Assert.Equal(Story.Extra, Data.selected_story);
        Assert.Equal(1, GameManager.SelectedStoryIndex);

        Host.Run("OnClickTabBtn3");
        Assert.True(page.GetBtnObj.activeSelf);
        // An unreleased tab's get button leads to the invite page.
        Host.Run("OnClickGetBtn");
        Assert.IsType<InvitePage>(Host.Page);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void NewsPopupLoadsPageAndClosesOnMessage_OfflineClosesAtOnce()
    {
        Device.Fresh();
        Host.Start();
        Host.Run("OnClickNewsBtn");
        var web = Assert.IsType<NewsPopup>(Host.Popup).GetComponent<WebViewObject>();
        Assert.Equal("https://store.example/app001/news", web.Url);
        Assert.True(web.Visibility);
        // A "close" message from the page's script closes the popup within 0.1 s.
        web.CallFromJS("close");
        Host.Run("wait 0.1");
        Assert.Null(Host.Popup);

        Online(false);
        // Offline, the news popup does not open at all.
        Host.Run("OnClickNewsBtn");
        Assert.Null(Host.Popup);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void DebugPopupShowsProgressAndSavesInviteReleasesOnClose()
    {
        Device.Fresh();
        Select(Chara.Kaji, Story.Main, 1);
        Data.kaji_story_index = 5;
        Host.Start();
        Host.Run("gui Debug");
        var debug = Assert.IsType<DebugPopup>(Host.Popup);
        // The labels show the saved chapter index and an invite count of 0.
        Assert.Equal("5", debug.SelectedStoryIndexLbl.text);
        Assert.Equal("0", debug.InviteNumLbl.text);

        // An invite count of 2 releases the first two extra stories, Kaji then Kuryu, not
        // Kurosaki.
        Host.Run("OnChangeInviteNum 2");
        Assert.True(Data.release_kaji_extra_story && Data.release_kuryu_extra_story);
        Assert.False(Data.release_kurosaki_extra_story);
        // Closing the popup saves the releases.
        Host.Run("OnClickCloseBtn");
        Assert.Null(Host.Popup);
        var saved = Device.Saved();
        Assert.True(saved.release_kaji_extra_story && saved.release_kuryu_extra_story);
        Assert.False(saved.release_kurosaki_extra_story);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void MarketPurchaseAndOwnedItemRunTheDownloadChain()
    {
        Device.Fresh();
        CloudFront.Start();
        Select(Chara.Kaji, Story.Main, 1);
        Data.tutorial_clear = true;
        Host.Start();
        Host.Run("OnClickStoryBtn");
        Assert.IsType<CharaHomePage>(Host.Page);

        // Not owned: the charge starts, and the market's answer runs the chain.
        Host.Run("OnClickBuyBtn");
        Assert.Null(Host.Popup);
        Assert.False(Data.release_kaji_story);
        StoreEvents.RaiseMarketPurchaseForTest(ScenarioStoreAssets.MAIN_STORY_1_ITEM_ID);
        // 0.1 s lets the market event's release and message show.
        Host.Run("wait 0.1");
        Assert.True(Data.release_kaji_story);
        Assert.IsType<MessagePopup>(Host.Popup);
        Host.Run("OnClickCloseBtn");
        // Closing the first message starts the download; WaitFor holds until the completion
        // message appears.
        WaitFor(() => Host.Popup is MessagePopup);
        Assert.True(Device.Saved().done_dl_kaji_story);
        Assert.True(Downloaded("story.txt"));
        Host.Run("OnClickCloseBtn");
        Assert.IsType<CharaHomePage>(Host.Page);
        Assert.Null(Host.Popup);

        // Already owned: recorded without a charge, then message, download, message, home.
        Data.selected_story = Story.Another1;
        // Owned Another1 item: the buy tap releases it without a market event.
        StoreInventory.SetBalanceForTest(ScenarioStoreAssets.SPECIAL_STORY_1_1_ITEM_ID, 1);
        Host.Run("OnClickBuyBtn");
        Assert.True(Data.release_kaji_another_story_1);
        Assert.IsType<MessagePopup>(Host.Popup);
        Host.Run("OnClickCloseBtn");
        WaitFor(() => Host.Popup is MessagePopup);
        Assert.True(Device.Saved().done_dl_kaji_another_story_1);
        Assert.True(Downloaded("another1.txt"));
        Host.Run("OnClickCloseBtn");
        Assert.IsType<CharaHomePage>(Host.Page);
        Assert.Empty(EngineLoop.Errors);
    }
}
