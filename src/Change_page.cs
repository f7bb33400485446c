/*
 * Shows one page at a time: Start hides every page except the first, and Onclick hides them all
 * and then shows the page at the given index.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Change_page : MonoBehaviour {
    public GameObject[] pages;


	// Use this for initialization

	public void Start() {



        for (int i = 1; i < pages.Length; i++)
        {

            pages[i].SetActive(false);

        }

    }
    public void Onclick(int page) {


        for (int i = 0; i < pages.Length; i++)
        {

            pages[i].SetActive(false);

        }

        pages[page].SetActive(true);
    }

}
