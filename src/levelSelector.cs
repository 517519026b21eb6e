/*
 * Upgrade and level-select screen for three fighter types, indexed 0, 1 and 2 in MyDataBean and
 * labelled knight, archer and paladin here. Start resets the shared data, fills in each type's
 * attack and energy values with their upgrade prices and the gem count, and scales the layout.
 * Each click on an upgrade button calls the data's upgrade method and then rereads the value,
 * price and gems, so the labels show whatever the data decided. Play saves the data and queues the
 * highest unlocked level before loading the spell screen. Back, Escape and the gem buttons leave
 * without saving.
 */
using UnityEngine;

public class levelSelector : MonoBehaviour
{
    public GUIText knightAtk;
    public GUITexture knightAtkUpgradeBut;
    public GUIText knightAtkPrice;

    public GUIText archerAtk;
    public GUITexture archerAtkUpgradeBut;
    public GUIText archerAtkPrice;

    public GUIText knightDef;
    public GUITexture knightDefUpgradeBut;
    public GUIText knightDefPrice;

    public GUIText archerDef;
    public GUITexture archerDefUpgradeBut;
    public GUIText archerDefPrice;
    //-----------------------
    public GUIText paladinAtk;
    public GUITexture paladinAtkUpgradeBut;
    public GUIText paladinAtkPrice;

    public GUIText paladinDef;
    public GUITexture paladinDefUpgradeBut;
    public GUIText paladinDefPrice;
    //-----------------------

    public GUITexture playButton;
    public GUITexture backButton;
    public GUIText showGems;
    public GUITexture getGemsBut;
    public GUITexture getGems2But;
    public GUITexture getGems3But;

    int maxLvl;
    MyDataBean data;
    bool isTouch = false;

    // Use this for initialization
    void Start()
    {
        // The labels are read after reset, so they show the data as reset leaves it.
        data = MyDataBean.getInstance();
        data.reset();
        knightAtk.text = "" + data.getFighterDamage(0);
        knightAtkPrice.text = "" + data.getFighterAttackUpgradePrice(0);
        archerAtk.text = "" + data.getFighterDamage(1);
        archerAtkPrice.text = "" + data.getFighterAttackUpgradePrice(1);
        paladinAtk.text = "" + data.getFighterDamage(2);
        paladinAtkPrice.text = "" + data.getFighterAttackUpgradePrice(2);

        knightDef.text = "" + data.getFighterEnergy(0);
        knightDefPrice.text = "" + data.getFighterDefenceUpgradePrice(0);
        archerDef.text = "" + data.getFighterEnergy(1);
        archerDefPrice.text = "" + data.getFighterDefenceUpgradePrice(1);
        paladinDef.text = "" + data.getFighterEnergy(2);
        paladinDefPrice.text = "" + data.getFighterDefenceUpgradePrice(2);
        showGems.text = "" + data.getGems();

        initUI();
    }
	
	/// <summary>
	/// Plays the AudioSource on this object, unlike the gem shop, which uses the main camera's.
	/// With none attached, the click is silent.
	/// </summary>
	private void clickSound() {
		AudioSource sound = GetComponent(typeof(AudioSource)) as AudioSource;
		if(sound != null) {
			sound.Play();
		}
	}
	
    void initUI()
    {
        // Same one-time scaling as the other screens: at 960 by 1700 the scale is min(2.0, 2.0) =
        // 2, which doubles every GUIText offset and font size and every GUITexture inset in the
        // scene.
        float scale = Mathf.Min(Screen.height / 480.0f, Screen.width / 850.0f);
        foreach (GUIText thisText in FindObjectsOfType(typeof(GUIText)))
        {
            thisText.pixelOffset *= scale;
            thisText.fontSize = Mathf.RoundToInt(thisText.fontSize * scale);
        }
        foreach (GUITexture thisGUITexture in FindObjectsOfType(typeof(GUITexture)))
        {
            thisGUITexture.pixelInset = new Rect(thisGUITexture.pixelInset.x * scale, thisGUITexture.pixelInset.y * scale,
                thisGUITexture.pixelInset.width * scale, thisGUITexture.pixelInset.height * scale);
        }
    }

