/*
 * Runs the spell shop screen. Start scales every active GUIText and GUITexture to the screen,
 * fills the damage and speed labels and their prices from the MyDataBean singleton, and restores
 * the saved spell choice. Update keeps the gem label current and turns a mouse press or new touch
 * into a screen point for ClickOnScreen. ClickOnScreen selects a spell, upgrades one attribute and
 * re-reads its labels, or loads another scene. Pairs passed to MyDataBean are spell index 0 or 1
 * and attribute 0 (dmg labels) or 1 (speed labels).
 */
using UnityEngine;

public class spellSelect : MonoBehaviour {

    public GUITexture spell1But;
    public GUITexture spell2But;
    public GUITexture spell1UpgBut;
    public GUITexture spell1SpdBut;
    public GUITexture spell2UpgBut;
    public GUITexture spell2SpdBut;
    public GUITexture getMoreBut;

    public GUIText spell1dmg;
    public GUIText spell1speed;
    public GUIText spell1dmgPrc;
    public GUIText spell1speedPrc;
    public GUIText spell2dmg;
    public GUIText spell2speed;
    public GUIText spell2dmgPrc;
    public GUIText spell2speedPrc;
    public GUIText gemsAmnt;

    public GUITexture nextBut;
    public GUITexture backBut;
    public GUITexture selectorCur;

    public GUIText loadingText;
    public GUITexture loadingBackground;

    MyDataBean data;
    float scale;
    bool isTouch;

    void Start () {
        // initUI must run first: it sets scale, which selectSpell uses for its offset, and it
        // scales the button insets that selectSpell reads.
        initUI();

        // Update and ClickOnScreen also use data, so it must be set here before any frame runs.
        data = MyDataBean.getInstance();

        loadingText.enabled = false;
        loadingBackground.enabled = false;
    
        spell1dmg.text = "" + data.getSpellAttribute(0, 0);
        spell1dmgPrc.text = data.getSpellUpgradePrice(0,0) + " buy";
        spell1speed.text = "" + data.getSpellAttribute(0, 1);
        spell1speedPrc.text = data.getSpellUpgradePrice(0, 1) + " buy";
        spell2dmg.text = "" + data.getSpellAttribute(1, 0);
        spell2dmgPrc.text = data.getSpellUpgradePrice(1, 0) + " buy";
        spell2speed.text = "" + data.getSpellAttribute(1, 1);
        spell2speedPrc.text = data.getSpellUpgradePrice(1, 1) + " buy";

        // PlayerPrefs.GetInt returns 0 for a missing key, so the first spell is selected on a
        // first run.
        selectSpell(PlayerPrefs.GetInt("spell"));
    }

    void clickSound()
    {
        AudioSource audio = GetComponent(typeof(AudioSource)) as AudioSource;
        if (audio != null)
        {
            audio.Play();
        }
    }

    void initUI()
    {
        // Takes the smaller ratio against an 850x480 layout so both dimensions fit, e.g. 960x540
        // gives min(1.125, about 1.129) = 1.125.
        scale = Mathf.Min(Screen.height / 480f, Screen.width / 850f);

        // Values are multiplied in place, so this must run only once per scene load or elements
        // would be scaled twice.
        foreach (GUIText text in FindObjectsOfType(typeof(GUIText)))
        {
            text.pixelOffset *= scale;
            text.fontSize = Mathf.RoundToInt(text.fontSize * scale);
        }

        foreach (GUITexture texture in FindObjectsOfType(typeof(GUITexture)))
        {
            texture.pixelInset = new Rect(texture.pixelInset.x * scale, texture.pixelInset.y * scale, texture.pixelInset.width * scale, texture.pixelInset.height * scale);
        }
    }

    void selectSpell(int n)
    {
        PlayerPrefs.SetInt("spell", n);
        // Any n other than 0 maps to the second spell button.
        GUITexture spellBut = n == 0 ? spell1But : spell2But;

        // Places the selector 20 scaled pixels left of and below the chosen button's corner,
        // keeping its own already-scaled size.
        selectorCur.pixelInset = new Rect(spellBut.pixelInset.x - 20 * scale, spellBut.pixelInset.y - 20 * scale, selectorCur.pixelInset.width, selectorCur.pixelInset.height);
    }
	
    void ClickOnScreen(Vector2 spot)
    {
        // isTouch stays true until a frame with no touches at all, so a second press is ignored
        // until every finger lifts.
        if (isTouch) return;

        // Buttons are tested in this order and only the first hit acts, so overlapping buttons
        // resolve to the earlier one.
        if (spell1But.HitTest(spot))
        {
            clickSound();
            selectSpell(0);
        }
        else if (spell2But.HitTest(spot))
        {
            clickSound();
            selectSpell(1);
        }
        else if (spell1UpgBut.HitTest(spot))
        {
            clickSound();

            // Attribute and price are read back from data after the upgrade rather than computed
            // here.
            data.upgradeSpell(0, 0);

            spell1dmg.text = "" + data.getSpellAttribute(0, 0);
            spell1dmgPrc.text = data.getSpellUpgradePrice(0,0) + " buy";
        }
        else if (spell1SpdBut.HitTest(spot))
        {
            clickSound();

            data.upgradeSpell(0, 1);

            spell1speed.text = "" + data.getSpellAttribute(0, 1);
            spell1speedPrc.text = data.getSpellUpgradePrice(0, 1) + " buy";
        }
        else if (spell2UpgBut.HitTest(spot))
        {
            clickSound();

            data.upgradeSpell(1, 0);

            spell2dmg.text = "" + data.getSpellAttribute(1, 0);
            spell2dmgPrc.text = data.getSpellUpgradePrice(1, 0) + " buy";
        }
        else if (spell2SpdBut.HitTest(spot))
        {
            clickSound();

            data.upgradeSpell(1, 1);

            spell2speed.text = "" + data.getSpellAttribute(1, 1);
            spell2speedPrc.text = data.getSpellUpgradePrice(1, 1) + " buy";
        }
        else if (nextBut.HitTest(spot))
        {
            clickSound();

            // The loading overlay is enabled just before the scene switch.
            loadingText.enabled = true;
            loadingBackground.enabled = true;

            Application.LoadLevel("bugs");
        }
        else if (getMoreBut.HitTest(spot))
        {
            clickSound();

            Application.LoadLevel("getgems");
        }
        else if (backBut.HitTest(spot))
        {
            clickSound();

            Application.LoadLevel("selectLevel");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Comparing the string forms means the label is rewritten only when the gem count changes,
        // including changes made elsewhere.
        if (data.getGems() + "" != gemsAmnt.text)
        {
            gemsAmnt.text = "" + data.getGems();
        }

        // A mouse press takes precedence; touches are scanned only on frames without one.
        if(Input.GetMouseButtonDown(0))
        {
            ClickOnScreen(Input.mousePosition);
            isTouch = true;
        }
        else
        {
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
