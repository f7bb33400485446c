/*
 * Creates a web view at start, logs every message it sends back, and opens the news page in it.
 */
using UnityEngine;

public class NewsWebview : MonoBehaviour
{
    private WebViewObject webViewObject;
    private string url = "http://news.example/";

    void Start()
    {
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init(
            cb: (msg) =>
            {
                Debug.Log(msg);
            }
            );
        webViewObject.LoadURL(url);
        // Zero margins make the view fill the screen.
        webViewObject.SetMargins(0, 0, 0, 0);
        webViewObject.SetVisibility(true);
    }
}
