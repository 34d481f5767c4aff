/*
 * A clickable object: OnClicked fires when the player clicks its collider.
 */
using UnityEngine;

public class GameObjectButton : MonoBehaviour {
	public event OnObjectClickedHandler OnClicked;
	
	void OnMouseUpAsButton() {
		if (OnClicked != null) {
			OnClicked();
		}
	}
}
