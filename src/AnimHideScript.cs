/*
 * Deactivates the object this component sits on when hide is called.
 */
using UnityEngine;

public class AnimHideScript : MonoBehaviour {
	public void hide(){
		this.gameObject.SetActive(false);
	}
}
