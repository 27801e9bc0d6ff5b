// Stand-in for UniWebView, the third-party mobile web view (081 opens OAuth pages in it on phones). A plain stand-in: a
// component that keeps the URL it loads and whether it is shown, and reports the page's start and finish (status 200) on
// the next frame as the view would; scripts are kept, not run. Only the members 081 calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);
    public delegate void OrientationChangedDelegate(UniWebView webView, ScreenOrientation orientation);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event ShouldCloseDelegate OnShouldClose;
    public event KeyCodeReceivedDelegate OnKeyCodeReceived;
    public event OrientationChangedDelegate OnOreintationChanged;

    public Canvas MainCanvas { get; set; }
    public RectTransform ReferenceRectTransform { get; set; }
    public string Url { get; private set; }
    public bool Shown { get; private set; }
    public readonly List<string> Scripts = new List<string>();

    private string _pending;

    public void Load(string url) { Url = url; _pending = url; }
    public void Show() { Shown = true; }
    public void Hide() { Shown = false; }
    public void Stop() { _pending = null; }
    public void CleanCache() { }
    public static void ClearCookies() { }
    public void AddJavaScript(string script) { Scripts.Add(script); }
    public void EvaluateJavaScript(string script) { Scripts.Add(script); }

    private void Update()
    {
        if (_pending == null) return;
        string url = _pending;
        _pending = null;
        if (OnPageStarted != null) OnPageStarted(this, url);
        if (OnPageFinished != null) OnPageFinished(this, 200, url);
    }
}
