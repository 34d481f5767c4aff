/*
 * Marks the root of the ragdoll; BombManager uses its transform.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour {
}
