using System;
using System.Reflection;
using Torsato.Lib;
using UnityEngine;
using Utage;

/// <summary>
/// What the Unity editor would hold: the two scenes and the page and popup prefabs, built in code with blank art.
/// </summary>
public static class Scenes
{
    const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Register()
    {
        EngineLoop.RegisterScene("main", BuildMain);
        EngineLoop.RegisterScene("story", BuildStory);
        foreach (PageController.ePage page in Enum.GetValues(typeof(PageController.ePage)))
            if (page != PageController.ePage.NONE) RegisterPrefab("Prefabs/Page/" + page, page.ToString());
        foreach (PopupController.ePopup popup in Enum.GetValues(typeof(PopupController.ePopup)))
            RegisterPrefab("Prefabs/Popup/" + popup, popup.ToString());
    }

    static void BuildMain()
    {
        var pages = new GameObject("PageController").AddComponent<PageController>();
        var popups = new GameObject("PopupController").AddComponent<PopupController>();
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.PageControllerCom = pages;
        gm.PopupControllerCom = popups;
        gm.SoundManagerCom = sound;
    }

    static void BuildStory()
    {
        var engine = new GameObject("AdvEngine").AddComponent<AdvEngine>();
        var ui = new GameObject("AdvUI").AddComponent<AdvUguiManager>();
        engine.UiManager = ui;
        var confirm = Child(ui.gameObject, "ConfirmWindow");
        foreach (var name in new[] { "Home", "StorySelect", "HomeDisable", "StorySelectDisable" }) Child(confirm, name);
        Set(ui, "engine", engine);
        Set(ui, "messageWindow", Child(ui.gameObject, "MessageWindow").AddComponent<AdvUguiMessageWindow>());
        Set(ui, "selection", Child(ui.gameObject, "Selection").AddComponent<AdvUguiSelectionManager>());
        Set(ui, "backLog", Child(ui.gameObject, "Backlog").AddComponent<AdvUguiBacklogManager>());
        Set(ui, "HeaderContentsObj", Child(ui.gameObject, "HeaderContents"));
        Set(ui, "HeaderPanelObj", Child(ui.gameObject, "HeaderPanel"));
        Set(ui, "ConfigBtnObj", Child(ui.gameObject, "ConfigBtn"));
        ui.SkipPlayingImg = Child(ui.gameObject, "SkipPlaying");
        ui.AutoPlayingImg = Child(ui.gameObject, "AutoPlaying");
        ui.ConfirmWindowObj = confirm;

        var popups = new GameObject("PopupController").AddComponent<ForwardPopupController>();
        popups.SoundManager = new GameObject("SoundManager").AddComponent<SoundManager>();

        // The boot's engine field is left empty: its Engine property finds the engine in the scene.
        var boot = new GameObject("UtageUguiBoot").AddComponent<UtageUguiBoot>();
        boot.fadeTextureStream = new GameObject("FadePanel").AddComponent<UguiFadeTextureStream>();
        boot.title = new GameObject("Title").AddComponent<UtageUguiTitle>();
        boot.title.Engine = engine;
        boot.AdvEngineStarterCom = new GameObject("AdvEngineStarter").AddComponent<AdvEngineStarter>();
        boot.PopupControllerCom = popups;
        foreach (var f in typeof(UtageUguiBoot).GetFields())
        {
            if (f.Name.StartsWith("m_p")) continue;
            if (f.FieldType == typeof(AdvScenarioDataExported[])) f.SetValue(boot, new[] { new AdvScenarioDataExported { name = f.Name } });
            else if (f.FieldType == typeof(AdvSettingDataManager)) f.SetValue(boot, new AdvSettingDataManager { name = f.Name });
        }
    }

    static void RegisterPrefab(string path, string name)
    {
        Resources.Register(path, () =>
        {
            var root = new GameObject(name);
            var type = typeof(GameManager).Assembly.GetType(name);
            if (type == null) return root;
            var script = root.AddComponent(type);
            Fill(script);
            Extras(root, script);
            return root;
        });
    }

    // Each empty field of the script gets its object: a child of that name with the widget, blank art, arrays long enough for the script.
    static void Fill(Component script)
    {
        var root = script.gameObject;
        for (var t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var f in t.GetFields(AllFields | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(script) != null) continue;
                var ft = f.FieldType;
                if (ft.IsArray && (ft.GetElementType() == typeof(Texture) || ft.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft.GetElementType())))
                {
                    int n = Count(script.GetType().Name, f.Name);
                    var arr = Array.CreateInstance(ft.GetElementType(), n);
                    for (int i = 0; i < n; i++) arr.SetValue(Make(root, ft.GetElementType(), ElementName(f.Name, i)), i);
                    f.SetValue(script, arr);
                }
                else if (ft == typeof(Texture) || ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && ft.Namespace == null && ft != typeof(PopupController) && ft != typeof(PageController)))
                    f.SetValue(script, Make(root, ft, f.Name));
            }
        }
    }

    static object Make(GameObject root, Type type, string name)
    {
        if (type == typeof(Texture)) return new Texture(name, 64, 32);
        var go = Child(root, name);
        if (name.Contains("Btn") || name.StartsWith("Album"))
        {
            go.AddComponent<UIButton>();
            var tex = Child(go, "Texture").AddComponent<UITexture>();
            go.AddComponent<ChangeTexture>().TargetTex = tex;
        }
        if (type == typeof(GameObject)) return go;
        return go.GetComponent(type) ?? go.AddComponent(type);
    }

    static int Count(string script, string field)
    {
        switch (script + "." + field)
        {
            case "StorySelectPopup.StoryBtns": case "StorySelectPopup.UnReleseBtnImgs": return 11;
            case "AnotherStorySelectPopup.StoryBtns": case "AnotherStorySelectPopup.UnReleaseBtnImgs": return 10;
            case "AlbumPage.AlbumBtns": case "StillPopup.KuryuStillImgs": case "StillPopup.KurosakiStillImgs":
            case "AlbumPage.KajiBtnImgs": case "AlbumPage.KuryuBtnImgs": case "AlbumPage.KurosakiBtnImgs": return 6;
            case "StillPopup.KajiStillImgs": return 5;
            case "SettingPage.TabBtnTexs": case "SettingPage.TabOnBtnImgs": case "SettingPage.TabOffBtnImgs":
            case "ImagePopup.BgTexs": case "AutoImagePopup.BgTexs": return 4;
        }
        return field.Contains("Title") ? 13 : 3;
    }

    static string ElementName(string field, int i)
    {
        if (field == "AlbumBtns") return "Album" + (i + 1);
        return (field.EndsWith("s") ? field.Substring(0, field.Length - 1) : field) + (i + 1);
    }

    static void Extras(GameObject root, Component script)
    {
        switch (script)
        {
            case TitlePage _:
                Child(root, "StartBtn").AddComponent<UIButton>();
                break;
            case HowToPopup _:
                foreach (var name in new[] { "HowToBtn", "AdviceBtn", "ConfirmBtn", "PolicyBtn" }) Child(root, name).AddComponent<UIButton>();
                break;
            case AlbumPage album:
                // Kaji has five stills, so his sixth album slot is empty.
                album.KajiBtnImgs[5] = null;
                break;
            case NewsPopup news:
                root.AddComponent<WebViewObject>();
                news.Url = "https://store.example/app001/news";
                break;
        }
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, AllFields | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
