/*
 * Drives the game through Host with typed lines (handler names, "wait" seconds, "type" into a
 * field, "gui" for a drawn button) to check the ways into play: choosing a route, the character
 * home's taps and a purchase that downloads data, making, sharing, copying and redeeming invite
 * codes, the debug button, and reading a first chapter through the story scene. Each test starts
 * from Device.Fresh, so the save folder, scene and game data are new. The DynamoDB folder is set
 * once per run and keeps items from earlier tests, so lookups go by each test's own code.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Utage;
using Xunit;

/// <summary>The ways into play: choosing a route, its home, invite codes, the debug button and a whole read.</summary>
public class JoinTests
{
    /// <summary>
    /// Reads GameDataManager.GameDatas on every use, so it always follows the instance that the
    /// latest Device.Fresh loaded rather than one held over from an earlier test.
    /// </summary>
    static GameData Data { get { return GameDataManager.GameDatas; } }

    // The item the DynamoDB stand-in holds for a code, or null.
    static JsonNode InviteItem(string code)
    {
        // The folder comes from the variable that Device's static constructor sets once per run,
        // so this file can hold items from every test so far.
        string file = Path.Combine(Environment.GetEnvironmentVariable("AWS_STUB_DYNAMODB_ROOT"), "InviteCondition.json");
        // Items are keyed with the "app001_" prefix before the code the player sees; with no file
        // or no match the result is null, and indexing it then fails the test.
        return File.Exists(file)
            ? JsonNode.Parse(File.ReadAllText(file)).AsArray().FirstOrDefault(n => (string)n["InviteCode"] == "app001_" + code)
            : null;
    }

    /// <summary>
    /// Assert.IsType fails when the top popup is not a MessagePopup, so reading Message also checks
    /// which popup is showing.
    /// </summary>
    static string Message { get { return Assert.IsType<MessagePopup>(Host.Popup).MessageTextLbl.text; } }

    // Opens the invite page on this device, which makes and registers its code.
    static string OpenInvitePage()
    {
        // Set before Host.Start, so the boot opens the invite page directly; the 0.2 s wait gives
        // the page time to make and register its code before it is read back from game data.
        GameDataManager.BootPage = PageController.ePage.InvitePage;
        Host.Start();
        Host.Run("wait 0.2");
        return Data.invite_code;
    }

    [Fact]
    public void ChoosingCharacterSavesRouteShowsImageThenHome()
    {
        Device.Fresh();
        Host.Start();
        Host.Run("OnClickStoryBtn");
        Assert.IsType<CharaSelectPage>(Host.Page);

        // One tap both saves the route and clears the tutorial flag; the route is checked in the
        // save, so it must be written at once, not only held in memory.
        Host.Run("OnClickKajiBtn");
        var image = Assert.IsType<AutoImagePopup>(Host.Popup);
        // The image is the BgTexs entry indexed by the chosen character's enum value.
        Assert.Same(image.BgTexs[(int)GameManager.eCharactor.Kaji], image.texture.mainTexture);
        Assert.Equal(GameManager.eCharactor.Kaji, Device.Saved().selected_charactor);
        Assert.True(Data.tutorial_clear);
        // The image lasts between 2.5 and 3 s: after 2.5 s the select page is still up, and after
        // 0.5 s more the home has replaced it and the popup is gone.
        Host.Run("wait 2.5");
        Assert.IsType<CharaSelectPage>(Host.Page);
        Host.Run("wait 0.5");
        Assert.IsType<CharaHomePage>(Host.Page);
        Assert.Null(Host.Popup);

        // Choosing again from the main page; a tap ends the image at once.
        Host.Run("OnClickHomeBtn");
        Host.Run("OnClickCharaSelectBtn");
        Host.Run("OnClickKurosakiBtn");
        image = Assert.IsType<AutoImagePopup>(Host.Popup);
        Assert.Same(image.BgTexs[(int)GameManager.eCharactor.Kurosaki], image.texture.mainTexture);
        Host.Run("OnPress");
        Assert.IsType<CharaHomePage>(Host.Page);
        Assert.Null(Host.Popup);
        Assert.Equal(GameManager.eCharactor.Kurosaki, Device.Saved().selected_charactor);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CharaHomeTapsOpenStoriesAlbumPurchaseAndHome()
    {
        Device.Fresh();
        // Needed because the purchase below downloads story data from the local bucket.
        CloudFront.Start();
        Data.selected_charactor = GameManager.eCharactor.Kaji;
        Data.tutorial_clear = true;
        GameDataManager.BootPage = PageController.ePage.CharaHomePage;
        Host.Start();

        // Each story button sets selected_story before opening its popup: the another-story button
        // opens AnotherStorySelectPopup, the main button StorySelectPopup.
        Host.Run("OnClickAnotherStoryBtn2");
        Assert.Equal(GameManager.eStoryCategory.Another2, Data.selected_story);
        Assert.IsType<AnotherStorySelectPopup>(Host.Popup);
        Host.Run("OnClickCloseBtn");
        Host.Run("OnClickMainStoryBtn");
        Assert.Equal(GameManager.eStoryCategory.Main, Data.selected_story);
        Assert.IsType<StorySelectPopup>(Host.Popup);
        Host.Run("OnClickCloseBtn");

        Host.Run("OnClickAlbumBtn");
        Assert.IsType<AlbumPage>(Host.Page);
        Host.Run("OnClickReturnBtn");
        Assert.IsType<CharaHomePage>(Host.Page);

        // The store answers unpaid: the tap releases nothing until the market reports the purchase.
        Host.Run("OnClickBuyBtn");
        Assert.Null(Host.Popup);
        Assert.False(Data.release_kaji_story);
        // The market event for the main-story item releases the Kaji story and saves it at once,
        // while the Another2 flag stays false, so only the bought item's story is released.
        Soomla.Store.StoreEvents.RaiseMarketPurchaseForTest(ScenarioStoreAssets.MAIN_STORY_1_ITEM_ID);
        Assert.True(Device.Saved().release_kaji_story);
        Assert.False(Data.release_kaji_another_story_2);
        // Two frames let the message popup appear before its label is read.
        Host.Frames(2);
        Assert.Equal("ご購入ありがとうございます。データの追加ダウンロードを開始します。", Message);
        Host.Run("OnClickCloseBtn");
        // The download runs under a Loading popup; this polls up to 100 × 0.1 s for it to leave,
        // and one more frame lets the completion message show.
        for (int i = 0; i < 100 && Host.Popup is Loading; i++) Host.Run("wait 0.1");
        Host.Frames(1);
        Assert.Equal("追加ダウンロードが完了しました。", Message);
        Assert.True(Data.done_dl_kaji_story);
        // The file lands under persistentDataPath, which Device.Fresh pointed at this test's own
        // folder, so it was written by this download.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "story.txt")));
        // Closing the completion message reloads the character home: a new page object of the same
        // type replaces this one.
        var home = Host.Page;
        Host.Run("OnClickCloseBtn");
        Assert.IsType<CharaHomePage>(Host.Page);
        Assert.NotSame(home, Host.Page);

        Host.Run("OnClickHomeBtn");
        Assert.IsType<MainPage>(Host.Page);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void InvitePageMakesRegistersSharesAndCopiesCode()
    {
        Device.Fresh();
        string code = OpenInvitePage();
        // Eight characters from A–Z and 2–9, leaving out I, O, 0 and 1.
        Assert.Matches("^[A-HJ-NP-Z2-9]{8}$", code);
        Assert.Equal(code, ((InvitePage)Host.Page).InviteCodeLbl.text);
        Assert.Equal(code, Device.Saved().invite_code);
        // Registration writes the item to DynamoDB with InputCount 0.
        Assert.Equal(0, (int)InviteItem(code)["InputCount"]);

        // Drops any URL opened earlier, so indexes 0 to 2 below are the three share taps in order.
        Application.OpenedUrls.Clear();
        Host.Run("OnClickTwitterBtn");
        Host.Run("OnClickFacebookBtn");
        Host.Run("OnClickMailBtn");
        Assert.Equal(3, Application.OpenedUrls.Count);
        Assert.StartsWith("https://twitter.com/intent/tweet?text=", Application.OpenedUrls[0]);
        Assert.Contains(code, Application.OpenedUrls[0]);
        // The Facebook link carries the escaped store address and not the code, unlike the tweet
        // and mail links.
        Assert.Equal("https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fstore.example%2Fapp001", Application.OpenedUrls[1]);
        Assert.StartsWith("mailto:", Application.OpenedUrls[2]);
        Assert.Contains(code, Application.OpenedUrls[2]);

        // The copy reaches Android through AndroidJavaObject calls; the clip must be a ClipData
        // built by newPlainText with the code as its second argument.
        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
        Host.Run("OnClickCopyBtn");
        var set = AndroidJavaObject.Calls.Single(c => c.Method == "setPrimaryClip");
        var clip = Assert.IsType<AndroidJavaObject>(set.Args[0]);
        Assert.Equal("newPlainText", clip.Method);
        Assert.Equal("android.content.ClipData", clip.ClassName);
        Assert.Equal(code, clip.Args[1]);

        // Offline, a share tap shows a message instead of opening a URL, so the count stays 3.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Run("OnClickTwitterBtn");
        Assert.StartsWith("通信できませんでした。", Message);
        Assert.Equal(3, Application.OpenedUrls.Count);

        // A code is made once: the page opened again shows the same one.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Host.Run("OnClickHomeBtn");
        Host.Run("OnClickInviteBtn");
        Assert.Equal(code, ((InvitePage)Host.Page).InviteCodeLbl.text);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FriendCodeReleasesExtraStoryOnceAndRefusesOthers()
    {
        // Two fresh devices in turn: the first code plays a friend's and stays in the shared
        // DynamoDB file, the second is this device's own.
        Device.Fresh();
        string friend = OpenInvitePage();
        Device.Fresh();
        string own = OpenInvitePage();
        Assert.NotEqual(friend, own);

        Host.Run("OnClickInputBtn");
        Assert.IsType<InputInvitePopup>(Host.Popup);
        Host.Run("type InviteInput " + own);
        Host.Run("OnClickSubmitButton");
        Assert.Equal("自分の招待コードでシナリオ開放はできません", Message);
        // A code of another length is refused even when the table holds it.
        string shortCode = friend.Substring(1);
        // The table holds an item for the short code, so its refusal comes from the length check
        // and not from a missing item.
        DynamoDBClient.Instance.SaveItem(new InviteCondition { InviteCode = "app001_" + shortCode });
        Host.Run("OnClickInputBtn");
        Host.Run("type InviteInput " + shortCode);
        Host.Run("OnClickSubmitButton");
        Assert.Equal("不正な招待コードです", Message);
        Assert.False(Data.release_kaji_extra_story);
        // A refused code leaves every counter unchanged.
        Assert.Equal(0, (int)InviteItem(shortCode)["InputCount"]);
        Assert.Equal(0, (int)InviteItem(friend)["InputCount"]);

        Host.Run("OnClickInputBtn");
        Host.Run("type InviteInput " + friend);
        // A friend's valid code releases only the Kaji extra story, marks the code as entered, and
        // raises only the friend's count to 1.
        Host.Run("OnClickSubmitButton");
        Assert.IsType<ImagePopup>(Host.Popup);
        var saved = Device.Saved();
        Assert.True(saved.release_kaji_extra_story);
        Assert.True(saved.is_code_inputed);
        Assert.False(saved.release_kuryu_extra_story);
        Assert.Equal(1, (int)InviteItem(friend)["InputCount"]);
        Assert.Equal(0, (int)InviteItem(own)["InputCount"]);

        // A second entry: the popup closes at once, and a submit landing before it closes is refused.
        Host.Run("OnClickCloseBtn");
        Host.Run("OnClickInputBtn");
        Assert.Null(Host.Popup);
        // Opening the popup directly and filling its field plays a submit that reaches a popup
        // opened before the entered flag was checked.
        var input = (InputInvitePopup)PopupController.CallPopup(PopupController.ePopup.InputInvitePopup);
        input.InviteInput.value = friend;
        Host.Run("OnClickSubmitButton");
        Assert.Equal("招待コード入力済です", Message);
        Assert.False(Device.Saved().release_kuryu_extra_story);
        Assert.Equal(1, (int)InviteItem(friend)["InputCount"]);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void DebugButtonOpensDebugPopup()
    {
        Device.Fresh();
        Host.Start();
        // GUI.Buttons lists the labels drawn this frame; "gui Debug" presses the one labelled
        // Debug, and turning IsDebugMenu off removes it after one frame.
        Assert.Contains("Debug", GUI.Buttons);
        Host.Run("gui Debug");
        Assert.IsType<DebugPopup>(Host.Popup);

        UnityEngine.Object.FindObjectOfType<GameManager>().IsDebugMenu = false;
        Host.Frames(1);
        Assert.DoesNotContain("Debug", GUI.Buttons);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ReadingFirstChapterRecordsItAndLeadsToSharePage()
    {
        Device.Fresh();
        Data.selected_charactor = GameManager.eCharactor.Kaji;
        Data.selected_story = GameManager.eStoryCategory.Main;
        Data.tutorial_clear = true;
        GameDataManager.SaveData();
        Host.Start();
        Host.Run("OnClickStoryBtn");
        Host.Run("OnClickMainStoryBtn");
        // The second word names the button, StoryBtn1 for chapter 1.
        Host.Run("OnClickStoryBtn StoryBtn1");
        Assert.IsType<StoryStartPopup>(Host.Popup);
        Host.Run("OnPress");
        Assert.Equal("story", EngineLoop.SceneName);

        var engine = UnityEngine.Object.FindObjectOfType<AdvEngine>();
        // Polls up to 10 s until the engine's page waits for a tap; until that tap the story is
        // not counted as read and the index is still 0.
        for (int i = 0; i < 100 && !engine.Page.IsWaitPage; i++) Host.Run("wait 0.1");
        Assert.True(engine.Page.IsWaitPage);
        Assert.False(GameDataManager.IsStoryReadEnd());
        Assert.Equal(0, Data.kaji_story_index);
        // The tap on the last page ends the chapter: back in the main scene, the save holds index
        // 1 and only the first still.
        Host.Run("OnPointerDown");

        Assert.Equal("main", EngineLoop.SceneName);
        Assert.IsType<StoryEndPopup>(Host.Popup);
        var saved = Device.Saved();
        Assert.Equal(1, saved.kaji_story_index);
        Assert.True(saved.kaji_still_1);
        Assert.False(saved.kaji_still_2);
        // The chapter is not shared yet, so the end popup leads to the share page.
        Host.Run("OnPress");
        Assert.IsType<SnsSharePage>(Host.Page);
        Assert.Null(Host.Popup);
        Assert.Empty(EngineLoop.Errors);
    }
}
