using UnityEngine;
using System.Collections;

public class PurchaseHandler : MonoBehaviour 
{
	private static PurchaseHandler instance;
	public static PurchaseHandler Instance
	{
		get
		{
			if(instance == null)
				instance = FindObjectOfType(typeof(PurchaseHandler)) as PurchaseHandler;
			return instance;
		}
	}
	PurchaseHandler() {}

	public void QueryInventory()
	{
		StartCoroutine(AnswerInventory());
	}

	// The store answers on a later frame, while the UI shows Connect.
	IEnumerator AnswerInventory()
	{
		yield return null;
		UIController.Instance.OnGameEvent(Store.QueryInventory().Length > 0 ? "inventorySucceeded" : "inventoryFailed");
	}

	// Products are named revive_N, and consuming one adds N revives.
	public void Purchase(string productId)
	{
		if(!Store.Purchase(productId))
		{
			UIController.Instance.OnGameEvent("purchaseFailed");
			return;
		}
		UIController.Instance.OnGameEvent("purchaseSucceeded");
		if(Store.Consume(productId))
		{
			MainScript.Instance.AddRevives(int.Parse(productId.Substring("revive_".Length)));
			UIController.Instance.OnGameEvent("consumeSucceeded");
		}
		else
		{
			UIController.Instance.OnGameEvent("consumeFailed");
		}
	}
}
