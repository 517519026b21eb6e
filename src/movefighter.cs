/*
 * Drives one player fighter, which reads its stats from MyDataBean by type and registers itself in
 * the shared fighter list. Each frame it either plays out its death, times sounds and hits inside
 * the attack animation, or walks toward bugs and the end point. Fighters advance toward lower x,
 * and each one keeps the shared camera x at the lowest fighter x. Bugs pull a fighter into combat
 * through underAttack and hurt it through damage. Passing the end point unlocks the next level and
 * loads the victory scene.
 */
using UnityEngine;

public class movefighter : MonoBehaviour
{

    public GameObject endPoint;

    MyDataBean data;
    float atkTimer = 0;
    GameObject target = null;
    int energy;

    /// <summary>
    /// iniZ is the spawn lane the fighter returns to. endX is 3 units above the end point's x, so
    /// the level is won 3 units before reaching the end point.
    /// </summary>
    float iniZ, endX;
    public int type;

    float sight, range;
    int attackdmg;
    float attackRate;
    bool inAttack = false;

    AudioSource[] sounds;



    // Use this for initialization
    void Start()
    {
        animator = GetComponent("Animator") as Animator;

        transform.LookAt(endPoint.transform.position);
        data = MyDataBean.getInstance();
        iniZ = this.transform.position.z;
        endX = endPoint.transform.position.x + 3;
        energy = data.getFighterEnergy(type);
        sight = data.getFighterSight(type);
        range = data.getFighterAttackRange(type);
        attackdmg = data.getFighterDamage(type);
        attackRate = data.getFighterAttackRate(type);
        target = null;
        data.addFighter(gameObject);

        Component[] components = this.GetComponents(typeof(AudioSource));
        sounds = new AudioSource[components.Length];
        int cpt = 0;
        foreach (Component component in components)
        {
            sounds[cpt++] = component as AudioSource;
        }
    }

    /// <summary>
    /// Ignored while the current target is alive. Otherwise the attacker becomes the target and the
    /// hit timer is zeroed, so a hit can land on the next qualifying attack frame.
    /// </summary>
    public void underAttack(GameObject attacker)
    {
        if (!IsAttack())
        {
            target = attacker;
            atkTimer = 0;
        }
    }
    public void damage(int dmg)
    {
        energy -= dmg;
    }
    public bool IsAlive()
    {
        return energy > 0;
    }

    /// <summary>
    /// True only while the target exists and its bug_walk reports it alive. A dead target lets the
    /// fighter go back to walking.
    /// </summary>
    bool IsAttack()
    {
        if (target == null)
        {
            return false;
        }
        bug_walk script = target.GetComponent<bug_walk>();

        return script.IsAlive();
    }

    Animator animator;
    bool shotSoundPlayed = false;

    void playSound()
    {
        sounds[Random.Range(0, sounds.Length)].Play();
    }

