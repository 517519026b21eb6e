/*
 * Runs one level of a side-scrolling battle: it builds the level, scales the UI, adds gold over
 * time, moves and shakes the camera, spawns bugs, and turns keys, clicks and touches into actions.
 * Start reads the level and spell choice from PlayerPrefs, resets the shared data instance, lays
 * out the cars and hides the template objects that are later cloned with Instantiate. Update adds
 * one gold per second, moves the camera toward data's camera X, spawns bugs on a timer and sends
 * input to checkTouch, which spawns fighters, casts the spell, upgrades the store or toggles
 * pause. Each cooldown is a float of remaining seconds: while it is positive the action is
 * blocked, and it sets the height of a shade overlay.
 */
using UnityEngine;
using System.Collections.Generic;


public class MoveCam : MonoBehaviour
{
	/// <summary>
	/// Counts up in seconds. spawnBug subtracts one interval only when a bug is actually placed, so
	/// a refused spawn leaves the timer high and Update retries on every frame.
	/// </summary>
	private float bugTimer;
	public GUIText goldAmount;
	public GUIText gemsAmount;
	public GUIText goldUpgradePrice;
	public GUIText levelNumber;
	public GUITexture castSpellBut1;
	public GUITexture castSpellBut2;
	public GameObject fighter1 = null;
	public GameObject fighter2 = null;
	public GameObject fighter3 = null;

	/// <summary>
	/// These hold inactive templates, indexed by the bug type that data.spawnBug returns, so that
	/// type must be 0 to 4.
	/// </summary>
	private GameObject[] bug = new GameObject[5];
	private GameObject jumpingGem;
	private GameObject[] spells = new GameObject[2];
	private int warriors = 0;
	public GUITexture butSpawnFigher1;
	public GUITexture butSpawnFigher2;
	public GUITexture butSpawnFigher3;
	public GUITexture pauseBlock;
	public GUITexture shadeFlame;
	public GUITexture shadeFighter1;
	public GUITexture shadeFighter2;
	public GUITexture shadeFighter3;
	public GUITexture shadeSpell;
	public GUITexture pauseBut;
	public GUITexture spell1filter;
	/// <summary>
	/// Seconds left before each action may be used again; a value above zero blocks the action.
	/// </summary>
	private float timeoutFlame;
	private float timeoutFighter1;
	private float timeoutFighter2;
	private float timeoutFighter3;
	private float timeoutSpell;
	private bool shakeCam;
	private float shakeTimer;
	public GameObject endPoint;
	private int bugs;
	private float goldTimer;
	private MyDataBean data;
	public GUITexture upgradeGoldStore;
	private int spellNo;
	private GUITexture unpauseBut;
	private GUITexture exitBut;
	/// <summary>
	/// The camera's rest position. Only x follows the camera each frame, so the shake can snap y, z
	/// and the rotation back to these values.
	/// </summary>
	private Vector3 cameraCoords;
	private Quaternion cameraRotation;
	private float scale;
	private bool paused;

