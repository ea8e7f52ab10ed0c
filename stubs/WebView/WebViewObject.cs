// Stand-in for unity-webview's WebViewObject: records calls instead of showing a page.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> callback;

    public string Url { get; private set; }
    public bool Visibility { get; private set; }

    public void Init(Action<string> callback)
    {
        this.callback = callback;
    }

    public void LoadURL(string url)
    {
        Url = url;
        Debug.Log("WebViewObject.LoadURL: " + url);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool visibility)
    {
        Visibility = visibility;
    }

    // Host hook: delivers a message from the page to the Init callback.
    public void CallFromJS(string message)
    {
        callback?.Invoke(message);
    }
}
