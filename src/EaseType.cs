/*
 * Easing functions named as in ANIMATIONTYPE, taking progress from 0 to 1, and the unclamped Lerps
 * they are used with (an eased value may overshoot).
 */
using UnityEngine;

public static class EaseType {
	public static float linear(float p) {
		return p;
	}
	
	public static float easeInSine(float p) {
		return 1 - Mathf.Cos(p * Mathf.PI * 0.5f);
	}
	
	public static float easeOutSine(float p) {
		return Mathf.Sin(p * Mathf.PI * 0.5f);
	}
	
	public static float easeInOutSine(float p) {
		return 0.5f * (1 - Mathf.Cos(p * Mathf.PI));
	}
	
	public static DynamicEaseHandler GetEaseHandler(ANIMATIONTYPE pType) {
		switch (pType) {
			case ANIMATIONTYPE.easeInSine:
				return easeInSine;
			case ANIMATIONTYPE.easeOutSine:
				return easeOutSine;
			case ANIMATIONTYPE.easeInOutSine:
				return easeInOutSine;
			default:
				return linear;
		}
	}
	
	public static float Lerp(float pFrom, float pTo, float p) {
		return pFrom + (pTo - pFrom) * p;
	}
	
	public static Vector3 Lerp(Vector3 pFrom, Vector3 pTo, float p) {
		return pFrom + (pTo - pFrom) * p;
	}
}