	void Start ()
	{
		spellNo = PlayerPrefs.GetInt ("spell");
		cameraCoords = transform.position;
		cameraRotation = transform.rotation;
		
		// With spell 1, button 1 is destroyed and button 2 is stored in its field, so checkTouch
		// tests a single cast button either way.
		if (spellNo == 0) {
			Destroy (castSpellBut2);
		} else if (spellNo == 1) {
			Destroy (castSpellBut1);
			castSpellBut1 = castSpellBut2;
		}
		foreach (GUITexture t in pauseBlock.GetComponentsInChildren(typeof(GUITexture))){
			if (t.name == "exitBut")
				exitBut = t;
			if (t.name == "unpauseBut")
				unpauseBut = t;
		}
		
		
		int lvl = PlayerPrefs.GetInt ("LevelToLoad");
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// The level is shown one-based, so stored level 0 reads "Lvl 1".
		levelNumber.text = "Lvl " + (lvl+1);
		data = MyDataBean.getInstance();
		data.reset();
		data.setGemAnimation(this);
		data.setLevel (lvl);
		generateLevel (lvl);
		
		timeoutFlame = 0;
		// Fighter 1 starts on a 5 second cooldown and the other two are ready. The spell starts on
		// its full cooldown, taken from spell attribute 1.
		timeoutFighter1 = 5f;
		timeoutFighter2 = 0;
		timeoutFighter3 = 0;
		timeoutSpell = data.getSpellAttribute (spellNo, 1);
		GameObject.Find ("bugblood").SetActive (false);
		bug [0] = GameObject.Find ("Bug01Master");
		bug [1] = GameObject.Find ("Bug02Master");
		bug [2] = GameObject.Find ("Bug03Master");
		bug [3] = GameObject.Find ("Bug04Master");
		bug [4] = GameObject.Find ("Bug05Master");
		jumpingGem = GameObject.Find ("JumpinGem");
		spells [0] = GameObject.Find ("explosion");
		spells [1] = GameObject.Find ("Freeze");
		// GameObject.Find only finds active objects, so every template is looked up before any of
		// them is deactivated.
		spells [0].SetActive (false);
		spells [1].SetActive (false);
		spell1filter.enabled=false;
		
		goldAmount.text =""+ data.getGold () + "/" + data.getGoldStore ();
		
		jumpingGem.SetActive (false);
		bug [0].SetActive (false);
		bug [1].SetActive (false);
		bug [2].SetActive (false);
		bug [3].SetActive (false);
		bug [4].SetActive (false);
		
		fighter1.SetActive (false);
		fighter2.SetActive (false);
		fighter3.SetActive (false);
		
		// Sets the camera's starting x as its target. Update then eases the camera toward whatever
		// getCamX returns.
		data.setCamX (transform.position.x);
		
		gemsAmount.text = ""+data.getGems();

		initUI();
		updateGUI ();

		setPause(false);

	}

	/// <summary>
	/// Clones the hidden gem template at pos, shows the clone and destroys it after 3 seconds.
	/// </summary>
	public void AnimateGem(Vector3 pos){
		GameObject gem = Instantiate(jumpingGem, pos, jumpingGem.transform.rotation) as GameObject;
		gem.SetActive(true);
		Destroy(gem, 3f);
	}
	
	void Awake ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void initUI(){
		// The reference size is 850x480. At 1700x960 the scale is min(2,2)=2, and at 1280x480 it
		// is min(1,1.506)=1. Each GUI element is scaled in place, so a second call would scale it
		// again.
		scale = Mathf.Min(Screen.height/480f, Screen.width/850f);
		
		foreach (GUIText a in FindObjectsOfType(typeof(GUIText))) {
			a.pixelOffset*=scale;
			a.fontSize = Mathf.RoundToInt( a.fontSize*scale);
		}
		
		foreach (GUITexture a in FindObjectsOfType(typeof(GUITexture))) {
			a.pixelInset = new Rect(a.pixelInset.x*scale, a.pixelInset.y*scale,a.pixelInset.width*scale,a.pixelInset.height*scale);
		}
		
		
	}

	private void generateLevel (int lvl)
	{
		// Integer division: levels 0 to 2 get 3 cars, and level 7 gets 5.
		int amount = 3 + lvl / 3;
		List<GameObject> spawns = new List<GameObject> ();
		spawns.Add (GameObject.Find ("vagonas01"));
		spawns.Add (GameObject.Find ("vagonas02"));
		spawns.Add (GameObject.Find ("vagonas03"));
		spawns.Add (GameObject.Find ("vagonas04"));
		spawns.Add (GameObject.Find ("vagonas05"));
		spawns.Add (GameObject.Find ("vagonas06"));
		spawns.Add (GameObject.Find ("vagonas07"));

		float d = 59;
		while (amount>0) {
			// The int overload of Random.Range excludes its maximum, so only the first six cars
			// are drawn. Index 6 is kept for the end car.
			GameObject go = spawns [Random.Range (0, 6)];
			Instantiate (go, new Vector3 (d, 7f, -10.9f), go.transform.rotation);
			// Cars run leftward from x=59. With 3 cars they sit at 59, 37.4965 and 15.993, and the
			// end car at -5.5105.
			d -= 21.5035f;
			amount--;
		}

		GameObject end = spawns [6];
		Instantiate (end, new Vector3 (d, 7f, -10.9f), end.transform.rotation);

		d -= 23;
		// Translate works in local space by default, so for an unrotated endPoint this moves its x
		// to d, 23 units past the end car (for example -28.5105).
		endPoint.transform.Translate (Vector3.left * (endPoint.transform.position.x - d));
	}
	
	
	private void updateGUI(){
		// Each shade is full (100*scale) when the action is unavailable, and otherwise falls with
		// the remaining cooldown over 5 seconds; 2.5 seconds left gives 50*scale. The flame shade
		// stays full while gold is below the store size.
		shadeFlame.pixelInset = changeHeight(shadeFlame.pixelInset,data.getGoldStore()>data.getGold()?100* scale:(100 * timeoutFlame / 5f * scale));		
		shadeFighter1.pixelInset = changeHeight(shadeFighter1.pixelInset,data.isFighterAvailable(0) ? (100 * timeoutFighter1 / 5f * scale) :(100 * scale));	
		shadeFighter2.pixelInset = changeHeight(shadeFighter2.pixelInset,data.isFighterAvailable(1) ? (100 * timeoutFighter2 / 5f * scale) :(100 * scale));	
		shadeFighter3.pixelInset = changeHeight(shadeFighter3.pixelInset,data.isFighterAvailable(2) ? (100 * timeoutFighter3 / 5f * scale) :(100 * scale));
	}

