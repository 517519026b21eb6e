/*
 * Plays its audio on Start, then casts a spell through MyDataBean: type 1 casts at once, type 0
 * casts after 0.75 seconds.
 */
using UnityEngine;

public class spellTimer : MonoBehaviour
{
    float timer;

    public int type;

    void Start()
    {
        AudioSource audio = GetComponent(typeof (AudioSource)) as AudioSource;
        if (audio != null)
        {
            audio.Play();
        }

        if (type == 0) timer = 0.75f;
        if (type == 1)
        {
            timer = MyDataBean.getInstance().getSpellAttribute(1,0);

            MyDataBean.getInstance().castSpell(type, transform.position);
        }
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        if (timer < 0)
        {
            // Pushing the timer far ahead keeps the type 0 cast from repeating.
            timer = 100000;

            if (type == 0)
                MyDataBean.getInstance().castSpell(type, transform.position);
        }
    }
}
