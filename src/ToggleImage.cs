/*
 * Shows offGraphic while the attached Toggle is off and hides it while on, staying in sync through
 * onValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent (typeof (Toggle))]
public class ToggleImage : MonoBehaviour {
	
	public Graphic offGraphic;
	
	
	void Start () {
		Toggle toggle = GetComponent <Toggle> ();
		
		toggle.onValueChanged.AddListener((bool value) =>
		                                  {
			OnValueChanged (value);
		}
		                                  );
		
		// The listener fires only on later changes, so the starting state is applied here once.
		offGraphic.enabled = !toggle.isOn;
	}

	private void OnValueChanged ( bool value ){
		if (offGraphic != null) {
			offGraphic.enabled = !value;
		}
	}
}