	private Rect changeHeight(Rect old, float newH){
		return new Rect(old.x, old.y, old.width, newH);
	}
	
	/// <summary>
	/// Each positive timer is lowered by dt and may end slightly below zero. A shade is redrawn
	/// only while its timer runs, and the flame shade only when gold has reached the store size.
	/// </summary>
	private void updateShades (float dt)
	{
		if (timeoutFighter1 > 0) {
			timeoutFighter1 -= dt;
			if (data.isFighterAvailable (0)) {
				float h = (100 * timeoutFighter1 / 5f);
				shadeFighter1.pixelInset = changeHeight(shadeFighter1.pixelInset,  h*scale);		
			}
			
		}
		if (timeoutFighter2 > 0) {
			timeoutFighter2 -= dt;
			if (data.isFighterAvailable (1)) {
				float h = (100 * timeoutFighter2 / 5f);
				shadeFighter2.pixelInset = changeHeight(shadeFighter2.pixelInset,  h*scale);		
			}
		} 
		if (timeoutFighter3 > 0) {
			timeoutFighter3 -= dt;
			if (data.isFighterAvailable (2)) {
				float h = (100 * timeoutFighter3 / 5f);
				shadeFighter3.pixelInset = changeHeight(shadeFighter3.pixelInset,  h*scale);		
			}
		} 
		if (timeoutFlame > 0) {
			timeoutFlame -= dt;
			if (data.getGold () >= data.getGoldStore ()) {

				shadeFlame.pixelInset = changeHeight(shadeFlame.pixelInset,  (100 * timeoutFlame / 5f * scale));
			}
		} 
		if (timeoutSpell > 0) {
			timeoutSpell -= dt;
			shadeSpell.pixelInset = changeHeight(shadeSpell.pixelInset, (100 * timeoutSpell / data.getSpellAttribute(spellNo,1) * scale));			
		} 
	}

	bool adshow = false;

	/// <summary>
	/// adshow stops repeated calls. adsConfig needs at least three entries: a Java class name, a
	/// show method and a hide method. With fewer, both methods return before touching AdClass.
	/// </summary>
	private void showAd(){
		if (adshow) {
			return;
		}
		adshow = true;
		if (MyDataBean.getInstance().adsConfig.Length < 3) {		
			return;
		}
		AdClass = new AndroidJavaClass(MyDataBean.getInstance().adsConfig[0]);
		AdClass.CallStatic(MyDataBean.getInstance().adsConfig[1]);
	}
	
	private void hideAd(){
		if (!adshow) {
			return;
		}
		adshow = false;		
		if (MyDataBean.getInstance().adsConfig.Length < 3) {		
			return;
		}
		AdClass.CallStatic(MyDataBean.getInstance().adsConfig[2]);
	}

