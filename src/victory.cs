/*
 * Shows a victory screen that scales its UI, hides the Next button and its label, shows an
 * interstitial ad after four seconds, then after five seconds reveals Next and accepts mouse or
 * touch presses on it to go to level selection.
 */
using UnityEngine;

public class victory : MonoBehaviour {
    float initimer;

    public GUITexture nextBut;
    GUIText nextText;
    bool adshow;

    void Start()
    {
        initimer = 0;

        initUI();
        nextBut.enabled = false;

        // GetComponentInChildren takes the first GUIText on nextBut or its children; if there is
        // none, the next line throws.
        nextText = nextBut.GetComponentInChildren(typeof(GUIText)) as GUIText;
        nextText.enabled = false;
    }

    void initUI()
    {
        float scale = Mathf.Min(Screen.height / 480f, Screen.width / 850f);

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
    
    void showAd()
    {
        // Update calls this every frame after four seconds, so the adshow flag lets the body run
        // once until hideAd clears it.
        if (adshow) return;
        adshow = true;
        // adshow is set before this check, so with a saved LevelToLoad below 1 the ad stays
        // skipped for this screen.
        if (PlayerPrefs.GetInt("LevelToLoad") < 1) return;
        HZInterstitialAd.show("default");
    }
    void hideAd()
    {
        if (!adshow) return;
        adshow = false;
    }

    static AndroidJavaClass AdClass;

    void ClickOnScreen(Vector2 spot)
    {
        if (nextBut.HitTest(spot))
        {
            hideAd();
            Application.LoadLevel("selectLevel");
        }
    }

	// Update is called once per frame
	void Update () {
        initimer += Time.deltaTime;

        if (initimer > 4) showAd();
        // Input is ignored for the first five seconds; after that, both mouse and touch presses
        // can reach ClickOnScreen in one frame.
        if (initimer > 5)
        {
            nextBut.enabled = true;
            nextText.enabled = true;

            if (Input.GetMouseButtonDown(0))
            {
                ClickOnScreen(Input.mousePosition);
            }
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    ClickOnScreen(touch.position);
                }
            }
        }
	}

}
