using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Purchasing.Security;


// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class IAPurchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so that a second IAPurchaser in another scene reuses the same store connection; Start
    /// skips setup once it is set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // Product identifiers for all products capable of being purchased: "convenience" general identifiers for use with Purchasing, and their store-specific identifier counterparts 
    // for use with and outside of Unity Purchasing. Define store-specific identifiers also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    private static Dictionary<string, object> dict = new Dictionary<string, object>();

    // General product identifiers for the consumable and non-consumable products.
    // Use these handles in the code to reference which product to purchase. Also use these values
    // when defining the Product Identifiers on the store.
    private static string kProductIDConsumableGold01 = "gold01";
    private static string kProductIDConsumableGold02 = "gold02";
    private static string kProductIDNonConsumableHairband = "hairband";


    // Apple App Store-specific product identifiers for the consumable and non-consumable products.
    private static string kProductNameAppleConsumableGold01 = "gold01";
    private static string kProductNameAppleConsumableGold02 = "gold02";
    private static string kProductNameAppleNonConsumableHairband = "hairband";


    // Google Play Store-specific product identifiers for the consumable and non-consumable products.
    private static string kProductNameGooglePlayConsumableGold01 = "gold01";
    private static string kProductNameGooglePlayConsumableGold02 = "gold02";
    private static string kProductNameGooglePlayNonConsumableHairband = "hairband";


    // for localized price
    private static decimal priceHairband = 0;
    private static decimal priceGold01 = 0;
    private static decimal priceGold02 = 0;
    private static string priceHairbandStr;
    private static string priceGold01Str;
    private static string priceGold02Str;
    /// <summary>
    /// Static like the store connection, whose listener is the IAPurchaser that set it up: it blocks
    /// new Buy calls until ProcessPurchase or OnPurchaseFailed clears it.
    /// </summary>
    private static bool m_PurchaseInProgress;

    // receipt validation
    private CrossPlatformValidator validator;

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kProductIDConsumableGold01, ProductType.Consumable, new IDs(){
            { kProductNameAppleConsumableGold01, AppleAppStore.Name },
            { kProductNameGooglePlayConsumableGold01, GooglePlay.Name },
        });
        builder.AddProduct(kProductIDConsumableGold02, ProductType.Consumable, new IDs(){
            { kProductNameAppleConsumableGold02, AppleAppStore.Name },
            { kProductNameGooglePlayConsumableGold02, GooglePlay.Name },
        });
        builder.AddProduct(kProductIDNonConsumableHairband, ProductType.NonConsumable, new IDs(){
            {kProductNameAppleNonConsumableHairband, AppleAppStore.Name},
            {kProductNameGooglePlayNonConsumableHairband, GooglePlay.Name},
        });

        // Init validator
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumableGold01()
    {
        // Taps are ignored while a purchase is pending, so only one InitiatePurchase is active at
        // a time.
        if (m_PurchaseInProgress == true)
        {
            return;
        }

        BuyProductID(kProductIDConsumableGold01);
    }

    public void BuyConsumableGold02()
    {
        if (m_PurchaseInProgress == true)
        {
            return;
        }

        BuyProductID(kProductIDConsumableGold02);
    }

    public void BuyNonConsumableHairband()
    {
        if (m_PurchaseInProgress == true)
        {
            return;
        }

        BuyProductID(kProductIDNonConsumableHairband);
    }


    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // Set only when a purchase actually starts. If the product is missing or
                    // unavailable, the flag stays false and nothing happens.
                    m_PurchaseInProgress = true;
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }
        // Complete the unexceptional handling and ...
        catch (Exception e)
        {
            // ... report the unexpected exception;
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring. Consider either waiting longer, or retrying initialization.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
            });
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Caches each product's price and ISO currency code for the GetLocalizedPrice getters.
        Product productHairBand = m_StoreController.products.WithID(kProductIDNonConsumableHairband);
        Product productGold01 = m_StoreController.products.WithID(kProductIDConsumableGold01);
        Product productGold02 = m_StoreController.products.WithID(kProductIDConsumableGold02);

        priceHairband = productHairBand.metadata.localizedPrice;
        priceHairbandStr = productHairBand.metadata.isoCurrencyCode;
        priceGold01 = productGold01.metadata.localizedPrice;
        priceGold01Str = productGold01.metadata.isoCurrencyCode;
        priceGold02 = productGold02.metadata.localizedPrice;
        priceGold02Str = productGold02.metadata.isoCurrencyCode;
    }

    public string GetLocalizedPriceHairBand() {
      // Format is the currency code, a space, then the amount, e.g. "USD 0.99". Before
      // OnInitialized runs, it returns " 0".
      return priceHairbandStr + " " + priceHairband.ToString();
    }
    public string GetLocalizedPriceGold01() {
      return priceGold01Str + " " + priceGold01.ToString();
    }
    public string GetLocalizedPriceGold02() {
      return priceGold02Str + " " + priceGold02.ToString();
    }

    /// <summary>
    /// Retries setup every 10 seconds via Invoke until OnInitialized is reached.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Retry later.
        Invoke("InitializePurchasing", 10f);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Cleared first so that every return path below re-enables buying.
        m_PurchaseInProgress = false;
        // Validate on IOS and Android
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
             Application.platform == RuntimePlatform.OSXPlayer)
        {
            try
            {
                // Receipts are checked only on Android and Apple platforms; elsewhere content is
                // granted without a check. An invalid receipt throws IAPSecurityException.
                var result = validator.Validate(args.purchasedProduct.receipt);
                // dict is a single static instance reused for every event, so it is cleared before
                // each fill.
                dict.Clear();
                dict["verified"] = true;
                if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGold01, StringComparison.Ordinal))
                {
                    Analytics.CustomEvent("IAPGold01Verify", dict);
                }
                else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGold02, StringComparison.Ordinal))
                {
                    Analytics.CustomEvent("IAPGold02Verify", dict);
                }
                else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumableHairband, StringComparison.Ordinal))
                {
                    Analytics.CustomEvent("IAPHairBandVerify", dict);
                }
            }
            catch (IAPSecurityException)
            {
                dict.Clear();
                dict["verified"] = false;
                if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGold01, StringComparison.Ordinal))
                {
                    Analytics.CustomEvent("IAPGold01Verify", dict);
                }
                else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGold02, StringComparison.Ordinal))
                {
                    Analytics.CustomEvent("IAPGold02Verify", dict);
                }
                else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumableHairband, StringComparison.Ordinal))
                {
                    Analytics.CustomEvent("IAPHairBandVerify", dict);
                }
                // An invalid receipt still returns Complete, so the store stops redelivering it,
                // but no content is granted.
                if (GameObject.Find("ShopManager"))
                {
                    GameObject.Find("ShopManager").SendMessage("ShowShopPurchaseFailPopUp");
                }

                // Invalid receipt, not unlocking content
                return PurchaseProcessingResult.Complete;
            }
        }


        // Or ... a consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGold01, StringComparison.Ordinal))
        {
            // Gold pack 1 sends analytics before notifying the shop; pack 2 does the reverse. Both
            // send the same fields.
            dict.Clear();
            dict["game_mode"] = GetUserCurrentGameModeString();
            dict["cleared_stage"] = GetUserStageClearedCount();
            dict["cleared_gem"] = GetUserGemClearedCount();
            Analytics.CustomEvent("IAPGold01Purchased", dict);
            GameObject.Find("ShopManager").SendMessage("OnGoldPack1Purchased");
        } 
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGold02, StringComparison.Ordinal))
        {
            GameObject.Find("ShopManager").SendMessage("OnGoldPack2Purchased");
            dict.Clear();
            dict["game_mode"] = GetUserCurrentGameModeString();
            dict["cleared_stage"] = GetUserStageClearedCount();
            dict["cleared_gem"] = GetUserGemClearedCount();
            Analytics.CustomEvent("IAPGold02Purchased", dict);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumableHairband, StringComparison.Ordinal))
        {
            // Ownership is saved before any notification, so it persists even when neither manager
            // object exists.
            SecuredPlayerPrefs.SetInt("BetaHairBandPurchased", 1);
            SecuredPlayerPrefs.Save();
            // The hairband can be bought from the shop or from the game scene; the shop takes
            // precedence when both exist.
            if (GameObject.Find("ShopManager"))
            {
                GameObject.Find("ShopManager").SendMessage("OnHairBandPurchased");
            }
            else if (GameObject.Find("GameSceneManager"))
            {
                GameObject.Find("GameSceneManager").SendMessage("OnShopPopUpBuyHairBandSuccess");
            }
            dict.Clear();
            dict["game_mode"] = GetUserCurrentGameModeString();
            dict["cleared_stage"] = GetUserStageClearedCount();
            dict["cleared_gem"] = GetUserGemClearedCount();
            Analytics.CustomEvent("IAPHairbandPurchased", dict);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    private string GetUserCurrentGameModeString()
    {
        string sMode  = "undefined";
        GameObject lRootGameScene = GameObject.Find("GameSceneManager");
        // Components are checked in this order and the first match wins; with no GameSceneManager
        // or none of them present, the result is "undefined".
        if (lRootGameScene == null)
        {
            return sMode;
        }

        if (lRootGameScene.GetComponent<Main>() != null)
        {
            return "main";
        }
        else if (lRootGameScene.GetComponent<StoryModeScene>() != null)
        {
            return "story";
        }
        else if (lRootGameScene.GetComponent<InfiniteModeScene>() != null)
        {
            return "dungeon";
        }
        else if (lRootGameScene.GetComponent<TimeAttackModeScene>() != null)
        {
            return "timeattack";
        }

        return sMode;
    }

    private int GetUserStageClearedCount()
    {
        int stageCount = 0;
        // Checks stages in order and stops at the first one without a best-moves record, so the
        // result is the length of the unbroken cleared run, at most 27. Example key: i=12 gives
        // "BestMovesC02L03".
        for (int i = 0; i < 27; i++)
        {
            if (SecuredPlayerPrefs.GetInt("BestMovesC" + ((i / 10) + 1).ToString("D2") + "L" + ((i % 10) + 1).ToString("D2"), 0) > 0)
            {
                stageCount++;
            }
            else
            {
                break;
            }
        }
        return stageCount;
    }
    private int GetUserGemClearedCount()
    {
        int gemCount = 0;
        // Counts every "1" in the trophy string, whatever its length.
        string lTrophyStr = SecuredPlayerPrefs.GetString("GotTrophy", "0000000000000000000000000000000");
        for (int i = 0; i < lTrophyStr.Length; i++)
        {
            if (lTrophyStr.Substring(i, 1).Equals("1"))
            {
                gemCount++;
            }
        }
        return gemCount;
    }



    /// <summary>
    /// Only clears the pending flag; a failed purchase shows no popup and sends no analytics.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        m_PurchaseInProgress = false;
    }
}
