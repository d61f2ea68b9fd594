using System;
using UnityEngine;
using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Listener for Unity Purchasing. The controller and extension fields are static, so a second
	/// Start after a scene reload skips initializing again once they are set.
	/// </summary>
	public static Purchaser ins;
	public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
	/// <summary>
	/// Car1..Car4 grant isCT_2..5 and Env1..Env4 grant is_envT_2..5, both offset by one to match
	/// the purchaseCar and purchaseENV panels.
	/// </summary>
	public static string Car1 = "car_one";
	public static string Car2 = "car_two";
	public static string Car3 = "car_three";
	public static string Car4 = "car_four";
	public static string Env1 = "enviro_one";
	public static string Env2 = "enviro_two";
	public static string Env3 = "enviro_three";
	public static string Env4 = "enviro_four";

	/// <summary>
	/// Each coin pack ID is paired with the amount ProcessPurchase adds: 3000, 6000 and 9000.
	/// </summary>
	public static string coins1 = "3000coins";
	public static string coins2 = "6000coins";
	public static string coins3 = "9000coins";
    public static string kProductIDSubscription =  "subscription"; 

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original"; 

  

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	private static Action<bool> bz;

	void Start () {
		ins = this;
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}

	}

    
	/// <summary>
	/// Coin packs are registered as consumable so they can be bought again. Cars and tracks are
	/// non-consumable, so the store keeps ownership of them.
	/// </summary>
	public void InitializePurchasing() 
	{
		if (IsInitialized()) { return; }
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(coins1, ProductType.Consumable);
		builder.AddProduct(coins2, ProductType.Consumable);
		builder.AddProduct(coins3, ProductType.Consumable);
		builder.AddProduct(Car1, ProductType.NonConsumable);
		builder.AddProduct(Car2, ProductType.NonConsumable);
		builder.AddProduct(Car3, ProductType.NonConsumable);
		builder.AddProduct(Car4, ProductType.NonConsumable);
		builder.AddProduct(Env1, ProductType.NonConsumable);
		builder.AddProduct(Env2, ProductType.NonConsumable);
		builder.AddProduct(Env3, ProductType.NonConsumable);
		builder.AddProduct(Env4, ProductType.NonConsumable);
		UnityPurchasing.Initialize (this, builder);
	}


	/// <summary>
	/// Both references are set together in OnInitialized, so both stay null until initialization
	/// succeeds.
	/// </summary>
	bool IsInitialized()
	{
        // Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyConsumable() 
	{ 
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable);
    }

	public void BuyNonConsumable() 
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDNonConsumable); 
	}

	public void Coins1() 
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(coins1); 
	}
	public void Coins2() 
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(coins2); 
	}
	public void Coins3() 
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(coins3); 
	}
	public void BuyCars1() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Car1); 
	}
	public void BuyCars2() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Car2); 
	}
	public void BuyCars3() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Car3); 
	}
	public void BuyCars4() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Car4); 
	}
	public void Envs1() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Env1); 
	}
	public void Envs2() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Env2); 
	}
	public void Envs3() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Env3); 
	}
	public void Envs4() 
	{ 
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(Env4); 
	}
    public void BuySubscription() 
    { 
        // Buy the subscription product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDSubscription);
    }


	/// <summary>
	/// When the store is not ready or the ID is unknown, this only logs. Otherwise the result
	/// arrives later through ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	
	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
        // If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

        // If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
		}
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
	}


	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");
		
        // Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Uses Utilz.ins and Main_Menu.ins, which are both set in Main_Menu.Start. Restored
	/// non-consumables arrive here as well and set the same flags again.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
        // A consumable product has been purchased by this user.

		if (String.Equals(args.purchasedProduct.definition.id, coins1, StringComparison.Ordinal))
		 {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased. Give the Player the coins.
				Utilz.ins.totalCoins += 3000;
				Main_Menu.ins.BackfrmnotCoins ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, coins2, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased. Give the Player the coins.
				Utilz.ins.totalCoins += 6000;
				Main_Menu.ins.BackfrmnotCoins ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, coins3, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased. Give the Player the coins.
				Utilz.ins.totalCoins += 9000;
				Main_Menu.ins.BackfrmnotCoins ();
		}
        // Or ... a non-consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, Car1, StringComparison.Ordinal))
		{
            Utilz.ins.isCT_2 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, Car2, StringComparison.Ordinal))
		{
            Utilz.ins.isCT_3 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, Car3, StringComparison.Ordinal))
		{
			Utilz.ins.isCT_4 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, Car4, StringComparison.Ordinal))
		{
			Utilz.ins.isCT_5 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, Env1, StringComparison.Ordinal))
		{
			Utilz.ins.is_envT_2 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, Env2, StringComparison.Ordinal))
		{
			Utilz.ins.is_envT_3 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, Env3, StringComparison.Ordinal))
		{
			Utilz.ins.is_envT_4 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, Env4, StringComparison.Ordinal))
		{
			Utilz.ins.is_envT_5 = true; Main_Menu.ins.BackfrmPurchase (); Main_Menu.ins.butFalsee ();
		}
        // Or ... an unknown product has been purchased by this user.
		else 
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Saves for every product, including unrecognized ones. It runs before returning Complete,
		// since Complete tells the store the purchase is finished.
		Utilz.SerializeObject(Utilz.ins);

       // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
	}


	/// <summary>
	/// Hides every purchase panel before showing the error. BackfrmPurchaseError closes the error
	/// and the purchase screen.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Main_Menu.ins.butFalsee ();
		Main_Menu.ins.purchaseError.SetActive (true);
    }
	
}
