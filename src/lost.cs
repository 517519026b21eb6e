/*
 * Loss screen that shows a native Android ad on entry and hides it when the player taps next, then
 * returns to level selection. The ad is driven by MyDataBean.adsConfig: a Java class name, then
 * the names of the static methods that show and hide it. Input is ignored for the first 1.5
 * seconds after the scene starts.
 */
using UnityEngine;

public class lost : MonoBehaviour
{
    float initimer;
    public GUIText nextText;
    public GUITexture nextBut;
    bool adshow;

    /// <summary>
    /// Static, so it keeps the class from an earlier showAd across scene changes.
    /// </summary>
    private static AndroidJavaClass AdClass;

    void Start()
    {
        initimer = 0;
        showAd();
        initUI();
    }

    void initUI()
    {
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

    void showAd()
    {
        if (adshow)
        {
            return;
        }
        // adshow is set before the level and config checks, so hideAd still runs its own checks
        // even when no ad was shown.
        adshow = true;
        // Levels 1 and below get no ad.
        if (PlayerPrefs.GetInt("LevelToLoad") <= 1)
        {
            return;
        }

        if (MyDataBean.getInstance().adsConfig.Length < 3)
        {
            return;
        }

        AdClass = new AndroidJavaClass(MyDataBean.getInstance().adsConfig[0]);
        AdClass.CallStatic(MyDataBean.getInstance().adsConfig[1]);
    }

    void hideAd()
    {
        if (!adshow)
        {
            return;
        }
        adshow = false;
        if (MyDataBean.getInstance().adsConfig.Length < 3)
        {
            return;
        }
        if (AdClass == null)
        {
            return;
        }

        AdClass.CallStatic(MyDataBean.getInstance().adsConfig[2]);
    }

    void ClickOnScreen(Vector2 spot)
    {
        if (nextBut.HitTest(spot))
        {
            hideAd();
            Application.LoadLevel("selectLevel");
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Until 1.5 seconds have passed, taps and clicks are dropped.
        initimer += Time.deltaTime;
        if (initimer > 1.5f)
        {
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
