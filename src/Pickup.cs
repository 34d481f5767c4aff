/*
 * A pickup in the world. When a part of the ragdoll enters its trigger it reports its type to
 * BombManager and is destroyed.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {
	private PickupType _Type;
	
	public void SetType(PickupType pType) {
		_Type = pType;
	}
	
	void OnTriggerEnter(Collider pOther) {
		if (pOther.GetComponent<BodyPart>() != null) {
			collider.enabled = false;
			BombManager.Instance.RegisterPickup(_Type);
			Destroy(gameObject);
		}
	}
}
