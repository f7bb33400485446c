/*
 * Scene change: fades the loading animation in, lets it play for a moment (counted in real time, so a
 * paused game still leaves) and loads the named scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ChangeScenes : MonoBehaviour {

	public LoadingAnimation _LoadingAnimation;

	public void ChangeScene(string name) {
		_LoadingAnimation.Fadein();
		StartCoroutine(Load(name));
	}

	IEnumerator Load(string name) {
		float time = 0;
		while (time < 0.5f) {
			time += Time.unscaledDeltaTime;
			yield return null;
		}
		SceneManager.LoadScene(name);
	}
}
