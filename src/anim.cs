/*
 * Plays the walk animation clip when the object starts.
 */
using UnityEngine;

[System.Serializable]
public class anim : MonoBehaviour {

	public virtual void Start () {
		animation.Play("walk"); 
	}
	
	public virtual void Update () {
	
	}
	public virtual void Main () {
		
	}
}
