/*
 * Bridges Prime31 Google in-app billing events to the game's own static events and adds
 * server-side receipt verification. Static fields carry purchase state between callbacks:
 * purchaseCompleteAwaitingVerificationEvent stores the signed data and signature,
 * purchaseSucceededEvent posts them with _ProductID to a verification URL, and a true "result"
 * consumes the product, whose consume success is forwarded to ConsumePurchaseSucceeded. _ProductID
 * is read when posting, so it must already hold the purchased product ID; within this class it is
 * only assigned on consume. Handlers are attached in OnEnable, detached in OnDisable, and the
 * object persists across scenes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class GoogleIABEventListener : MonoBehaviour
{
    /// <summary>
    /// Shared purchase state read and written by the handlers below and by the verification
    /// coroutine.
    /// </summary>
    public static string _ProductID = string.Empty;
    public static string _SignedData = string.Empty;
    public static string _Signature = string.Empty;
    public static string _OrderID = string.Empty;
    private static GoogleIABEventListener m_this;

    public static GoogleIABEventListener Instance
    {
        get
        {
            return m_this;
        }
    }

    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> QueryInventorySucceeded;
    public static event Action<string> QueryInventoryFailed;
    public static event Action<string, int> PurchaseFailed;
    public static event Action<GooglePurchase> ConsumePurchaseSucceeded;
    public static event Action<string> ConsumePurchaseFailed;

    void Awake()
    {
        m_this = this;		        
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    void Start()
    {
    }

    #region Event handlers
    private void billingSupportedEvent()
    {
    }


    private void billingNotSupportedEvent(string error)
    {
    }

    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        // Both lists are logged through the Prime31 utility before being forwarded.
        Prime31.Utils.logObject( purchases );
        Prime31.Utils.logObject( skus );
        if ( QueryInventorySucceeded != null )
        {
            QueryInventorySucceeded( purchases, skus );
        }
    }


    private void queryInventoryFailedEvent(string error)
    {
        if ( QueryInventoryFailed != null )
        {
            QueryInventoryFailed( error );
        }
            
    }

    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        // Kept for purchaseSucceededEvent, which posts whatever values were stored last.
        _SignedData = purchaseData;
        _Signature = signature;
    }

    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        // The purchase token stands in when the order ID is null or empty.
        string orderID = purchase.orderId;
        if (string.IsNullOrEmpty(orderID))
            orderID = purchase.purchaseToken;

        // Form fields for the verification server; "language" is the system language enum name,
        // such as "English".
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("os", "android");
        post.Add("productIdentifier", _ProductID);
        post.Add("signature", _Signature);
        post.Add("receipt", _SignedData);
        post.Add("appname", "BladeCrafter");
        post.Add("orderId", orderID);
        post.Add("language", Application.systemLanguage.ToString());

        // Recorded before the request so it matches the order being verified.
        _OrderID = orderID;
        VerifyInAppPurchase("http://iap-verify.example/verifyinapppurchasenew", post);
    }

    private void purchaseFailedEvent(string error, int response)
    {
        if(PurchaseFailed!=null)
        {
            PurchaseFailed(error, response);
        }
    }

    private void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        string orderID = purchase.orderId;
        if (string.IsNullOrEmpty(orderID))
            orderID = purchase.purchaseToken;
        _ProductID = purchase.productId;
        _OrderID = orderID;

        if ( ConsumePurchaseSucceeded != null )
        {
            ConsumePurchaseSucceeded( purchase );
        }
    }

    private void consumePurchaseFailedEvent(string error)
    {
        if ( ConsumePurchaseFailed != null )
        {
            ConsumePurchaseFailed( error );
        }
    }

    #endregion

    /// <summary>
    /// Copies the dictionary into a form, starts the POST, and returns the request immediately
    /// while the coroutine handles the reply.
    /// </summary>
    public WWW VerifyInAppPurchase(string url, Dictionary<string, string> post)
    {
        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, string> post_arg in post)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }
        WWW www = new WWW(url, form);
        StartCoroutine(VerifyInAppPurchaseCallback(www));
        return www;
    }

    IEnumerator VerifyInAppPurchaseCallback(WWW www)
    {
        // Suspends until the request finishes.
        yield return www;

        if (www.error == null)
        {
            // The body is decrypted before parsing; decoded text that lacks "result" is reported
            // with code -1.
            string decoded = GameDefine.Define.AES_Decrypt(www.text);
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(decoded);
            if (!decoded.Contains("result"))
            {
                if ( PurchaseFailed != null )
                {
                    PurchaseFailed( "Unknow error!", -1 );
                }
            }
            else
            {
                // Convert.ToBoolean accepts "true" or "false" in any case and throws
                // FormatException on other text, which ends the coroutine.
                bool success = Convert.ToBoolean(json["result"].Value);
                if (success)
                {
                    // If consume purchase request was successful the item will become consumed.
                    GoogleIAB.consumeProduct(_ProductID);
                }
                else
                {
                    // A server rejection uses code 100, the same code as the network error below.
                    if ( PurchaseFailed != null )
                    {
                        PurchaseFailed( "suspicion hack!!!", 100 );
                    }
                }
            }
        }
        else
        {
            if ( PurchaseFailed != null )
            {
                PurchaseFailed( "VerifyInAppPurchaseCallback Failed - " + www.error, 100 );
            }
        }
    }
}
