/*
 * Runs a main menu. At start it scales every GUIText and GUITexture in the scene to the screen
 * size. After a short delay it checks mouse releases and new touches against three button
 * textures, then loads a scene or quits.
 */
using UnityEngine;

[System.Serializable]
public class menu_button : MonoBehaviour {

	public GUITexture startButton;
	public GUITexture closeButton;
	public GUITexture upgradesButton;
	/// <summary>
	/// Seconds since the menu appeared; input is ignored until this reaches 0.6.
	/// </summary>
	float timefromstart = 0.01f;

	public virtual void Start () {
		initUI ();
		timefromstart= 0.01f;
	}
	
	public virtual void Awake()
	{
		timefromstart=0.01f;
	}

	public virtual void clickSound()
	{ 
		AudioSource audio = (AudioSource)GetComponent(typeof(AudioSource));
		if (audio!=null)  audio.Play();
	}

	public virtual void initUI()
	{
		// Scale factor against an 850x480 layout, taken from the tighter axis; a 1920x1080 screen
		// gives min(2.25, 2.26) = 2.25.
		float uiKof = Mathf.Min(Screen.height / 480f,Screen.width/850f);
		
		foreach(GUIText item in FindObjectsOfType(typeof(GUIText)))
		{	item.pixelOffset*=uiKof;
			item.fontSize= Mathf.RoundToInt(item.fontSize*uiKof);
		}
		
		foreach(GUITexture item in FindObjectsOfType(typeof(GUITexture)))
			item.pixelInset= new Rect(	item.pixelInset.x * uiKof,item.pixelInset.y * uiKof, 
										item.pixelInset.width *uiKof, item.pixelInset.height *uiKof);
	}

	
	public virtual void Update () {
		timefromstart+=Time.deltaTime;
		// The counter starts at 0.01, so roughly the first 0.6 seconds of input are ignored.
		if (timefromstart>=0.6f)
		{
			if (Input.GetMouseButtonUp(0))
			{	
				if (startButton.HitTest(Input.mousePosition))
				{	clickSound();
					// The level number reaches the next scene through PlayerPrefs, set before the
					// load.
					PlayerPrefs.SetInt("LevelToLoad", PlayerPrefs.GetInt("MaxLevel"));
					Application.LoadLevel("bugs");
					return;
				}
				else
				if (upgradesButton.HitTest(Input.mousePosition))
				{	clickSound();
					Application.LoadLevel("selectLevel");
					return;
				}
				else
				if (closeButton.HitTest(Input.mousePosition))
				{	clickSound();
					Application.Quit();
				}
			}
		
			if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
		
			// Touches repeat the mouse checks, but only on touches that just began; the loop stops
			// after the first scene load.
			foreach(Touch item in Input.touches)
			if (item.phase==TouchPhase.Began)
			{	if (startButton.HitTest(item.position))
				{	clickSound();
					PlayerPrefs.SetInt("LevelToLoad", PlayerPrefs.GetInt("MaxLevel"));
					Application.LoadLevel("bugs");
					break;
				}
				else
				if (upgradesButton.HitTest(item.position))
				{	clickSound();
					Application.LoadLevel("selectLevel");
					break;
				}
				else
				if (closeButton.HitTest(item.position))
				{	clickSound();
					Application.Quit();
				}
			}
		}		
	}
	public virtual void Main () {
		
	}
}
