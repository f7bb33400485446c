/*
 * Loads Title in the background while showing each Splash object for 2.5 seconds in turn, then
 * lets the scene activate. While activation is held back, Unity reports progress only up to 0.9,
 * and three splashes take at least 7.5 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Splash_Start : MonoBehaviour
{
    public GameObject[] Splash;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(wait_Splash());
    }

    IEnumerator wait_Splash()
    {
        UnityEngine.AsyncOperation async = SceneManager.LoadSceneAsync("Title");
        async.allowSceneActivation = false;

        // しばらく表示を続ける。
        for(int i = 0 ; i < Splash.Length ; i++)
        {
            Splash[i].SetActive(true);
            yield return new WaitForSeconds(2.5f);
        }
        // ロード完了まで待つ
        while (async.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        async.allowSceneActivation = true;
    }
}
