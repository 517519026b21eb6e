/*
 * Walks a warrior forward at one unit per second toward its end point. It takes its number from a
 * shared PlayerPrefs counter and records the number and distance of whichever warrior is farthest
 * ahead.
 */
using UnityEngine;

[System.Serializable]
public class move : MonoBehaviour {
	public GameObject endPoint;
	float distance;
	int wid;
	
	public virtual void Start () {
		
		distance=0;

		wid = PlayerPrefs.GetInt("Warriors");
		wid++;
		PlayerPrefs.SetInt("Warriors",wid);
		gameObject.name="warrior" + wid;
		transform.LookAt(	endPoint.transform.position);
	}
	
	public virtual void setDistance(float d)
	{
		// Moves only by the difference, so position and distance stay in step.
		transform.Translate((d-distance) * Vector3.forward);
		distance = d;
	}
	
	public virtual void Update () {
		float move = Time.deltaTime;
		distance+=move;
		transform.Translate(move * Vector3.forward);
		if (!(distance<=PlayerPrefs.GetFloat("CamX")))
		{	PlayerPrefs.SetInt("firstWarrior",wid);
			PlayerPrefs.SetFloat("CamX",distance);
		}
	}
	public virtual void Main () {
	}
}
