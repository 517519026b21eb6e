/*
 * Applies a single explosion push to nearby rigidbodies on the first frame, then destroys its
 * object after 7 seconds.
 */
using UnityEngine;

public class bugExplode : MonoBehaviour {

	private bool isDone = false;
	void Start () 
	{
		isDone = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// isDone makes the push and the timed destroy happen only once.
		if (isDone)
			return;
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, 0.5f);
		
		for (int i = 0; i < hitColliders.Length; i++) 
		{
			if (hitColliders[i].rigidbody != null)
				hitColliders[i].rigidbody.AddExplosionForce(100, transform.position+Vector3.down*0.1f, 15, 1);
		}
		Destroy(this.gameObject, 7f);
		isDone = true;
	}
}
