/*
 * A PID controller for 3D vectors: each Update adds error times elapsed time to a running
 * integral, divides the change in error by elapsed time, and returns the weighted sum of all three
 * terms.
 */
using UnityEngine;

public class VectorPid
{
	public float pFactor;
	public float iFactor;
	public float dFactor;

	Vector3 integral;
    Vector3 lastError;
 
	public VectorPid(float pFactor, float iFactor, float dFactor)
	{
		this.pFactor = pFactor;
		this.iFactor = iFactor;
		this.dFactor = dFactor;
	}

	public Vector3 Update(Vector3 currentError, float timeFrame)
	{
		integral += currentError * timeFrame;
		// On the first call, lastError is still zero, so the derivative is the full current error
		// divided by timeFrame.
		Vector3 deriv = (currentError - lastError) / timeFrame;
		lastError = currentError;
		return currentError * pFactor
			+ integral * iFactor
				+ deriv * dFactor;
	}
}
