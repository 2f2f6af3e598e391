// Stand-in for the UniWebView plug-in (UniWebView): there is no web view on this platform, so a load begins and then fails on the next frame; nothing is shown.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public string url;
    public bool loadOnStart;
    public bool autoShowWhenLoadComplete;
    public bool toolBarShow;

    private bool loadPending;

    void Start()
    {
        if (loadOnStart && !string.IsNullOrEmpty(url))
            Load(url);
    }

    public void Load(string aUrl)
    {
        url = aUrl;
        loadPending = true;
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    void Update()
    {
        if (!loadPending)
            return;
        loadPending = false;
        if (OnLoadBegin != null)
            OnLoadBegin(this, url);
        if (OnLoadComplete != null)
            OnLoadComplete(this, false, "no web view on this platform");
    }

    // the page was closed: asks OnWebViewShouldClose and destroys the view if allowed
    public void Close()
    {
        bool close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
        if (close)
            Destroy(this);
    }
}
