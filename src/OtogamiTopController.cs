/*
 * Scene hub: hides the loading overlay at start, and four button handlers pass fixed scene names
 * to ChangeScenes.
 */
using UnityEngine;

public class OtogamiTopController : MonoBehaviour {

	[SerializeField] LoadingAnimation m_loadingAnimation;
	[SerializeField] ChangeScenes m_ChangeScene;

	void Start () {
		m_loadingAnimation.FadeOut();
	}

	public void GoToRecipe () {
		m_ChangeScene.ChangeScene ("MyOtogami_Score"); 
	}

	public void GoToOrganization () {
		m_ChangeScene.ChangeScene ("Organization");
	}

	public void GoToMyOtogami () {
		m_ChangeScene.ChangeScene ("MyOtogami");
	}

	public void GoToAlbum () {
		m_ChangeScene.ChangeScene ("Album");
	}
}