	/// <summary>
	/// A timeScale of 0 makes Time.deltaTime zero, so gold, cooldowns, the camera and bug spawning
	/// freeze. Update still reads input so the player can unpause.
	/// </summary>
	private void setPause(bool p){
		if(p) {
			foreach (GUIElement a in pauseBlock.GetComponentsInChildren(typeof(GUIElement))) {
				a.enabled=true;
			}
			showAd();
			pauseBlock.enabled=true;
			paused =  true;
			Time.timeScale = 0;
		} else {
			foreach (GUIElement a in pauseBlock.GetComponentsInChildren(typeof(GUIElement))) {
				a.enabled=false;
			}
			hideAd();
			pauseBlock.enabled=false;
			paused =  false;
			Time.timeScale = 1;
		}
	}
	
	
	/// <summary>
	/// Every button is tested on its own. spawnWarrior and castSpell reject input while paused
	/// themselves, and the store upgrade is checked here.
	/// </summary>
	private void checkTouch(Vector2 spot){
		if (butSpawnFigher1.HitTest (spot)) {
			spawnWarrior (fighter1,0);
		}
		if (butSpawnFigher2.HitTest (spot)) {
			spawnWarrior (fighter2,1);
		}
		if (butSpawnFigher3.HitTest (spot)) {
			spawnWarrior (fighter3,2);
		}
		if (!paused && upgradeGoldStore.HitTest (spot)) {
			int oldStore = data.getGoldStore();
			data.upgradeGoldStore();
			// The flame cooldown starts only when the upgrade really changed the store size.
			if (oldStore != data.getGoldStore()){
				timeoutFlame = 5f;
			}
			updateGUI();
			goldUpgradePrice.text = ""+data.getGoldStore();
		}
		
		if (castSpellBut1.HitTest (spot)) {
			castSpell (spellNo);
		}
		
		if (paused) {
			if (unpauseBut.HitTest (spot)) {
				setPause(false);
			}		
			if (exitBut.HitTest (spot)) {
				setPause(false);
				Application.LoadLevel ("menu");
			}	
		}
		else
			if (pauseBut.HitTest (spot)){
			setPause(true);
		}
	}

private static AndroidJavaClass AdClass;

	
	void Update ()
	{
		// Subtracting 1 keeps the remainder, so 1.02 becomes 0.02 and no time is lost.
		goldTimer += Time.deltaTime;
		updateShades (Time.deltaTime);
		data.update (Time.deltaTime);
		if (goldTimer >= 1) {
			goldTimer--;
			data.incGold ();
			goldAmount.text =""+ data.getGold () + "/" + data.getGoldStore ();
			gemsAmount.text = ""+data.getGems();
			updateGUI ();
		}

		
		// The camera moves the gap times dt toward the target: a gap of 10 at dt 0.02 moves it
		// 0.2. This slows as the camera closes in.
		float dist = -(data.getCamX () - transform.position.x) * Time.deltaTime;

		Vector3 newCoords =  new Vector3(transform.position.x-dist, cameraCoords.y, cameraCoords.z);
		cameraCoords.x = transform.position.x-dist;
		
		if (shakeCam){
			shakeTimer+=Time.deltaTime;
			// The shake lasts from 0.5 to 1.5 seconds after the cast. Its amplitude p falls from
			// 0.2 to 0, and the position becomes a random point within radius p of the rest
			// position.
			if (shakeTimer>0.5f &&shakeTimer<1.5f){
				newCoords.y +=Random.Range(-0.1f,0.1f);
				newCoords.z +=Random.Range(-0.1f,0.1f);
				float p = (1.5f-shakeTimer)/5f;
				newCoords = cameraCoords + Random.insideUnitSphere * p;
				transform.rotation = new Quaternion(cameraRotation.x + Random.Range(-p,p)*0.03f,cameraRotation.y + Random.Range(-p,p)*0.03f,cameraRotation.z + Random.Range(-p,p)*0.03f,cameraRotation.w + Random.Range(-p,p)*0.03f);

			} else {
				// Once the shake ends, the position and rotation are restored.
				if (shakeTimer>1.5f){
					shakeCam = false;
					newCoords.y = cameraCoords.y;
					newCoords.z = cameraCoords.z;
					transform.rotation = cameraRotation;
				}
			}
		}
			
		transform.position = newCoords;
		
		bugTimer += Time.deltaTime;
		if (bugTimer > data.getBugGenSpeed()) {
			spawnBug ();
		}

		if (Input.GetKeyUp (KeyCode.Z)) {
			spawnWarrior (fighter1,0);
		}
		if (Input.GetKeyUp (KeyCode.X)) {
			spawnWarrior (fighter2,1);
		}			
		if (Input.GetKeyUp (KeyCode.C)) {
			spawnWarrior (fighter3,2);
		}			
		// Escape pauses the game, or exits to the menu if it is already paused.
		if (Input.GetKeyUp (KeyCode.Escape)) {if (paused)
									{ setPause (false); Application.LoadLevel ("menu"); }
								else
									setPause (true);
					}

		if (Input.GetMouseButtonDown(0)) {
			checkTouch(Input.mousePosition);
		}
		
		foreach ( Touch touch in Input.touches ) {
			// Only the Began phase counts, so a held finger fires once.
			if (touch.phase == TouchPhase.Began) {
				checkTouch(touch.position);
			}
		}


	}