    // Update is called once per frame
    void Update()
    {
        atkTimer -= Time.deltaTime;
        if (!IsAlive())
        {
            // The die flag works as a once-only guard: removal, the animator changes and the 4
            // second delayed destroy happen only on the first dead frame, which lets the death
            // animation play.
            if (!animator.GetBool("die"))
            {
                data.removeFighter(gameObject);
                if (data.getFirstFighter() == gameObject)
                {
                    data.setFirstFighter(null);
                }
                animator.SetBool("walk", false);
                animator.SetBool("die", true);
                animator.SetBool("attack", false);
                Destroy(gameObject, 4f);
            }
            return;
        }
        AnimatorStateInfo animatorState = animator.GetCurrentAnimatorStateInfo(0);

        if (animatorState.IsTag("attack"))
        {

            // normalizedTime counts whole loops, so its fraction is the phase of the current
            // cycle: 3.4 gives (5.4 % 1) = 0.4.
            float attackState = (animatorState.normalizedTime + 2) % 1; // this is a trick to get a positive number

            if (!inAttack)
            {
                inAttack = true;
            }

            // Each type plays one sound per cycle when the phase first reaches its threshold, and
            // is rearmed once the phase wraps below it.
            if (type == 0) //knight
            {
                if (!shotSoundPlayed && attackState >= 0.25f)
                {
                    playSound();
                    shotSoundPlayed = true;
                }
                else if (attackState < 0.25f && shotSoundPlayed)
                {
                    shotSoundPlayed = false;
                }
            }
            else if (type == 1) // archer
            {
                if (!shotSoundPlayed && attackState >= 0.3f)
                {
                    playSound();
                    shotSoundPlayed = true;
                }
                else if (attackState < 0.3f && shotSoundPlayed)
                {
                    shotSoundPlayed = false;
                }
            }
            else if (type == 2) //paladin
            {
                if (!shotSoundPlayed && attackState >= 0.35f)
                {
                    playSound();
                    shotSoundPlayed = true;
                }
                else if (attackState < 0.35f && shotSoundPlayed)
                {
                    shotSoundPlayed = false;
                }
            }

            // After a hit, atkTimer grows by the clip length, so the next hit waits about one full
            // cycle. With a 1 second clip, the timer goes from 0 to 1 and falls back to 0 as the
            // next cycle passes the threshold.
            if (attackState > data.getFighterAnimationAttackTO(type) && IsAttack() && atkTimer <= 0.0f)
            {
                atkTimer += animatorState.length;
                target.GetComponent<bug_walk>().damage(attackdmg, type);
            }
        }
        else
        {
            atkTimer = 0;
            inAttack = false;
        }

        if (IsAttack())
        {
            transform.LookAt(new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z));
            animator.SetBool("walk", false);
            animator.SetBool("attack", true);
        }
        else
        {
            animator.SetBool("attack", false);
            animator.SetBool("walk", true);

            bool walkTagged = animatorState.IsTag("walk");

            GameObject firstBug = data.getFirstBug();
            // A bug is engaged when it is within sight or when its x exceeds the fighter's,
            // meaning it is already behind the fighter.
            if (firstBug != null && (Vector3.Distance(transform.position, firstBug.transform.position) < sight || firstBug.transform.position.x > transform.position.x))
            {
                if (Vector3.Distance(transform.position, firstBug.transform.position) < range)
                {
                    underAttack(firstBug);
                }
                else
                {
                    transform.LookAt(new Vector3(firstBug.transform.position.x, transform.position.y, firstBug.transform.position.z));
                    // Movement happens only while the animator is in a walk-tagged state, so steps
                    // match the animation after transitions.
                    if (walkTagged)
                    {
                        transform.Translate(Time.deltaTime * Vector3.forward);
                    }
                }
            }
            else if (Mathf.Abs(iniZ - transform.position.z) < 0.05)
            {
                // On its lane, within 0.05 of iniZ, the fighter walks toward the end point only
                // when the data allows it.
                if (data.canFighterMove(gameObject))
                {
                    transform.LookAt(endPoint.transform.position);
                    if (walkTagged)
                    {
                        transform.Translate(Time.deltaTime * Vector3.forward);
                    }
                }
            }
            else
            {
                // Off its lane, the fighter steers along (-2, 0, dz), still advancing in -x while
                // closing the z gap.
                Vector3 dir = new Vector3(-2, 0, (iniZ - transform.position.z));
                transform.LookAt(transform.position + dir);
                if (walkTagged)
                {
                    transform.Translate(Vector3.forward * Time.deltaTime);
                }
            }

            if (transform.position.x < data.getCamX())
            {
                data.setCamX(transform.position.x);
            }
            if (data.getFirstFighter() == null || transform.position.x < data.getFirstFighter().transform.position.x)
            {
                data.setFirstFighter(gameObject);
            }

            if (transform.position.x < endX)
            {
                // MaxLevel only rises: at level 4 it is set to 5 unless it is already above 4.
                if (PlayerPrefs.GetInt("MaxLevel") <= data.getLevel())
                {
                    PlayerPrefs.SetInt("MaxLevel", (data.getLevel() + 1));
                }
                data.saveState();
                Application.LoadLevel("Victory");
            }
        }



    }
}
