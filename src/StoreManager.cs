/*
 * Connects GlobalManager to in-app purchases, rewarded video ads and string messages from the
 * platform side. Start registers seven consumable products and starts Unity IAP. OnInitialized
 * then copies their localized prices into GlobalMgr.shopPrices slots 0–6. ProcessPurchase and the
 * iOS, Android and Windows Phone callbacks each map a store ID to a buy…Callback method. Those
 * methods credit coins or boosts on GlobalMgr and call increasePurchasesCount. Other public
 * methods take language, price, promo code and quit messages.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

public class StoreManager : MonoBehaviour, IStoreListener
{
	
	
	
	/************************ UNITY STORE ******************************/
	
	
	private GlobalManager GlobalMgr;
	
    /// <summary>
    /// Both are set only in OnInitialized; BuyProductID checks unityStoreInitialized before it
    /// touches controller.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;
	
	/// <summary>
	/// Becomes true only once Unity IAP reports success; after OnInitializeFailed it stays false
	/// and BuyProductID refuses every purchase.
	/// </summary>
	public bool unityStoreInitialized;

    void Start()
    {
		
		Debug.Log("StoreManager Start");
			
		// GlobalManager must sit on this same GameObject; OnInitialized and every reward callback
		// write to it.
		GlobalMgr = GetComponent<GlobalManager>();	
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each AddProduct ties one internal ID to its own Google Play ID and Apple App Store ID.
        // BuyProductID and ProcessPurchase use the internal ID. The Android and iOS callbacks
        // match the store IDs.
        builder.AddProduct("500coins", ProductType.Consumable, new IDs(){
			{"neon_500coins", GooglePlay.Name},
			{"com.sylelia.neonbattleground.500coins", AppleAppStore.Name},
		});
       
        builder.AddProduct("2000coins", ProductType.Consumable, new IDs(){
			{"neon_2000coins", GooglePlay.Name},
			{"com.sylelia.neonbattleground.2000coins", AppleAppStore.Name},
		});

        builder.AddProduct("5000coins", ProductType.Consumable, new IDs(){
			{"neon_5000coins", GooglePlay.Name},
			{"com.sylelia.neonbattleground.5000coins", AppleAppStore.Name},
		});
		
		 builder.AddProduct("15000coins", ProductType.Consumable, new IDs(){
			{"neon_15000coins", GooglePlay.Name},
			{"com.sylelia.neonbattleground.15000coins", AppleAppStore.Name},
		});
		
		builder.AddProduct("x2xp", ProductType.Consumable, new IDs(){
			{"neon_x2_xp", GooglePlay.Name},
			{"com.sylelia.neonbattleground.x2xp", AppleAppStore.Name},
		});
		
		builder.AddProduct("x2coins", ProductType.Consumable, new IDs(){
			{"neon_x2_coins", GooglePlay.Name},
			{"com.sylelia.neonbattleground.x2coins", AppleAppStore.Name},
		});
		
		builder.AddProduct("x2coinsandxp", ProductType.Consumable, new IDs(){
			{"neon_x2_coinsandxp", GooglePlay.Name},
			{"com.sylelia.neonbattleground.x2coinsandxp", AppleAppStore.Name},
		});

        // Initialization is asynchronous; the result arrives later through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

	
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Unity IAP Initialized");
		
        this.controller = controller;
        this.extensions = extensions;
		
		unityStoreInitialized = true;
		
        Debug.Log("IAP 500 coins price: " + controller.products.WithID("500coins").metadata.localizedPrice);
        Debug.Log("IAP 2000 coins price: " + controller.products.WithID("2000coins").metadata.localizedPrice);
        Debug.Log("IAP 5000 coins price: " + controller.products.WithID("5000coins").metadata.localizedPrice);
        Debug.Log("IAP 15000 coins price: " + controller.products.WithID("15000coins").metadata.localizedPrice);
        Debug.Log("IAP x2xp price: " + controller.products.WithID("x2xp").metadata.localizedPrice);
        Debug.Log("IAP x2coins price: " + controller.products.WithID("x2coins").metadata.localizedPrice);
        Debug.Log("IAP x2coinsandxp price: " + controller.products.WithID("x2coinsandxp").metadata.localizedPrice);
		
		
		
		// Slots are fixed by hand: 0–3 hold the coin packs from smallest to largest, 4 double XP,
		// 5 double coins, 6 both.
		GlobalMgr.shopPrices[0] = controller.products.WithID("500coins").metadata.localizedPrice.ToString();
        GlobalMgr.shopPrices[1] = controller.products.WithID("2000coins").metadata.localizedPrice.ToString();
        GlobalMgr.shopPrices[2] = controller.products.WithID("5000coins").metadata.localizedPrice.ToString();
        GlobalMgr.shopPrices[3] = controller.products.WithID("15000coins").metadata.localizedPrice.ToString();
        GlobalMgr.shopPrices[4] = controller.products.WithID("x2xp").metadata.localizedPrice.ToString();
        GlobalMgr.shopPrices[5] = controller.products.WithID("x2coins").metadata.localizedPrice.ToString();
        GlobalMgr.shopPrices[6] = controller.products.WithID("x2coinsandxp").metadata.localizedPrice.ToString();

    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Unity IAP Initialize Failed: " + error);
    }


    /// <summary>
    /// Unity IAP calls this for each completed purchase; the internal ID selects the reward
    /// callback, and an unknown ID is only logged. Returning Complete marks the purchase as
    /// consumed, so the store will not deliver it again, even when it was not recognized.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs e)
    {
        // Ordinal comparison, so the ID must match exactly, including case.
        if (String.Equals(e.purchasedProduct.definition.id, "500coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
				buy500CoinsCallback("YES");
        }
		else if (String.Equals(e.purchasedProduct.definition.id, "2000coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
				buy2000CoinsCallback("YES");
        }
		else if (String.Equals(e.purchasedProduct.definition.id, "5000coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
			buy5000CoinsCallback("YES");
        }
		else if (String.Equals(e.purchasedProduct.definition.id, "15000coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
			buy15000CoinsCallback("YES");
        }
		else if (String.Equals(e.purchasedProduct.definition.id, "x2xp", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
			buyDoubleXpCallback("YES");
        }
		else if (String.Equals(e.purchasedProduct.definition.id, "x2coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
			buyDoubleCoinsCallback("YES");
        }
		else if (String.Equals(e.purchasedProduct.definition.id, "x2coinsandxp", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
			buyDoubleCoinsAndXpCallback("YES");
        }
        else 
        {
            Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", e.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs the store-specific ID and the reason; nothing is granted.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
	
	
    /// <summary>
    /// Starts a purchase by internal ID but grants nothing itself. The reward arrives later through
    /// ProcessPurchase, and a failure through OnPurchaseFailed. An unregistered ID yields null from
    /// WithID, which the check below catches.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (unityStoreInitialized)
        {
            Product product = controller.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                controller.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not Initialized");
        }
    }
	
	
	public void setLanguage(string message){
		
		// Russian, Ukrainian and Belarusian language codes select the Russian table; any other
		// value selects English.
		if(message == "ru" || message == "uk" ||  message == "be"){
			GlobalMgr._lang = GlobalMgr._locManager._ru;
		}else{
			GlobalMgr._lang = GlobalMgr._locManager._en;
		}
	}
	
	
	
	
    public void showFullscreenAd()
    {
		Debug.Log("UNITY: SHOW AD");
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
		}
    }
	
	
	
	
    public void showChartboostAnyway()
    {
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
		}
    }
	
    public void showMoreGames()
    {
		Debug.Log("Show more games");
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
		}
    }
	

	public void checkVideoAd(){
		
		Debug.Log("checkVideoAd");
		// Asks Unity Ads whether the rewarded zone is ready and copies the answer into
		// GlobalMgr.videoAdAvailable.
		if (Advertisement.IsReady("rewardedVideoZone"))
		{
			Debug.Log("Ad available: true");
			GlobalMgr.videoAdAvailable = true;
        }
		else{
			Debug.Log("Ad available: false");
			GlobalMgr.videoAdAvailable = false;
        }	
	}
	
	
	public void showVideAd(){
		// When the zone is not ready nothing happens; otherwise the outcome comes back through
		// HandleShowResult.
		if (Advertisement.IsReady("rewardedVideoZone"))
		{
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideoZone", options);
        }

	}
	
	private void HandleShowResult (ShowResult result)
    {
        // Only a finished view pays out, through rewardVideoAd, which rechecks availability
        // itself. A skipped or failed view just refreshes videoAdAvailable.
        switch (result)
        {
        case ShowResult.Finished:
            Debug.Log ("The ad was successfully shown.");
            rewardVideoAd("YES");
            break;
        case ShowResult.Skipped:
            Debug.Log ("The ad was skipped before reaching the end.");
            checkVideoAd();
            break;
        case ShowResult.Failed:
            Debug.LogError ("The ad failed to be shown.");
            checkVideoAd();
            break;
        }
    }
	
	
	public void videoAdCallback(string message){
		// Any message other than YES counts as unavailable.
		if(message == "YES"){
			Debug.Log("Video Callback: ad available");
			GlobalMgr.videoAdAvailable = true;	
		}else{
			Debug.Log("Video Callback: ad not available");
			GlobalMgr.videoAdAvailable = false;	
		}
	}
	
	/// <summary>
	/// Each YES adds 50 coins, blinks the coin display and saves. An active object named
	/// MenuManager must exist at that point. The availability check runs for any message.
	/// </summary>
	public void rewardVideoAd(string message){
		Debug.Log("Unity: Reward Player: " + message);	
		if(message == "YES"){
			GlobalMgr.coins += 50;
			GameObject.Find("MenuManager").GetComponent<MenuManager>().upgradesBlinkCoins();
			GlobalMgr.saveGame();	
		}
		checkVideoAd();
	}

	
	public void muteSound(bool _mute){
		
		// With sound disabled in settings, the call leaves both sources as they are. Otherwise it
		// mutes or unmutes GlobalManager's own AudioSource and SoundManager's.
		if(GlobalMgr.soundEnabled){
		GlobalMgr.GetComponent<AudioSource>().mute = _mute;
	
		GlobalMgr.SoundMgr.GetComponent<AudioSource>().mute  =_mute;
		}
	}
	
	
	
	public void sendMail(){
				
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
		}
		
	}
	
	public void showBannerAd(){
	}
	
	
	public void hideBannerAd(){
	}
	
	
	public void parseAnalyticsTrackEvent(string _event){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
		}
	}
	
	public void parseAnalyticsTrackEventWithDimensions(string eventId, string key, string value){
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
		}
	}
	
	public void sendFeedbackMessage(string _name, string _email, string _message){
		
		Debug.Log("Send, name: "+_name);
		Debug.Log("Send, email: "+_email);
		Debug.Log("Send, message: "+_message);
		
	}
	
	
	public void wp8customAction(string _action){
		
	}
	
	
	/// <summary>
	/// Static: looks GlobalManager up by object name on every line and fills slots 0–5 in argument
	/// order; slot 6 keeps its value.
	/// </summary>
	public static void wp8SetLocalizedPrices(string _pr1, string _pr2, string _pr3, string _pr4, string _pr5, string _pr6){
		
		Debug.Log("Prices From WP8: "+_pr1+" "+_pr2+" "+_pr3+" "+_pr4+" "+_pr5+" "+_pr6);
		
		GameObject.Find("GlobalManager").GetComponent<GlobalManager>().shopPrices[0] = _pr1;
		GameObject.Find("GlobalManager").GetComponent<GlobalManager>().shopPrices[1] = _pr2;
		GameObject.Find("GlobalManager").GetComponent<GlobalManager>().shopPrices[2] = _pr3;
		GameObject.Find("GlobalManager").GetComponent<GlobalManager>().shopPrices[3] = _pr4;
		GameObject.Find("GlobalManager").GetComponent<GlobalManager>().shopPrices[4] = _pr5;
		GameObject.Find("GlobalManager").GetComponent<GlobalManager>().shopPrices[5] = _pr6;
	}
	
	public void setLocalizedPrices(string message){
		
		Debug.Log("Prices received fom Apple (or Google): "+message);
		
		// Expects prices joined by '|' in slot order: "1.99|4.99" fills slots 0 and 1 and leaves
		// the rest. A message with more parts than shopPrices holds throws
		// IndexOutOfRangeException at the first extra part.
		string[] prices = message.Split('|');
		for(int i = 0; i < prices.Length; i++){
			GlobalMgr.shopPrices[i] = prices[i];
		}	
	}
	

	
	/// <summary>
	/// 1 selects English and 2 Russian; any other value leaves the current language unchanged.
	/// </summary>
	public static void wp8setLanguage(int _lang){
		if(_lang == 1)
			GameObject.Find("GlobalManager").GetComponent<GlobalManager>()._lang = GameObject.Find("GlobalManager").GetComponent<GlobalManager>()._locManager._en;
		if(_lang == 2)
			GameObject.Find("GlobalManager").GetComponent<GlobalManager>()._lang = GameObject.Find("GlobalManager").GetComponent<GlobalManager>()._locManager._ru;
	}
	
	public void checkPromoCode(string _code){
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
		}
	}
	

	
	public void promocodeValid(string message){
		
		Debug.Log("Unity: Parse, promocode response ok witj string: " + message);
		// Passes the response string on to the menu through GlobalMgr.MenuMgr.
		GlobalMgr.MenuMgr.promocodeResponseOk(message);
		
	}
	
	
	
	public void promocodeError(string message){
		
		Debug.Log("Unity: Parse, promocode error: " +message);
		GlobalMgr.MenuMgr.promocodeResponseInvalid();	
	}
	
	
	/// <summary>
	/// Matches full App Store product IDs. A message that matches none grants nothing and logs
	/// nothing further.
	/// </summary>
	public void iosPurchaseCallback(string message){
		
		Debug.Log("Purchased Callback received: "+message);
		
		// Start is where GlobalMgr is normally set, so this recovers it from the same GameObject
		// if the callback runs first.
		if(GlobalMgr == null){
			Debug.Log("GlobalManager is null, find it");
			GlobalMgr = GetComponent<GlobalManager>();
		}
		
		if(message == "com.sylelia.neonbattleground.500coins"){
			buy500CoinsCallback("YES");	
		}
		
		if(message == "com.sylelia.neonbattleground.2000coins"){
			buy2000CoinsCallback("YES");	
		}
		
		if(message == "com.sylelia.neonbattleground.5000coins"){
			buy5000CoinsCallback("YES");	
		}
		
		if(message == "com.sylelia.neonbattleground.15000coins"){
			buy15000CoinsCallback("YES");	
		}
		
		if(message == "com.sylelia.neonbattleground.x2xp"){
			buyDoubleXpCallback("YES");	
		}
		
		if(message == "com.sylelia.neonbattleground.x2coins"){
			buyDoubleCoinsCallback("YES");	
		}
		
		if(message == "com.sylelia.neonbattleground.x2coinsandxp"){
			buyDoubleCoinsAndXpCallback("YES");	
		}
	
		
		
	}
	
	
	
	
	/// <summary>
	/// Matches Google Play product IDs after sending an analytics event, and returns on the first
	/// match. Only an unmatched ID reaches the error log at the end.
	/// </summary>
	public void androidPurchaseCallback(string message){
		
		Debug.Log("Purchased Callback received: "+message);
		
		parseAnalyticsTrackEventWithDimensions("In-App_Purchased","In-App",message);
		
		if(message == "neon_500coins"){
			buy500CoinsCallback("YES");	
			return;
		}
		
		if(message == "neon_2000coins"){
			buy2000CoinsCallback("YES");	
			return;
		}
		
		if(message == "neon_5000coins"){
			buy5000CoinsCallback("YES");	
			return;
		}
		
		if(message == "neon_15000coins"){
			buy15000CoinsCallback("YES");	
			return;
		}
		
		if(message == "neon_x2_xp"){
			buyDoubleXpCallback("YES");	
			return;
		}
		
		if(message == "neon_x2_coins"){
			buyDoubleCoinsCallback("YES");	
			return;
		}
		
		if(message == "neon_x2_coinsandxp"){
			buyDoubleCoinsAndXpCallback("YES");	
			return;
		}
		
		Debug.Log("!!! ERROR IN PURCHASE CALLBACK !!!");
		
	}
	


	
	
	/// <summary>
	/// Every buyX / buyXCallback pair works the same way: buyX only starts the store flow, and the
	/// callback grants the reward when passed YES.
	/// </summary>
	public void buy500Coins(){
		BuyProductID("500coins");
	}
	
	public void buy500CoinsCallback(string message){
		if(message == "YES"){
			Debug.Log("500 Coins purchase OK!");
			
			// The purchase count rises before coins are added. With the bonus offer active, this
			// pack gives 500 + 1000 = 1500 coins.
			increasePurchasesCount();
			GlobalMgr.coins = (int)GlobalMgr.coins + 500;
			
			if(GlobalMgr.offerBonusCoinsActive){
				GlobalMgr.coins = (int)GlobalMgr.coins + 1000;	
			}
			
			// The coin blink runs only when a MenuManager object exists, so the grant itself does
			// not depend on the menu being loaded.
			if(GameObject.Find ("MenuManager"))
				GameObject.Find ("MenuManager").GetComponent<MenuManager>().upgradesBlinkCoins();
		}
	}
	
	
	public void buy2000Coins(){
		BuyProductID("2000coins");
	}
	
	public void buy2000CoinsCallback(string message){
		if(message == "YES"){
			Debug.Log("2000 Coins purchase OK!");
			increasePurchasesCount();
			GlobalMgr.coins = (int)GlobalMgr.coins + 2000;
			
			if(GlobalMgr.offerBonusCoinsActive){
				GlobalMgr.coins = (int)GlobalMgr.coins + 1000;	
			}
			
			if(GameObject.Find ("MenuManager"))
				GameObject.Find ("MenuManager").GetComponent<MenuManager>().upgradesBlinkCoins();
		}
	}
	
	
	public void buy5000Coins(){
		BuyProductID("5000coins");
	}
	
	public void buy5000CoinsCallback(string message){
		if(message == "YES"){
			Debug.Log("5000 Coins purchase OK!");
			increasePurchasesCount();
			GlobalMgr.coins = (int)GlobalMgr.coins + 5000;
			
			if(GlobalMgr.offerBonusCoinsActive){
				GlobalMgr.coins = (int)GlobalMgr.coins + 1000;	
			}
			
			if(GameObject.Find ("MenuManager"))
				GameObject.Find ("MenuManager").GetComponent<MenuManager>().upgradesBlinkCoins();
		}
	}
	
	
	
	
	public void buy15000Coins(){
		BuyProductID("15000coins");
	}
	
	public void buy15000CoinsCallback(string message){
		if(message == "YES"){
			Debug.Log("15000 Coins purchase OK!");
			increasePurchasesCount();
			GlobalMgr.coins = (int)GlobalMgr.coins + 15000;
			
			if(GlobalMgr.offerBonusCoinsActive){
				GlobalMgr.coins = (int)GlobalMgr.coins + 1000;	
			}
			
			if(GameObject.Find ("MenuManager"))
				GameObject.Find ("MenuManager").GetComponent<MenuManager>().upgradesBlinkCoins();
		}
	}
	
	
	public void buyDoubleCoins(){
		BuyProductID("x2coins");
	}
	
	public void buyDoubleCoinsCallback(string message){
		if(message == "YES"){
			Debug.Log("DoubleCoins purchase OK!");
			increasePurchasesCount();
			// Boosts are granted through GlobalMgr. The 1000-coin offer bonus applies here too,
			// but not in the combined pack below.
			GlobalMgr.buyDoubleCoins();
			
			if(GlobalMgr.offerBonusCoinsActive){
				GlobalMgr.coins = (int)GlobalMgr.coins + 1000;	
			}
			
		}
	}
	
	public void buyDoubleXp(){
		BuyProductID("x2xp");
	}
	
	public void buyDoubleXpCallback(string message){
		if(message == "YES"){
			Debug.Log("DoubleXp purchased OK!");
			increasePurchasesCount();
			GlobalMgr.buyDoubleExp();
			
			if(GlobalMgr.offerBonusCoinsActive){
				GlobalMgr.coins = (int)GlobalMgr.coins + 1000;	
			}
			
		}
	}
	
	
	public void buyDoubleCoinsAndXp(){
		BuyProductID("x2coinsandxp");
	}
	
	public void buyDoubleCoinsAndXpCallback(string message){
		if(message == "YES"){
			Debug.Log("DoubleXp and DoubleCoins purchased OK!");
			increasePurchasesCount();
			GlobalMgr.buyDoubleExp();
			GlobalMgr.buyDoubleCoins();
			
			// The combined pack also closes the X2X2 offer: remaining time is set to "0:0" and
			// offerX2X2Active to false.
			GlobalMgr.offerLeftTime = "0:0";
			GlobalMgr.offerX2X2Active = false;
			
		}
	}
	
	
	
	public static void showNoInternetMessage(){
		// Does nothing when no object named MenuManager is present.
		if(GameObject.Find ("MenuManager"))
				GameObject.Find ("MenuManager").GetComponent<MenuManager>().showMessageNoInternet();
	}
	
	
	
	
	public void iosAppEnterBackground(string message){
		
		Debug.Log("AppEnterBackground message received");
		
		// Backgrounding during a game or in a room menu calls disconnectPhoton with code 3;
		// otherwise it only logs.
		if(GlobalMgr.gamePlayed || GlobalMgr.inRoomMenu){
			
			GlobalMgr.disconnectPhoton(3);
		}
	}
	
	private void increasePurchasesCount(){
		
		// Every paid grant passes through here. It bumps the count and sets adsEnabled to false.
		// From the second purchase on, it sends an analytics event named with the new count, such
		// as purchasesCount_2.
		GlobalMgr.purchasesCount ++;
		GlobalMgr.adsEnabled = false;
		
		if(GlobalMgr.purchasesCount > 1){
			parseAnalyticsTrackEvent("purchasesCount_"+GlobalMgr.purchasesCount);
		}
		
		
	}
	
	
	
	
	public static void wp8pc_temp(PurchaseEventArgs args){ 
		
	}
	
	
	public void wp8PurchaseCallback(object sender, System.EventArgs e){
		
		
	Debug.Log("WP8 Purchase Callback Received");
	// e must be this handler's PurchaseEventArgs type. For any other type the as cast yields null,
	// and this line throws.
	Debug.Log("Purchased ID: "+ (e as PurchaseEventArgs).productId);
	Debug.Log("Purchase Success ? : "+ (e as PurchaseEventArgs).success);
	
	
	// success is a string, compared with YES as in the other callbacks. The product IDs matched
	// below are the Google Play style IDs.
	if((e as PurchaseEventArgs).success == "YES"){
		
		string id = (e as PurchaseEventArgs).productId;
		
		if(id == "neon_500coins"){
			buy500CoinsCallback("YES");		
		}
		
		if(id == "neon_2000coins"){
			buy2000CoinsCallback("YES");		
		}
		
		if(id == "neon_5000coins"){
			buy5000CoinsCallback("YES");		
		}
		
		if(id == "neon_x2_xp"){
			buyDoubleXpCallback("YES");		
		}
		
		if(id == "neon_x2_coins"){
			buyDoubleCoinsCallback("YES");		
		}
		
		if(id == "neon_x2_coinsandxp"){
			buyDoubleCoinsAndXpCallback("YES");		
		}
		
	}else{
		Debug.Log("Purchase error: "+(e as PurchaseEventArgs).success);
		
	}
	
	}
	
	
	 public void showQuitMessage()
	{
		// Quits only on iPhone; on other platforms the call has no effect.
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			Application.Quit();
		}
	}
	
	
	
	
	 /// <summary>
	 /// Logs and quits on any platform; the message argument is not used, as in gameQuit below.
	 /// </summary>
	 public static void gameQuitStatic(string message)
    {
		
		Debug.Log("Quit Received");
		Application.Quit();
    }
	
	
	public void gameQuit(string message)
    {
		
		Debug.Log("Quit Received");
		Application.Quit();
    }
	

}
