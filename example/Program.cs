using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Utage;

/// <summary>
/// Does Unity's part for the scripts: loads the scenes, runs the frames and turns typed lines into the taps NGUI would deliver.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 30f;
    static bool s_registered;
    static int s_urlsShown;
    static int s_callsShown;

    public static void Main()
    {
        if (Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1")
            Application.internetReachability = NetworkReachability.NotReachable;
        Console.WriteLine(Start());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0) Console.WriteLine(Run(line));
        }
    }

    /// <summary>Loads the main scene, as the player does at launch.</summary>
    public static string Start()
    {
        if (!s_registered) { Scenes.Register(); s_registered = true; }
        s_urlsShown = Application.OpenedUrls.Count;
        s_callsShown = AndroidJavaObject.Calls.Count;
        EngineLoop.LoadScene("main");
        Frames(2);
        return Screen();
    }

    /// <summary>One typed line: a handler with its argument, `type field text`, `gui text` or `wait seconds`.</summary>
    public static string Run(string line)
    {
        var parts = line.Trim().Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1] : null;
        string note = null;
        switch (parts[0])
        {
            case "wait":
                Frames((int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime));
                break;
            case "gui":
                GUI.Press(arg);
                Frames(2);
                break;
            case "type":
                var field = arg.Split(' ', 2);
                note = Type(field[0], field.Length > 1 ? field[1] : "");
                Frames(2);
                break;
            default:
                note = Tap(parts[0], arg);
                Frames(2);
                break;
        }
        return (note != null ? note + "\n" : "") + Screen();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Step(FrameTime);
            InputUtil.Clear();
            // Downloads run on worker threads in real time.
            Thread.Sleep(5);
        }
    }

    public static TorsatoBasePage Page { get { return Current<TorsatoBasePage>(typeof(PageController), "m_pCurPage"); } }
    public static TorsatoBasePopup Popup { get { return Current<TorsatoBasePopup>(typeof(PopupController), "m_pCurPopup"); } }

    static T Current<T>(Type controller, string field) where T : UnityEngine.Object
    {
        var instance = controller.GetField("s_pInstance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        if (instance == null || !(UnityEngine.Object)instance) return null;
        var value = (T)controller.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance);
        return value ? value : null;
    }

    // The open popup first, then the page, then whatever else in the scene has the handler (the story UI).
    static IEnumerable<MonoBehaviour> Targets()
    {
        var roots = new List<GameObject>();
        if (Popup) roots.Add(Popup.gameObject);
        if (Page) roots.Add(Page.gameObject);
        var all = EngineLoop.AllActive();
        return roots.SelectMany(r => all.Where(go => Within(go, r))).Concat(all)
            .SelectMany(go => go.GetComponents()).OfType<MonoBehaviour>();
    }

    static bool Within(GameObject go, GameObject root)
    {
        for (var t = go.transform; t != null; t = t.parent) if (t.gameObject == root) return true;
        return false;
    }

    static string Tap(string method, string arg)
    {
        foreach (var target in Targets())
        {
            var mi = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1 && m.DeclaringType.Assembly != typeof(MonoBehaviour).Assembly);
            if (mi == null) continue;
            var ps = mi.GetParameters();
            var wired = WiredButton(target, method, ps);
            string refusal = wired != null ? Refused(wired) : null;
            if (refusal != null) return refusal;
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                if (pt == typeof(GameObject))
                {
                    var button = EngineLoop.AllActive().FirstOrDefault(go => go.name == arg);
                    if (button == null) return "no button " + arg;
                    refusal = Refused(button);
                    if (refusal != null) return refusal;
                    args[0] = button;
                }
                else if (typeof(BaseEventData).IsAssignableFrom(pt)) args[0] = new PointerEventData();
                else if (pt == typeof(bool)) args[0] = arg == null || bool.Parse(arg);
                else args[0] = Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture);
            }
            try { mi.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                lock (EngineLoop.Errors) EngineLoop.Errors.Add(e.InnerException);
                return "error: " + e.InnerException.Message;
            }
            return null;
        }
        return "nothing on screen has " + method;
    }

    // A page's or popup's OnClick<Name> is wired to its button object <Name> (or <Name>Obj).
    static GameObject WiredButton(MonoBehaviour target, string method, ParameterInfo[] ps)
    {
        if (!(target is TorsatoBasePage || target is TorsatoBasePopup) || !method.StartsWith("OnClick") || ps.Any(p => p.ParameterType == typeof(GameObject))) return null;
        string name = method == "OnClickPremiumEndBtn" ? "ExtraEndBtn" : method.Substring(7);
        return Descendants(target.gameObject).FirstOrDefault(go => go && (go.name == name || go.name == name + "Obj"));
    }

    // NGUI sends no click to a hidden or disabled button.
    static string Refused(GameObject button)
    {
        if (!button.activeInHierarchy) return "refused: " + button.name + " is hidden";
        var ui = button.GetComponent<UIButton>();
        return ui != null && !ui.enabled ? "refused: " + button.name + " is locked" : null;
    }

    static IEnumerable<GameObject> Descendants(GameObject root)
    {
        foreach (Transform child in root.transform)
        {
            yield return child.gameObject;
            foreach (var go in Descendants(child.gameObject)) yield return go;
        }
    }

    static string Type(string field, string text)
    {
        foreach (var go in EngineLoop.AllActive().Where(g => g.name == field))
        {
            var input = go.GetComponent<UIInput>();
            if (input != null) { input.value = text; return null; }
            var label = go.GetComponent<UILabel>();
            if (label != null) { label.text = text; return null; }
        }
        return "no input " + field;
    }

    // A bridge call with its text arguments; an object argument shows as the call that made it.
    static string Java(AndroidJavaObject call)
    {
        if (call.Method == null) return call.ClassName;
        var args = call.Args.Where(a => a is string || a is AndroidJavaObject).Select(a => a is string text ? "\"" + text + "\"" : Java((AndroidJavaObject)a));
        return call.Method + "(" + string.Join(", ", args) + ")";
    }

    /// <summary>The scene, the page and popup on screen, the story state, their texts, art and bars, the BGM, and the URLs and Android calls since the last line.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.Append("[" + EngineLoop.SceneName + "]");
        if (Page) sb.Append(" page: " + Page.GetType().Name);
        if (Popup) sb.Append(" popup: " + Popup.GetType().Name);
        var engine = UnityEngine.Object.FindObjectOfType<AdvEngine>();
        if (engine)
        {
            sb.Append(" story: " + engine.Page.Text + (engine.IsEndScenario ? " (end)" : engine.Page.IsWaitPage ? " (waiting)" : ""));
            sb.Append(" | scenario " + (engine.ScenarioData != null ? string.Join(",", engine.ScenarioData.Select(d => d.name)) : "none"));
            sb.Append(", name " + engine.Param.GetParameter("name") + ", last_name " + engine.Param.GetParameter("last_name"));
            sb.Append(", skip " + engine.Config.IsSkip + ", auto " + engine.Config.IsAutoBrPage + (engine.UiManager ? ", ui " + engine.UiManager.Status : ""));
        }
        sb.AppendLine();
        foreach (var go in EngineLoop.AllActive())
        {
            string name = go.name == "Texture" && go.transform.parent != null ? go.transform.parent.name + "/Texture" : go.name;
            foreach (var label in go.GetComponents().OfType<UILabel>()) if (!string.IsNullOrEmpty(label.text)) sb.AppendLine("  " + name + ": " + label.text);
            foreach (var input in go.GetComponents().OfType<UIInput>()) sb.AppendLine("  " + name + " = " + input.value);
            foreach (var tex in go.GetComponents().OfType<UITexture>())
                if (tex.enabled && tex.mainTexture) sb.AppendLine("  " + name + " art: " + tex.mainTexture.name + (tex.color.Equals(Color.gray) ? " (grey)" : ""));
            foreach (var bar in go.GetComponents().OfType<UIProgressBar>()) sb.AppendLine("  " + name + " bar: " + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
            foreach (var sound in go.GetComponents().OfType<Torsato.Lib.SoundManager>())
            {
                var bgm = (AudioSource)typeof(Torsato.Lib.SoundManager).GetField("m_pBgm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sound);
                if (bgm && bgm.isPlaying) sb.AppendLine("  bgm: " + bgm.clip.name + " at " + bgm.volume.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        foreach (var text in GUI.Buttons) sb.AppendLine("  gui: " + text);
        lock (AndroidJavaObject.Calls)
        {
            for (; s_callsShown < AndroidJavaObject.Calls.Count; s_callsShown++) sb.AppendLine("  android: " + Java(AndroidJavaObject.Calls[s_callsShown]));
        }
        lock (Application.OpenedUrls)
        {
            for (; s_urlsShown < Application.OpenedUrls.Count; s_urlsShown++) sb.AppendLine("  url: " + Application.OpenedUrls[s_urlsShown]);
        }
        return sb.ToString().TrimEnd();
    }
}
