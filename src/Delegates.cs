/*
 * Delegate types for easing functions, click notifications and body-part collision notifications.
 */
using UnityEngine;

public delegate float DynamicEaseHandler(float p);
public delegate void OnObjectClickedHandler();
public delegate void OnCollisionHandler(BodyPart p, Collision c);
