/*
 * Keeps one scene-persistent wrapper around Unibiller. It subscribes to its events, initialises it
 * once per process through the static UnibillInitialized, and caches the purchasable items.
 * BuyItem starts a purchase only after the biller reports ready and while no other purchase is
 * pending. The completion, cancel and failure callbacks each clear that pending flag.
 */
using UnityEngine;

public delegate void OnItemPurchased(int item);

public class UniBillManager : MonoBehaviour 
{	
	public static UniBillManager uniBillManager = null;
	
	static public bool UnibillInitialized = false;
	
	private bool cashShopReady = false;
	
	public PurchasableItem[] items;
	
	public bool waitingOnTransaction = false;
	
	public OnItemPurchased onItemPurchased;
	
	void Start ()
	{
		if (uniBillManager == null)
		{
			uniBillManager = this;
			
			InitializeUnibill();

			DontDestroyOnLoad(this.gameObject);
		}
	}
	
	void InitializeUnibill()
	{
		if(!UnibillInitialized)
		{
			// Without the inventory resource, nothing is subscribed and cashShopReady stays false,
			// so BuyItem never purchases.
			if(Resources.Load("unibillInventory") == null) return;
		}
		
		// show any notifications or alerts when Unibill is ready
		Unibiller.onBillerReady += onBillerReady;
		// notification that any previous transactions have been restored
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		
		// triggered events for purchase cancelled, complete or failure
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseComplete += onPurchased;
		Unibiller.onPurchaseFailed += onFailed;
		
		if(!UnibillInitialized)
		{
			Unibiller.Initialise();
		}
		else
		{
			cashShopReady = true;
		}
		
		items = Unibiller.AllPurchasableItems;
		
		UnibillInitialized = true;
	}
	
	void onBillerReady(UnibillState state)
	{
		if (state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS)
		{
			cashShopReady = true;
		}
	}
	
	void onTransactionsRestored(bool success)
	{
	}

	
	void onPurchased (PurchasableItem item) 
	{
		int idx = System.Array.IndexOf(items, item);
		
		// Only the first six entries of items record a purchase in GameStats and save it.
		if (idx >= 0 && idx < 6)
		{
			GameStats.SetHasPurchaseBeenMade(true);
			GameStats.Save();
		}
		
		waitingOnTransaction = false;
	}
	
	void onCancelled (PurchasableItem item) 
	{
		waitingOnTransaction = false;
	}
	
	void onFailed (PurchasableItem item) 
	{
		waitingOnTransaction = false;
	}
	
	public void BuyItem(int buttonIndex)
	{	
		if (cashShopReady && !waitingOnTransaction)
		{
			if (buttonIndex >= 0 && buttonIndex < items.Length)
			{
				if(UnibillInitialized)
				{
					// Set before initiating the purchase, so repeated taps cannot start a parallel
					// purchase until a callback resets it.
					waitingOnTransaction = true;
					Unibiller.initiatePurchase(items[buttonIndex]);
				}
			}
		}
	}
}
