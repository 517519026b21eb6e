/*
 * Opens an offer wall on its first frame and credits the gems that the offer service reports.
 * Start resets the shared MyDataBean and scales the layout. The first Update hooks the plugin
 * callbacks, starts the plugin and requests new coins before launching the wall. Later frames keep
 * the gem label in step with the data and return to level selection on Escape or the back button.
 */
using UnityEngine;
using SponsorPay;

public class getgems : MonoBehaviour
{
    public GUITexture freeGemsBut;
    public GUITexture backBut;
    public GUIText gemsAmount;
    MyDataBean data;
    string userId;

    string appId = "YOUR_APP_ID";
    string securityToken = "YOUR_SECURITY_TOKEN";
    string customCurrencyName = "Crystals";
    SponsorPayPlugin sponsorPayPlugin;

    float launched;

    bool offerWallStarted;

    // Use this for initialization
    void Start()
    {
        userId = SystemInfo.deviceUniqueIdentifier;
        data = MyDataBean.getInstance();
        data.reset();
        initUI();
    }

    void initUI()
    {
        // The scale keeps the 850 by 480 layout inside the screen: at 1280 by 720 it is min(1.5,
        // 1.506) = 1.5. Every GUIText and GUITexture in the scene is scaled by it, so this must
        // run only once per scene load or the sizes compound.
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

    public void initSponsorPay()
    {
        // With no plugin instance nothing is hooked, and Update skips the offer wall launch.
        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        if (null == sponsorPayPlugin)
        {
            return;
        }
        // Handlers are attached before Start and RequestNewCoins, so any results from those calls
        // find them in place.
        sponsorPayPlugin.OnDeltaOfCoinsReceived += OnSPDeltaOfCoinsReceived;
        sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;
        sponsorPayPlugin.OnOfferWallResultReceived += OnOFWResultReceived;
        sponsorPayPlugin.Start(appId, userId, securityToken);
        sponsorPayPlugin.RequestNewCoins();
    }

    void OnDestroy()
    {
        if (null == sponsorPayPlugin)
        {
            return;
        }
        sponsorPayPlugin.OnDeltaOfCoinsReceived -= OnSPDeltaOfCoinsReceived;
        sponsorPayPlugin.OnDeltaOfCoinsRequestFailed -= OnSPDeltaOfCoinsRequestFailed;
        sponsorPayPlugin.OnOfferWallResultReceived -= OnOFWResultReceived;
    }

    // OfferWall callbacks.
    public void OnOFWResultReceived(string message)
    {
    }

    void requestNewCoins()
    {
        sponsorPayPlugin.RequestNewCoins(customCurrencyName);
    }

    // DCR callbacks.
    public void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId)
    {
        // The double is truncated toward zero, so a delta of 12.9 adds 12 gems, which are saved at
        // once.
        data.addGems((int)deltaOfCoins);
        data.saveState();
    }

    public void OnSPDeltaOfCoinsRequestFailed(RequestError error)
    {
    }


    void ClickOnScreen(Vector2 spot)
    {
        if (backBut.HitTest(spot))
        {
            Application.LoadLevel("selectLevel");
        }
    }

    // Update is called once per frame
    void Update()
    {

        // The first frame only sets up and launches the wall, then returns before the label and
        // input code run.
        if (!offerWallStarted)
        {
            initSponsorPay();
            if (null != sponsorPayPlugin)
                sponsorPayPlugin.LaunchOfferWall(customCurrencyName);
            launched = 0.01f;
            offerWallStarted = true;
            return;
        }
        else
        {
            if (launched > 0)
            {
                launched -= Time.deltaTime;
            }
        }
        // The label is rewritten only when its text differs from the current gem count.
        if (("" + data.getGems()) != gemsAmount.text)
        {
            gemsAmount.text = "" + data.getGems();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("selectLevel");
        }
        if(Input.GetMouseButtonDown(0))
        {
            ClickOnScreen(Input.mousePosition);
        }

        foreach (Touch touch in Input.touches)
        {
            if(touch.phase == TouchPhase.Began)
            {
                ClickOnScreen(touch.position);
            }
        }
    }
}