	void spawnBug ()
	{
		int type = data.spawnBug (bugs);
		Vector3 b = data.getBugStartPosition (type);
		// A bug spawns only if its start x relative to the camera lies beyond endPoint. If not,
		// the timer is left as it is.
		if (data.getCamX () - b.x - 1 > endPoint.transform.position.x) {
			bugs++;
			bugTimer -= data.getBugGenSpeed ();
			// The depth lane is ((bugs*2)%5)*0.52: bugs 1, 2 and 3 give 1.04, 2.08 and 0.52,
			// cycling through five lanes.
			GameObject cf = Instantiate (bug [type], new Vector3 (data.getCamX () + b.x, b.y, b.z + bugs * 2 % 5 * 0.52f), Quaternion.identity) as GameObject;
			cf.name = "bug" + bugs;
			// Size grows by 0.01 per bug from 0.5 and reaches the 1.5 cap at bug 100.
			cf.transform.localScale *= Mathf.Min (0.5f + 0.01f * bugs, 1.5f);
			cf.transform.LookAt (cf.transform.position + Vector3.right);
			cf.SetActive (true);
		}
	}	
	void castSpell (int spell){
		// The spell argument indexes the templates, while spellNo picks the behaviour. The only
		// call passes spellNo.
		if (timeoutSpell>0 || paused)
			return;
		timeoutSpell = data.getSpellAttribute (spellNo, 1);
		Vector3 startpos = new Vector3 (data.getCamX (), 7.233984f, -9.16f);
		GameObject explo = Instantiate (spells [spell], startpos, spells [spell].transform.rotation) as GameObject;
		explo.SetActive (true);
		// Spell 0 shakes the camera and restarts the filter animation from its start, and its
		// explosion lasts 5 seconds. Spell 1's effect lasts as long as spell attribute 0.
		if (spellNo == 0) {
			shakeCam = true;
			shakeTimer = 0;		
			spell1filter.enabled = false;
			spell1filter.animation.Stop();
			spell1filter.animation.Rewind();
			spell1filter.enabled = true;
			spell1filter.animation.Play();
			Destroy(explo, 5f);
		}
		else if (spellNo == 1) 
			Destroy(explo, data.getSpellAttribute(1,0));
		
	}

	void spawnWarrior (GameObject org, int type)
	{
		if (paused)
			return;
		switch (type) {
		case 0:
			if (timeoutFighter1>0)
				return;
			break;
		case 1:
			if (timeoutFighter2>0)
				return;
			break;
		case 2:
			if (timeoutFighter3>0)
				return;
			break;
		}
		// The cooldown is checked before gold is spent, and it is set only after payment succeeds.
		if (!data.useGold (data.getFighterPrice(type)))
			return;
		
		
		switch (type) {
		case 0:
			timeoutFighter1 = 5;
			break;
		case 1:
			timeoutFighter2 = 5;
			break;
		case 2:
			timeoutFighter3 = 5;
			break;
			
		}
		
		goldAmount.text =""+ data.getGold () + "/" + data.getGoldStore ();
		
		updateGUI ();
		warriors++;
		// The fighter appears 5 units right of the camera target. Its lane is
		// (warriors*4%9)*0.185, so fighters 1, 2 and 3 get 0.74, 1.48 and 0.555.
		GameObject cf = Instantiate (org, new Vector3 (data.getCamX () + 5f, data.groundY, -9.9f + warriors * 4 % 9 * 0.185f), Quaternion.identity) as GameObject;
		cf.SetActive (true);
		cf.name = "Warrior" + warriors;
		
		
		
	}
}
