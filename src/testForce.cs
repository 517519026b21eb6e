/*
 * After a delay, pushes every rigidbody within the radius away from this object's position. The
 * object is destroyed once a rigidbody is hit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class testForce : MonoBehaviour {
	public float radius = 5.0f;
	public float power = 10.0f;
	public float explosiveLift = 1f;

	public float explosiveDelay = 5f;
	
	public virtual void Start()
	{
		StartCoroutine(Fire());
	}

	public virtual IEnumerator Fire() {
		// The wait is explosiveDelay seconds, 5 by default.
		yield return new WaitForSeconds(explosiveDelay);
		Vector3 grenadeOrigin = transform.position;
		Collider[] colliders = Physics.OverlapSphere (grenadeOrigin, radius);
		foreach(Collider col in colliders)
		{
			// Colliders without a rigidbody are skipped.
			if (col.rigidbody) {
				col.rigidbody.AddExplosionForce(power, grenadeOrigin, radius, explosiveLift);
				Destroy(gameObject);
			}
		}
	}
	public virtual void Main () {
		
	}
}
