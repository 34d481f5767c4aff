/*
 * The animation extensions of GameObject: after a delay, ease the local scale, or a colour property
 * of the object's material, to a target over a duration. A GameObjectAnimation added to the object
 * runs each one, so it ends with the object.
 */
using System.Collections;
using UnityEngine;

public static class GameObjectExtensions {
	public static void PlayScaleAnimation(this GameObject pObject, Vector3 pTarget, float pDuration, float pDelay, ANIMATIONTYPE pType) {
		GameObjectAnimation animation = pObject.AddComponent<GameObjectAnimation>();
		animation.StartCoroutine(animation.ScaleSequence(pTarget, pDuration, pDelay, EaseType.GetEaseHandler(pType)));
	}
	
	public static void PlayColorAnimation(this GameObject pObject, Color pTarget, string pProperty, float pDuration, float pDelay, ANIMATIONTYPE pType) {
		GameObjectAnimation animation = pObject.AddComponent<GameObjectAnimation>();
		animation.StartCoroutine(animation.ColorSequence(pTarget, pProperty, pDuration, pDelay, EaseType.GetEaseHandler(pType)));
	}
}

public class GameObjectAnimation : MonoBehaviour {
	public IEnumerator ScaleSequence(Vector3 pTarget, float pDuration, float pDelay, DynamicEaseHandler pEase) {
		if (pDelay > 0) {
			yield return new WaitForSeconds(pDelay);
		}
		Vector3 startScale = transform.localScale;
		float p = 0;
		while (p < 1.0f) {
			p = pDuration > 0 ? p + Time.deltaTime / pDuration : 1.0f;
			if (p > 1.0f) {
				p = 1.0f;
			}
			transform.localScale = EaseType.Lerp(startScale, pTarget, pEase(p));
			yield return null;
		}
	}
	
	public IEnumerator ColorSequence(Color pTarget, string pProperty, float pDuration, float pDelay, DynamicEaseHandler pEase) {
		if (pDelay > 0) {
			yield return new WaitForSeconds(pDelay);
		}
		Color startColor = renderer.material.GetColor(pProperty);
		float p = 0;
		while (p < 1.0f) {
			p = pDuration > 0 ? p + Time.deltaTime / pDuration : 1.0f;
			if (p > 1.0f) {
				p = 1.0f;
			}
			renderer.material.SetColor(pProperty, Color.Lerp(startColor, pTarget, pEase(p)));
			yield return null;
		}
	}
}
