/*
 * Connects store purchase callbacks to the game server. On success, the product's details are
 * logged, the product is kept, and its receipt is sent Base64-encoded to the verification
 * endpoint. A reply that parses as JSON adds purchase_num to the user's stones and shows a notice.
 * setNum must run before that reply arrives, or the amount added is whatever was set last, which
 * is 0 at first. A failed purchase only logs its reason.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using LitJson;

public class StoreController : MonoBehaviour
{
    public Text info;
    public GameObject infoView;
    private int purchase_num;
    [SerializeField]
    private Postrequests m_PostRequests;
    [SerializeField]
    private User_DATA user_data;
    [SerializeField]
    private LoadingAnimation m_loadingAnimation;
    [SerializeField]
    private SelectPost m_selectPost;
    string url = "https://game-api.example/user/purchase/verify_receipt";
    /// <summary>
    /// The product is kept so that prePostPurchase can run without arguments after
    /// PurchaseSuccesss.
    /// </summary>
    private Product temp;

    // Use this for initialization
    void Start() {
        m_loadingAnimation.FadeOut();
    }

    // Purchase成功時に商品情報をログ出力し、レシートを送信する

    public void PurchaseSuccesss(Product product)
    {

        Debug.Log("definition:" + product.definition.storeSpecificId);
        Debug.Log("availableToPurchase:" + product.availableToPurchase);
        Debug.Log("receipt:" + product.receipt);
        Debug.Log("transactionID:" + product.transactionID);
        Debug.Log("localizedPrice:" + product.metadata.localizedPrice);
        Debug.Log("isoCurrencyCode:" + product.metadata.isoCurrencyCode);
        Debug.Log("localizedDescription:" + product.metadata.localizedDescription);
        Debug.Log("localizedPriceString:" + product.metadata.localizedPriceString);
        Debug.Log("localizedTitle:" + product.metadata.localizedTitle);
        temp = product;
        prePostPurchase();
    }


    // Purchase失敗時に「失敗理由」をログ出力
    public void PurchaseFailed(Product product, PurchaseFailureReason reason) 
    {
        Debug.Log(reason);
    }

    private IEnumerator RequestUpdate_otodama(Product product) 
    {
        string receipt = product.receipt;

        Debug.Log("生レシート :\n" + receipt);

        // バイト型
        byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(receipt);

        // Concatenating a byte array logs its type name, not its contents.
        Debug.Log("Encoding.UTF8.GetBytes :\n" + bytesToEncode);

        // BASE64文字列に変換
        string encodedRecept = System.Convert.ToBase64String(bytesToEncode);

        Debug.Log("encodedRecept = Convert.ToBase64String :\n" + encodedRecept);


        WWWForm form = new WWWForm();
        form.AddField("receipt", encodedRecept);
        byte[] rawData = form.data;

        IEnumerator post_coroutine = m_PostRequests.Post(rawData, url);
        yield return StartCoroutine(post_coroutine);
        try
        {
            // The parsed reply is not read further. Only a successful parse adds the stones and
            // shows the notice, and a failure changes nothing.
            JsonData json = JsonMapper.ToObject((string)post_coroutine.Current);
            user_data.stone += purchase_num;
            info.text = "オトダマを購入しました";
            infoView.SetActive(true);
        }
        catch
        {

        }

    }
    public void prePostPurchase()
    {
        // Code 14 records the purchase post as the last one sent.
        m_selectPost.last_post = 14;
        StartCoroutine(RequestUpdate_otodama(temp));
    }

    public void setNum(int num)
    {
        purchase_num = num;
    }
}
