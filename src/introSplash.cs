/*
 * Starts the ad SDK with no options, then a coroutine waits five seconds and loads the menu scene.
 */
using UnityEngine;
using System.Collections;

public class introSplash : MonoBehaviour {

void Start ()
{
    HeyzapAds.start( HeyzapAds.FLAG_NO_OPTIONS ); 
    StartCoroutine(waitFor(5));
}

IEnumerator waitFor(int s)
    {
        yield return new WaitForSeconds (s);
        Application.LoadLevel("menu");
    }
}