    /// <summary>
    /// Checks run one after another with no early exit, so overlapping buttons all act on one
    /// click. The three gem buttons lead to the same scene.
    /// </summary>
    void ClickOnScreen(Vector2 spot)
    {
        if (getGemsBut.HitTest(spot))
        {
            clickSound();
            Application.LoadLevel("getgems");
        }
        if (getGems2But.HitTest(spot))
        {
            clickSound();
            Application.LoadLevel("getgems");
        }
        if (getGems3But.HitTest(spot))
        {
            clickSound();
            Application.LoadLevel("getgems");
        }
        // Upgrade success is not checked here. The labels are reread afterwards, so they show the
        // data's values whether or not gems were spent.
        if (knightAtkUpgradeBut.HitTest(spot))
        {
            clickSound();
            data.upgradeFighterAttack(0);
            knightAtk.text = "" + data.getFighterDamage(0);
            knightAtkPrice.text = "" + data.getFighterAttackUpgradePrice(0);
            showGems.text = "" + data.getGems();
        }
        if (archerAtkUpgradeBut.HitTest(spot))
        {
            clickSound();
            data.upgradeFighterAttack(1);
            archerAtk.text = "" + data.getFighterDamage(1);
            archerAtkPrice.text = "" + data.getFighterAttackUpgradePrice(1);
            showGems.text = "" + data.getGems();
        }
        if (paladinAtkUpgradeBut.HitTest(spot))
        {
            clickSound();
            data.upgradeFighterAttack(2);
            paladinAtk.text = "" + data.getFighterDamage(2);
            paladinAtkPrice.text = "" + data.getFighterAttackUpgradePrice(2);
            showGems.text = "" + data.getGems();
        }

        if (knightDefUpgradeBut.HitTest(spot))
        {
            clickSound();
            data.upgradeFighterDefence(0);
            knightDef.text = "" + data.getFighterEnergy(0);
            knightDefPrice.text = "" + data.getFighterDefenceUpgradePrice(0);
            showGems.text = "" + data.getGems();
        }
        if (archerDefUpgradeBut.HitTest(spot))
        {
            clickSound();
            data.upgradeFighterDefence(1);
            archerDef.text = "" + data.getFighterEnergy(1);
            archerDefPrice.text = "" + data.getFighterDefenceUpgradePrice(1);
            showGems.text = "" + data.getGems();
        }
        if (paladinDefUpgradeBut.HitTest(spot))
        {
            clickSound();
            data.upgradeFighterDefence(2);
            paladinDef.text = "" + data.getFighterEnergy(2);
            paladinDefPrice.text = "" + data.getFighterDefenceUpgradePrice(2);
            showGems.text = "" + data.getGems();
        }
        // Back leaves without calling saveState, unlike play.
        if (backButton.HitTest(spot))
        {
            clickSound();
            Application.LoadLevel("menu");
        }
        if (playButton.HitTest(spot))
        {
            clickSound();
            data.saveState();
            // LevelToLoad takes MaxLevel, so play always starts the highest level reached.
            // MaxLevel is raised by movefighter on victory.
            PlayerPrefs.SetInt("LevelToLoad", PlayerPrefs.GetInt("MaxLevel"));
            Application.LoadLevel("selectSpell");
        }
    }
    void OnGUI()
    {
        // Escape is polled in OnGUI, which can run several times per frame, rather than in Update.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("menu");
        }
    }
    // Update is called once per frame
    void Update()
    {
        // A mouse press and touches are handled exclusively: in a frame with a mouse press, the
        // touch list is not scanned.
        if (Input.GetMouseButtonDown(0))
        {
            ClickOnScreen(Input.mousePosition);
            isTouch = true;
        }
        else
        {
            // isTouch stays true while any touch remains, and is cleared on the first frame with
            // no touches and no mouse press.
            bool isTouches = false;
            foreach (Touch touch in Input.touches)
            {
                isTouches = true;
                if (touch.phase == TouchPhase.Began)
                {
                    ClickOnScreen(touch.position);
                    isTouch = true;
                }
            }
            if (!isTouches)
            {
                isTouch = false;
            }
        }
    }

   

}
