using UnityEngine;

public class SimpleRotation : MonoBehaviour {
	
	public float _RotSpeed = 1;
	public Vector3 _RotAxis = Vector3.up;
	void Update(){
		transform.Rotate(_RotAxis, Time.deltaTime*_RotSpeed);
	}
}
