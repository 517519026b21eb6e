/*
 * Holds the one shared game state that fighters, bugs and the camera read and change while a level
 * runs. Per-level values such as gold, spawn pacing, the active spell and the lists of live
 * fighters and bugs live only in memory. Gems and upgrade levels are kept in PlayerPrefs.
 * Components register themselves with addFighter and addBug, and bug_walk keeps the first-bug
 * reference and the camera-loss check up to date. update must be called with elapsed time so
 * spells expire. spawnBug must run before a new bug reads its stats, because energy and damage
 * scale with the bug count it stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyDataBean
{
	/// <summary>
	/// Created and reset on the first getInstance call and kept until the process ends.
	/// </summary>
	public static MyDataBean instance;
	private GameObject firstFighter;
	/// <summary>
	/// Only lowered by setFirstFighter. bug_walk loads the lost scene once a bug's x is more than 5
	/// past it.
	/// </summary>
	private float camX;
	/// <summary>
	/// The registered bug with the largest x, kept up to date by bug_walk and cleared when that bug
	/// dies.
	/// </summary>
	private GameObject firstBug;
	private int level;
	private int gems;
	public string[] adsConfig = {"com.fendavo.ads.AdMobAdCaller", "displayAds", "hideAds"};
	public float groundY = 7.033984f;
	private int gold = 10;
	private int maxGold = 10;
	private float bugGenSpeed;
	/// <summary>
	/// Set to idx + 1 by spawnBug, and read by the bug energy and damage formulas.
	/// </summary>
	private int bugsInLevel = 0;
	private List<GameObject> fighters;
	private List<GameObject> bugs;
	/// <summary>
	/// Counts down in update, and a spell counts as active while it is above zero.
	/// </summary>
	private float activeSpellTimer;
	private int activeSpell = 0;
	private MoveCam gemAnimatorCB;

	// spell, attr
	private int[,] defaultSpellVals = {{30,  80}, 
										{ 2,  80}};
	// spell, attr
	private int[,] spellValSigns =  {{ 1,  -1},
									 { 1,  -1}};
	//spell, attr, [Cost, step]
	private int[,,] spellPrices = {{{10,1},
									{12,3}}, 
								   {{16,4}, 
									{11,2}}};

	/// <summary>
	/// Multipliers applied in reducedFighterDamage: rows are bug types 0 to 4, columns are fighter
	/// types 0 to 2.
	/// </summary>
	private float[,] bugsDamageReceives = {{1f,   0.3f,   1f}, // Scorpio, [Normal,  Archer, BomberMan]
											{0.8f,  1f,   1f}, // Gazloniy, 
											{1f,   0.2f,   1f}, // Ladybug, 
											{0.6f,  0.15f,   0.9f}, // MrBiu, 
											{0.9f,   0.4f,   1f}}; // MissSwallow

	public MyDataBean ()
	{		
	}
	
	 public static MyDataBean getInstance()
	{
		if (MyDataBean.instance == null)
		{
			MyDataBean.instance = new MyDataBean();
			// reset fills the lists and reloads gems before the instance is handed out.
			MyDataBean.instance.reset();
		}
		return MyDataBean.instance;
	}
	
	/// <summary>
	/// Gems are reloaded from PlayerPrefs, so gems added but not saved are lost. level, camX and
	/// the spell timer are left unchanged.
	/// </summary>
	public void reset()
	{
		fighters = new List<GameObject>();
		bugs = new List<GameObject>();
		bugGenSpeed = 12f;
		maxGold = 10;
		gold = 10;
		bugsInLevel = 0;
		gems = PlayerPrefs.GetInt("gems", 0);
	}
	
	public bool isFrozen()
	{
		// Also false once another spell is cast, because castSpell overwrites activeSpell even
		// while the timer still runs.
		return activeSpell == 1 && isActiveSpell();
	}
	
	public bool isActiveSpell()
	{
		return activeSpellTimer > 0;
	}
	
	/// <summary>
	/// The timer may end slightly below zero. Only its sign matters.
	/// </summary>
	public void update(float time)
	{
		if (activeSpellTimer > 0)
			activeSpellTimer -= time;
	}
	
	public int getSpellLevel(int spell, int attribute)
	{
		return PlayerPrefs.GetInt("spelldt"+spell+"/"+attribute, 0);
	}
	
	public int getSpellUpgradePrice(int spell, int attribute)
	{
		int level = getSpellLevel(spell, attribute);
		int cost = spellPrices[spell, attribute, 0];
		int step = spellPrices[spell, attribute, 1];
		int i = 0;
		// Each level adds a step one larger than the last, so the cost is base + step·(1+…+level).
		// Spell 0, attribute 0 at level 2: 10 + 1 + 2 = 13.
		while (level-- > 0)
		{
			i += step;
			cost += i;
		}
		return cost;
	}
	
	public bool canFighterMove(GameObject me)
	{
		foreach(GameObject f in fighters)
		{
			// A fighter is blocked only by another fighter within 0.1 units that lies to its left.
			if (f != me && Vector3.Distance(me.transform.position, f.transform.position) < 0.1f &&
				me.transform.position.x > f.transform.position.x)
				return false;
		}
		return true;
	}
	
	public int getSpellAttribute(int spell, int attribute)
	{
		int def = defaultSpellVals[spell, attribute];
		int lvl = getSpellLevel(spell, attribute);
		// The sign table makes attribute 0 grow and attribute 1 shrink per level. Spell 1,
		// attribute 0 at level 3 gives 2 + 3 = 5 seconds of freeze.
		return def + spellValSigns[spell, attribute]*lvl;
	}
	
	public void upgradeSpell(int spell, int attribute)
	{
		int price = getSpellUpgradePrice(spell, attribute);
		if (getGems() >= price)
		{
			Debug.Log("Update "+price);
			// The gem total is persisted by saveState right after the level is written.
			addGems(-price);
			PlayerPrefs.SetInt("spelldt"+spell+"/"+attribute, getSpellLevel(spell, attribute)+1);
			saveState();
		}
	}
	
	public void addFighter(GameObject f)
	{
		fighters.Add(f);
	}
	
	public void removeFighter(GameObject f)
	{
		fighters.Remove(f);
	}
	
	public void addBug(GameObject f)
	{
		bugs.Add(f);
	}

	public void removeBug(GameObject f)
	{
		bugs.Remove(f);
	}

	public GameObject getNearestFighter(float x)
	{
		// nearestAhead ends as the closest fighter with x greater than the given x, and nearestBehind
		// as the closest one at or below it.
		GameObject nearestAhead = null, nearestBehind = null;
		foreach(GameObject f in fighters)
		{
			if (f.transform.position.x > x)
			{
				if (nearestAhead == null || nearestAhead.transform.position.x > f.transform.position.x)
					nearestAhead = f;
			}
			else if (nearestBehind == null || nearestBehind.transform.position.x < f.transform.position.x)
				nearestBehind = f;
		}
		// A fighter ahead is preferred. If the list is empty, null is returned.
		return nearestAhead != null ? nearestAhead : nearestBehind;
	}
	
	public void setFighterDefenceLevel(int type, int val)
	{
		string key = "FighterDefenceLevel"+type;
		PlayerPrefs.SetInt(key, val);
	}
	
	public int getFighterDefenceLevel(int type)
	{
		string key = "FighterDefenceLevel"+type;
		return PlayerPrefs.GetInt(key, 0);
	}
	
	public void setFighterAttackLevel(int type, int val)
	{
		string key = "FighterAttackLevel"+type;
		PlayerPrefs.SetInt(key, val);
	}
	
	public int getFighterAttackLevel(int type)
	{
		string key = "FighterAttackLevel"+type;
		return PlayerPrefs.GetInt(key, 0);
	}
	
	public int getFighterAttackUpgradePrice(int type)
	{
		int mod = 1;
		// Types outside 0 to 2 keep mod 1.
		switch(type)
		{
		case 0:
			mod = 4;
			break;
		case 1:
			mod = 7;
			break;
		case 2:
			mod = 5;
			break;
		}
		int sum = mod * 10;
		int level = getFighterAttackLevel(type);
		// The price is mod·10 + 3·mod·(1+…+level). Type 0 at level 2: 40 + 12 + 24 = 76.
		for (int i = 0;i < level;i++)
		{
			sum += (i+1)*3*mod;
		}
		return sum;
	}
	
	public int getFighterDefenceUpgradePrice(int type)
	{
		int mod = 1;
		switch(type)
		{
		case 0:
			mod = 3;
			break;
		case 1:
			mod = 4;
			break;
		case 2:
			mod = 2;
			break;
		}
		int sum = mod * 8;
		int level = getFighterDefenceLevel(type);
		// The price is mod·8 + mod·(1+…+level). Type 2 at level 3: 16 + 2 + 4 + 6 = 28.
		for (int i = 0;i < level;i++)
		{
			sum += (i+1)*mod;
		}
		return sum;
	}
	
	public void setGemAnimation(MoveCam cb)
	{
		gemAnimatorCB = cb;
	}
	
	public float getFighterAnimationAttackTO(int type)
	{
		switch (type)
		{
		case 0:
			return 0.4f;
		case 1:
			return 0.35f;
		case 2:
			return 0.43f;
		}
		return 0.2f;
	}
	
	public void castSpell(int spell, Vector3 pos)
	{
		// Stored before the switch, so any cast replaces the spell that isFrozen checks.
		this.activeSpell = spell;
		switch(spell)
		{
		case 0:
			doSpellDamage(pos, 5, this.getSpellAttribute(0, 0));
			break;
		case 1:
			activeSpellTimer = this.getSpellAttribute(1, 0);
			break;
		}
	}
	
	public bool isFighterAvailable(int type)
	{
		return this.getGold() >= this.getFighterPrice(type);
	}
	
	public void doSpellDamage(Vector3 pos, float Range, int damage)
	{
		// Bugs are collected first because a lethal hit calls removeBug, which would change the
		// list while it is being iterated.
		List<GameObject> hurtBugs = new List<GameObject>();
		foreach(GameObject bug in bugs)
		{ 
			float distance = Vector3.Distance(pos,bug.transform.position);
			if (distance < Range)
			{
				hurtBugs.Add(bug);
			}
		}
		foreach(GameObject bug in hurtBugs)
		{ 
			float distance = Vector3.Distance(pos,bug.transform.position);
			// Damage falls off with distance. With range 5, a distance of 3.75 and damage 30, the
			// result is sqrt(0.25)·30 = 15, rounded up.
			float dmg = Mathf.Sqrt(1-distance/ Range)*damage; 
			bug_walk bw = bug.GetComponent<bug_walk>();
			// Fighter type 10 is above 2, so reducedFighterDamage applies no bug resistance.
			bw.damage(Mathf.CeilToInt(dmg), 10);
		}
	}
	
	public void upgradeFighterDefence(int type)
	{
		int price = getFighterDefenceUpgradePrice(type);
		// useGems writes the new gem total to PlayerPrefs itself.
		if (useGems(price))
		{
			int lvl = getFighterDefenceLevel(type) + 1;
			setFighterDefenceLevel(type, lvl);
			saveState();
		}
	}
	
	public void upgradeFighterAttack(int type)
	{
		int price = getFighterAttackUpgradePrice(type);
		if (useGems(price))
		{
			int lvl = getFighterAttackLevel(type) + 1;
			setFighterAttackLevel(type, lvl);
			saveState();
		}
	}
	
	public bool useGold(int amount)
	{
		if (amount > gold)
			return false;
		gold -= amount;
		return true;
	}
	
	public int getGoldStore()
	{
		return maxGold;
	}
	
	public void upgradeGoldStore()
	{
		// Only possible with a full store. It spends all gold to raise the cap by 10.
		if (gold == maxGold)
		{
			gold = 0;
			maxGold += 10;
		}
	}
	
	public void incGold()
	{
		// Gold never passes maxGold.
		gold += gold < maxGold ? 1:0;
	}
	
	public int getGold()
	{
		return gold;
	}
	
	public bool useGems(int amount)
	{
		if (amount > gems)
			return false;
		gems -= amount;
		PlayerPrefs.SetInt("gems", gems);
		return true;
	}
	
	public int getGems()
	{
		return gems;
	}
	
	public void saveState()
	{
		PlayerPrefs.SetInt("gems", gems);
	}
	
	public void addGems(int amount)
	{
		// Changes memory only, so saveState or useGems must run to persist it.
		gems += amount;
	}
	
	public void bugKilled(int type, Vector3 pos)
	{
		// setGemAnimation must have been called before any bug dies.
		gems++;
		gemAnimatorCB.AnimateGem(pos);
	}
	
	public Vector3 getBugStartPosition(int type)
	{
		// Types 2 and 4 start 4 units above the ground, and bug_walk drops them down to groundY.
		if (type == 2)
			return new Vector3(2.1f, groundY + 4f, -10.2f);
		else
		if (type == 4)
			return new Vector3(0.2f, groundY + 4f, -10.2f);
		return new Vector3(-7f, groundY, -10.2f);
	}
	
	public int spawnBug(int idx)
	{
		bugsInLevel = idx + 1;
		// Pacing tightens slowly with level and count. At level 0 and idx 3: 11 − sqrt(1 +
		// sqrt(4)) ≈ 9.27.
		bugGenSpeed = 11f - Mathf.Sqrt(1+0.2f * level + Mathf.Sqrt(bugsInLevel));
		idx += level;
		// From here idx includes the level, and certain indices shorten the next delay to 0.8.
		if (idx > 3 && idx % 6 == 1) //Gazlonel
			bugGenSpeed = 0.8f;
		else 
		if (idx > 12 && idx % 12 == 2) //Archer
			bugGenSpeed = 0.8f;
		else 
		if (idx > 20 && idx % 6 == 2) //Mr Biu
			bugGenSpeed = 0.8f;
		else 
		if (idx > 25 && idx % 12 == 4) //Flyers
			bugGenSpeed = 0.8f;
		else 
		if (idx > 35 && idx % 6 == 4) // Big Biu
			bugGenSpeed = 0.8f;
		else 
		if (idx > 45 && idx % 10 == 3)
			bugGenSpeed = 0.8f;
		
		// The return value is the bug type, 0 to 4. For example, idx 7 gives 7 % 4 = 3, so type 0.
		// From 40 on, types cycle as idx % 5.
		if (idx < 10)
			return idx % 4 == 2 ? 1: 0;
		if (idx < 20)
			return idx % 7 == 0 ? 2: (idx % 3 == 1 ? 1 : 0);
		if (idx < 30)
			return idx % 8 == 0 ? 3: (idx % 5 == 1 ? 2 : idx % 2);
		if (idx < 40)
			return idx % 9 == 0 ? 4: (idx % 7 == 1 ? 3 : (idx % 5 == 2 ? 2 : idx % 2));
		return idx % 5;
	}
	
	public int getLevel()
	{
		return level;
	}
	
	public float getBugGenSpeed()
	{
		return bugGenSpeed;
	}

	public void setLevel(int lvl)
	{
		level = lvl;
	}
	
	public float getFighterSight(int type)
	{
		if (type == 1)
			return 5.0f;
		return 3.0f;
	}
	
	public int getFighterPrice(int type)
	{
		if (type == 1)
			return 15;
		if (type == 2)
			return 20;
		return 10;
	}

	public float getFighterAttackRate(int type)
	{
		if (type == 1)
			return 1f;
		if (type == 2)
			return 1.5f;
		return 1f;
	}

	public float getFighterAttackRange(int type)
	{
		if (type == 1)
			return 5f;
		return 1f;
	}

	public int reducedFighterDamage(int bugtype, int dmg, int fighterType)
	{
		if (fighterType > 2)
			return dmg;
		// Rounded up, so any positive hit deals at least 1. Bug type 3 hit by type 1 for 20:
		// 20·0.15 = 3.
		return (int)Mathf.Ceil(dmg * bugsDamageReceives[bugtype, fighterType]);
	}
	
	public int getFighterEnergy(int type)
	{
		// Each defence level adds one energy point.
		int mod = getFighterDefenceLevel(type);
		if (type == 1)
			return 10+mod;
		if (type == 2)
			return 65+mod;
		return 30+mod;
	}
	
	public int getBugEnergy(int type)
	{
		switch (type)
		{
		case 0:
			// Integer division. Type 0 at level 10 with 9 bugs: 15 + 2 + 3 = 20.
			return 15 + level/5 + bugsInLevel/3;
		case 1:
			return 30 + level/4 + bugsInLevel/2;
		case 2:
			return 20 + level/5 + bugsInLevel/5;
		case 3:
			return 60 + level/4 + bugsInLevel/3;
		case 4:
			return 20 + level/5 + bugsInLevel/4;
		}
		return 30;
	}
	
	public int getBugDamage(int type)
	{
		switch (type)
		{
		case 0:
			return 6+level/4 + bugsInLevel/8;
		case 1:
			return 4+level/6  + bugsInLevel/12;
		case 2:
			return 8+level/5  + bugsInLevel/6;
		case 3:
			return 5+level/5  + bugsInLevel/9;
		case 4:
			return 11+level/3  + bugsInLevel/6;
		}
		return 5 + level/2 + type;
	}
	
	public int getFighterDamage(int type)
	{
		int mod = getFighterAttackLevel(type);
		if (type == 1)
			return 3 + mod;
		if (type == 2)
			return 15 + mod;
		return 6 + mod;
	}

	public void setFirstBug(GameObject bug)
	{
		firstBug = bug;
	}

	public GameObject getFirstBug()
	{
		return firstBug;
	}
	
	public void setFirstFighter(GameObject fighter)
	{
		firstFighter = fighter;
		if (fighter != null)
		{
			// camX only moves left here, following a fighter further left.
			if (fighter.transform.position.x < camX)
				setCamX(fighter.transform.position.x);
		}
	}
	public void setCamX(float x)
	{
		camX = x;
	}

	public float getCamX()
	{
		return camX;
	}

	public GameObject getFirstFighter()
	{
		return firstFighter;
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
