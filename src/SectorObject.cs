/*
 * Stores a sector's grid position and the cubes, cylinders and pickups that belong to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectorObject : MonoBehaviour {
	//position stuff
	public Point2 Pos = new Point2(0, 0);

	//universal stuff
	public List<GameObject> Cubes = new List<GameObject>();
	public List<GameObject> Cylinders = new List<GameObject>();
	public List<Pickup> Pickups = new List<Pickup>();
}
