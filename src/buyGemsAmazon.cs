/*
 * Shows five gem packs, each drawn as a label texture and an icon texture, and starts a purchase
 * through AmazonIAP when a tap or click lands on either texture of a pack. When the component is
 * enabled, it asks the plugin for item data on the five SKUs and attaches handlers to the static
 * AmazonIAPManager events. The success handler maps the returned SKU to a gem count, adds those
 * gems to the shared MyDataBean and saves. OnDisable detaches the handlers, so callbacks only
 * reach an enabled instance.
 */
using UnityEngine;

public class buyGemsAmazon : MonoBehaviour
{
    /// <summary>
    /// Each pack has a label texture here and an icon texture in the block below, and a hit on
    /// either one buys the same pack.
    /// </summary>
    public GUITexture buy100gems;
    public GUITexture buy250gems;
    public GUITexture buy1000gems;
    public GUITexture buy3000gems;
    public GUITexture buy9000gems;

    public GUITexture buy100gemsIcon;
    public GUITexture buy250gemsIcon;
    public GUITexture buy1000gemsIcon;
    public GUITexture buy3000gemsIcon;
    public GUITexture buy9000gemsIcon;
    static System.Collections.Generic.Dictionary<string, int> g = null;

    /// <summary>
    /// Set by OnEnable and never cleared. Update calls OnEnable itself while this is still false.
    /// </summary>
    private bool inited = false;
    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        inited = true;
        AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
        AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
        AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
        // These SKU strings must match the ones in ClickOnScreen and purchaseSuccessfulEvent
        // exactly, or a bought pack adds no gems.
        string[] skus = new string[] {"com.fendavo.bugsinvasion.100c", "com.fendavo.bugsinvasion.250c", "com.fendavo.bugsinvasion.1000c",
             "com.fendavo.bugsinvasion.3000c", "com.fendavo.bugsinvasion.9000c" };
        AmazonIAP.initiateItemDataRequest(skus);
    }

    void OnDisable()
    {
        // remove all the event handlers
        AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
        AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
        AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
    }

    void onSdkAvailableEvent(bool isTestMode)
    {
        Debug.Log("onSdkAvailableEvent. isTestMode: " + isTestMode);
        
    }
    private void clickSound()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        AudioSource sound = cam.GetComponent(typeof(AudioSource)) as AudioSource;
        if (sound != null)
        {
            sound.Play();
        }
    }
    /// <summary>
    /// The five checks are independent and none returns early, so a spot inside overlapping
    /// textures of two packs starts both purchase requests.
    /// </summary>
    void ClickOnScreen(Vector2 spot)
    {
        if (buy100gems.HitTest(spot) || buy100gemsIcon.HitTest(spot))
        {
            clickSound();
            AmazonIAP.initiatePurchaseRequest("com.fendavo.bugsinvasion.100c");
        }
        if (buy250gems.HitTest(spot) || buy250gemsIcon.HitTest(spot))
        {
            clickSound();
            AmazonIAP.initiatePurchaseRequest("com.fendavo.bugsinvasion.250c");
        }
        if (buy1000gems.HitTest(spot) || buy1000gemsIcon.HitTest(spot))
        {
            clickSound();
            AmazonIAP.initiatePurchaseRequest("com.fendavo.bugsinvasion.1000c");
        }

        if (buy3000gems.HitTest(spot) || buy3000gemsIcon.HitTest(spot))
        {
            clickSound();
            AmazonIAP.initiatePurchaseRequest("com.fendavo.bugsinvasion.3000c");
        }

        if (buy9000gems.HitTest(spot) || buy9000gemsIcon.HitTest(spot))
        {
            clickSound();
            AmazonIAP.initiatePurchaseRequest("com.fendavo.bugsinvasion.9000c");
        }
    }

    void purchaseFailedEvent(string reason)
    {
        Debug.Log("Purchase failed: " + reason);
    }

    void purchaseSuccessfulEvent(AmazonReceipt receipt)
    {
        Debug.Log("purchaseSuccessfulEvent: " + receipt);
        Debug.Log("success token : " + receipt.token);
        MyDataBean data = MyDataBean.getInstance();

        // An SKU outside the five cases adds nothing, yet the state is still saved below.
        switch (receipt.sku)
        {
            case "com.fendavo.bugsinvasion.9000c": data.addGems(9000); break;
            case "com.fendavo.bugsinvasion.3000c": data.addGems(3000); break;
            case "com.fendavo.bugsinvasion.1000c": data.addGems(1000); break;
            case "com.fendavo.bugsinvasion.250c": data.addGems(250); break;
            case "com.fendavo.bugsinvasion.100c": data.addGems(100); break;
        }
        data.saveState();
    }

    // Update is called once per frame
    void Update()
    {
        if (!inited)
        {
            OnEnable();
        }
        if (Input.GetMouseButtonDown(0))
        {
            ClickOnScreen(Input.mousePosition);
        }

        // Every touch that began this frame counts as a separate click, in addition to the mouse
        // check above.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                ClickOnScreen(touch.position);
            }
        }
    }
}
