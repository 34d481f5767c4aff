/*
 * Explode pushes nearby rigidbodies outward, hides the mesh, expands and fades the object as a
 * blast ring, emits particle bursts, then destroys it after one second.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
	public ParticleSystem _RadiusParticle;
	public ParticleSystem _ExplosionParticle;
	public ParticleSystem _ExplosionParticle2;
	
	public void Explode(float pForce, float pBlastRadius)
	{
		AudioManager.Instance.PlaySound ("explode", Time.timeScale);
			
		Collider[] pColliders = Physics.OverlapSphere(transform.position, pBlastRadius);
		for ( int i = 0; i < pColliders.Length; i++ )
		{
			// Colliders without a rigidbody, or whose name contains IGNORE, receive no force.
			if ( pColliders[i].rigidbody != null &&  !pColliders[i].name.Contains("IGNORE") ) 
			{
				pColliders[i].rigidbody.AddExplosionForce(pForce, transform.position, pBlastRadius);
			}
		}
		renderer.enabled = false;
		// The target scale is the blast diameter, so a radius of 3 grows the object to scale 6.
		gameObject.PlayScaleAnimation(Vector3.one * pBlastRadius * 2, 0.8f, 0, ANIMATIONTYPE.easeOutSine);
		gameObject.PlayColorAnimation(Color.clear, "_Color", 0.4f, 0.5f, ANIMATIONTYPE.linear);
		
	
		_RadiusParticle.Emit(1);
		_ExplosionParticle.Emit(1);
		_ExplosionParticle2.Emit(50);
		
		Destroy(gameObject, 1f);
	}

}
