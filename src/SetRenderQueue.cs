using UnityEngine;

public class SetRenderQueue : MonoBehaviour {
	
	public int _RenderQueue;
	void Start(){
		gameObject.renderer.material.renderQueue = _RenderQueue;
	}
}
