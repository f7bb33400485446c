/*
 * Sends an authenticated POST for the request builders and filters the reply. Identity headers
 * come from User_DATA, and the wait is capped at 20 s. A timeout, an HTTP error, an unparsable
 * body or a nonzero "result" each open the Retry popup with a message and end the coroutine. Only
 * a successful reply is yielded as the final value, so callers run Post as a nested coroutine and
 * then read its Current. The static helpers pull the numeric status out of the response's STATUS
 * header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Postrequests : MonoBehaviour {

	public Popups Retry;

	private byte[] last_rawData;
	private string last_url;

	public User_DATA m_user_data;

	/// <summary>
	/// リクエストタイムアウト時間（秒）
	/// </summary>
	private float timeOut = 20.0f;

	/// <summary>
	/// POST送信
	/// </summary>
	/// <param name="rawData">送信データ</param>
	/// <param name="URL">送信先URL</param>
	public IEnumerator Post(byte[] rawData,string URL)
	{
		// Every request carries these six values, read fresh from User_DATA on each call.
		Dictionary<string, string> headers = new Dictionary<string, string> ();
		headers.Add ("user_id", m_user_data.user_id);
		headers.Add ("device_token", m_user_data.deviceToken);
		headers.Add ("app_version", m_user_data.app_version);
		headers.Add ("data_version", m_user_data.data_version);
		headers.Add ("common_key", m_user_data.user_common_key);
		headers.Add ("ua", m_user_data.ua);
		WWW www = new WWW(URL, rawData, headers);
			
		// タイムアウトまでの時間を計算
		float endTime = Time.realtimeSinceStartup + timeOut;
		// Real time since startup is used, so the limit does not depend on Time.timeScale; the
		// loop checks once per frame.
		while(!www.isDone && Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}

		if (!www.isDone) {
			Text Message = Retry.transform.FindChild ("Background/message").GetComponent<Text> ();
			Message.text = "通信がタイムアウトしました。";

			Retry.OtherOpen ();

			yield break;
		}

		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log (getResponseCode (www));
			Debug.Log (www.error);
			Text Message = Retry.transform.FindChild ("Background/message").GetComponent<Text> ();

			// A missing or malformed status gives 0, which matches no case and leaves the message
			// text as it was.
			switch (getResponseCode(www)) {
			case 503: 
				Message.text = "サーバーメンテナンス中です。";
				break;


			case 600: 
				Message.text = "アプリの更新があります。ストアへ移動します。";

				// An app update replaces the return and retry buttons with the store button.
				GameObject _return = Retry.transform.FindChild ("Background/return").gameObject;
				GameObject _retry = Retry.transform.FindChild ("Background/Retry").gameObject;
				GameObject AppGoogleStore = Retry.transform.FindChild ("Background/AppGoogleStore").gameObject;

				_return.SetActive (false);
				_retry.SetActive (false);
				AppGoogleStore.SetActive (true);
				break;

			case 601: 
				Message.text = "更新データがあります。タイトルへ移動します。";
				break;
			}
			Retry.OtherOpen ();

			yield break;
		}

		LitJson.JsonData jsondata;
		int result;
		try {
			jsondata = LitJson.JsonMapper.ToObject(www.text);  
			// A body that is not JSON, or that lacks an integer "result", is reported as a general
			// communication error.
			result = (int)jsondata ["result"];
		} catch (Exception) {
			// 空やJSONでない返答も通信エラーとしてリトライを出す
			Text Message = Retry.transform.FindChild ("Background/message").GetComponent<Text> ();
			Message.text = "通信エラーが発生しました。";
			Retry.OtherOpen ();
			yield break;
		}
		Debug.Log(www.text);


		if (result != 0) {
			

			Text Message = Retry.transform.FindChild ("Background/message").GetComponent<Text> ();
			// The server's own "message" field is shown for any nonzero result.
			Message.text = (string)jsondata ["message"];

			Retry.OtherOpen ();

			yield break;
		}
			
		// Callers read this string from the enumerator's Current; failure paths never yield it.
		yield return www.text;

	}
	public static int getResponseCode(WWW request) {
		int responseCode = 0;
		if (request.responseHeaders == null) {
			Debug.LogError ("no response headers.");
		} else {
			if (!request.responseHeaders.ContainsKey ("STATUS")) {
				Debug.LogError ("response headers has no STATUS.");
			} else {
				Debug.Log (request.responseHeaders ["STATUS"]);

				responseCode = parseResponseCode (request.responseHeaders ["STATUS"]);
			}
		}
		return responseCode;
	}

	/// <summary>
	/// For "HTTP/1.1 503 Service Unavailable", the split gives four parts and part 1 parses to 503.
	/// A line with fewer than three parts, or a non-number in part 1, returns 0.
	/// </summary>
	public static int parseResponseCode(string statusLine) {
		int responseCode = 0;
		// statusLineの例：HTTP/1.1 200 OK
		string[] components = statusLine.Split (' ');
		if (components.Length < 3) {
			Debug.LogError ("invalid response status: " + statusLine);
		} else {
			if (!int.TryParse (components [1], out responseCode)) {
				Debug.LogError ("invalid response code: " + components [1]);
			}
		}
		return responseCode;
	}
}
