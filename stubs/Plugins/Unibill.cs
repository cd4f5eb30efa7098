// Stand-in for the Unibill plug-in: the item ids come from the "unibillInventory" text resource (one id a non-empty
// line), currency balances are ints in PlayerPrefs, and every purchase answers unpaid (failed) on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
	public string Id;

	public PurchasableItem(string id)
	{
		Id = id;
	}
}

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseFailed;
	static PurchasableItem[] items;
	static bool nextPurchasePaid;

	// Never raised: nothing here cancels a purchase or restores transactions, so the handlers are not kept.
	public static event Action<PurchasableItem> onPurchaseCancelled
	{
		add { }
		remove { }
	}

	public static event Action<bool> onTransactionsRestored
	{
		add { }
		remove { }
	}

	public static PurchasableItem[] AllPurchasableItems
	{
		get { return items ?? new PurchasableItem[0]; }
	}

	public static void Initialise()
	{
		TextAsset inventory = Resources.Load("unibillInventory") as TextAsset;
		List<PurchasableItem> found = new List<PurchasableItem>();
		if (inventory != null)
		{
			foreach (string line in inventory.text.Split('\n'))
			{
				if (line.Trim().Length > 0)
				{
					found.Add(new PurchasableItem(line.Trim()));
				}
			}
		}
		items = found.ToArray();
		UnibillState state = inventory != null ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR;
		NextFrame.Later(() =>
		{
			if (onBillerReady != null)
			{
				onBillerReady(state);
			}
		});
	}

	public static decimal GetCurrencyBalance(string currencyIdentifier)
	{
		return PlayerPrefs.GetInt(BalanceKey(currencyIdentifier));
	}

	public static void CreditBalance(string currencyIdentifier, decimal amount)
	{
		SetBalance(currencyIdentifier, GetCurrencyBalance(currencyIdentifier) + amount);
	}

	public static bool DebitBalance(string currencyIdentifier, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyIdentifier);
		if (balance < amount)
		{
			return false;
		}
		SetBalance(currencyIdentifier, balance - amount);
		return true;
	}

	public static void initiatePurchase(PurchasableItem purchasable)
	{
		bool paid = nextPurchasePaid;
		nextPurchasePaid = false;
		NextFrame.Later(() =>
		{
			Action<PurchasableItem> answer = paid ? onPurchaseComplete : onPurchaseFailed;
			if (answer != null)
			{
				answer(purchasable);
			}
		});
	}

	// For tests only: the next initiatePurchase answers paid (onPurchaseComplete). It credits nothing itself.
	public static void AnswerNextPurchasePaid()
	{
		nextPurchasePaid = true;
	}

	static string BalanceKey(string currencyIdentifier)
	{
		return "Unibill.Balance." + currencyIdentifier;
	}

	static void SetBalance(string currencyIdentifier, decimal balance)
	{
		PlayerPrefs.SetInt(BalanceKey(currencyIdentifier), (int)balance);
		PlayerPrefs.Save();
	}
}
