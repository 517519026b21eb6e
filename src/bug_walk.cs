/*
 * Drives one insect: it registers on Start, falls to the ground, walks right toward the nearest
 * fighter, attacks once per second, and on death explodes, bleeds and awards a gem. The shared
 * MyDataBean supplies stats, the freeze state, the first-bug marker and the camera-loss check.
 */
using UnityEngine;

public class bug_walk : MonoBehaviour 
{
	private float refTimer = 0;
	private GameObject target = null;
	private MyDataBean data;
	private int energy;
	public int bugtype = 0;
	private int attack;
	public GameObject explosionBug;
	public GameObject bugBlood;
	private Animator animator;
	private float speedBackup;
	// Use this for initialization
	void Start () 
	{
		animator = this.GetComponent("Animator") as Animator;
		refTimer = 0;
		target = null;
		data = MyDataBean.getInstance();
		// Stats are read once here, from the bug count and level current at the time this bug
		// starts.
		energy = data.getBugEnergy(bugtype);
		attack = data.getBugDamage(bugtype);
		data.addBug(this.gameObject);
	}

	public void damage(int dmg, int fighterType)
	{
		// Stops a second kill, with a second gem and a second explosion, when hits arrive after
		// death.
		if (energy <= 0)
			return;
		energy -= data.reducedFighterDamage(bugtype, dmg, fighterType);
		if (energy <= 0)
		{
			// killed
			data.bugKilled(bugtype, this.transform.position);
			data.removeBug(this.gameObject);
			animator.SetBool("attack", false);
			animator.SetBool("walk", false);
			animator.SetBool("die", true);
			if (this.gameObject == data.getFirstBug())
				data.setFirstBug(null);
			refTimer = 0;
			GameObject ebug = Instantiate(explosionBug, this.transform.position, this.transform.rotation) as GameObject;
			ebug.transform.localScale = this.transform.localScale;
			ebug.SetActive(true);
			// If any audio sources exist, one is picked at random and played.
			Component[] compo = ebug.GetComponents(typeof(AudioSource));
			if (compo.Length > 0)
				(compo[Random.Range(0, compo.Length)] as AudioSource).Play();
			Destroy(ebug, 15f);
			GameObject cblood = Instantiate(bugBlood, this.transform.position, Quaternion.LookRotation(Vector3.up)) as GameObject;
			cblood.SetActive(true);
			Destroy(this.gameObject);
		}
	}

	public bool IsAlive()
	{ 
		return energy > 0;
	}

	// Update is called once per frame
	void Update () 
	{	
		float deltaTime = Time.deltaTime;
		if (data.isFrozen())
		{
			deltaTime = 0;
			// The speed is saved only while the animator still runs, so the backup is not
			// overwritten with zero on later frozen frames.
			if (animator.speed > 0.001)
			{
				speedBackup = animator.speed;
				animator.speed = 0f;
			}
			
		}
		else
		{
			if (animator.speed < 0.01)
				animator.speed = speedBackup;
		}
		
		// Frozen frames add nothing, so attack timing pauses too.
		refTimer += deltaTime;
		if (!IsAlive())
			return;
		if (this.gameObject.transform.position.y > data.groundY+0.001f)
		{
			this.gameObject.transform.Translate(Vector3.down * 5f * deltaTime);
			if (this.gameObject.transform.position.y < data.groundY)
				this.gameObject.transform.Translate(Vector3.down*(this.gameObject.transform.position.y-data.groundY));
			GameObject firstBug = data.getFirstBug();
			if (firstBug == null || (firstBug != this.gameObject && (this.transform.position.x > firstBug.transform.position.x)))
				data.setFirstBug(this.gameObject);
			return;
		}
		bool walk = true;
		if (null != target)
		{
		 	movefighter fm = target.GetComponent<movefighter>();
			if (fm.IsAlive())
			{
				//faight
				this.transform.LookAt(target.transform.position);
				if (Vector3.Distance(this.transform.position, target.transform.position) < 1d)
				{
					fm.underAttack(this.gameObject);
					// Subtracting 1 instead of resetting keeps the leftover time, giving one hit
					// per second.
					if (refTimer > 1.0f)
					{
						refTimer -= 1;
						fm.damage(attack);
					}
					animator.SetBool("attack", true);
					animator.SetBool("walk", false);
					walk = false;
					GameObject firstBug = data.getFirstBug();
					if (firstBug == null || (firstBug != this.gameObject && (this.transform.position.x > firstBug.transform.position.x)))
						data.setFirstBug(this.gameObject);
					
				}
			}
		}
		else
			this.transform.LookAt(this.transform.position+Vector3.right);
		// Reached when there is no target, or the target is dead or more than 1 unit away. It
		// resets the attack timer and picks the nearest fighter again.
		if (walk)
		{
			refTimer = 0;
			target = data.getNearestFighter(this.transform.position.x);
			animator.SetBool("attack", false);
			animator.SetBool("walk", true);
			this.transform.Translate(Vector3.forward*(0.8f*deltaTime));
			GameObject firstBug = data.getFirstBug();
			if (firstBug == null || (firstBug != this.gameObject && (this.transform.position.x > firstBug.transform.position.x)))
				data.setFirstBug(this.gameObject);

			// The level is lost once the bug is more than 5 units right of camX. Gems are saved
			// first.
			if (this.transform.position.x-5 > data.getCamX())
			{
				data.saveState();
				Application.LoadLevel("lost");
			}
		}
	}
}
