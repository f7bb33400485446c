// Stand-in for the unity-webview plug-in's WebViewObject (global namespace). Nothing is shown; the
// object keeps what it is told (page, margins, visibility) for tests to read.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    public string Url { get; private set; }
    public (int left, int top, int right, int bottom) Margins { get; private set; }
    public bool Visible { get; private set; }

    // The page never sends messages here, so cb is never called.
    public void Init(Callback cb = null)
    {
    }

    public void LoadURL(string url)
    {
        Url = url;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        Margins = (left, top, right, bottom);
    }

    public void SetVisibility(bool v)
    {
        Visible = v;
    }
}
