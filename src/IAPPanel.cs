using UnityEngine;
using Stores;

// The credit packs in the IAP popup, one button each.
public class IAPPanel : MonoBehaviour
{
	public BlitzButton[] buttons;

	// The popup leaves this panel hidden: Deploy shows it.
	public void Deploy()
	{
		gameObject.SetActive(true);
		for (int i = 0; i < buttons.Length; i++)
		{
			BlitzButton button = buttons[i];
			button.gameObject.SetActive(i < IAPManager.products.Count);
			if (i < IAPManager.products.Count)
			{
				Product product = IAPManager.products[i];
				button.buttonLabel = (IAPManager.CreditsFor(product.id) + " CREDITS " + product.price).Trim();
				button.defaultPrice = 0;
				button.target = gameObject;
				button.methodName = "OnBuy" + i;
				button.SetOptions();
			}
		}
	}

	private void OnBuy0()
	{
		Buy(0);
	}

	private void OnBuy1()
	{
		Buy(1);
	}

	private void OnBuy2()
	{
		Buy(2);
	}

	private void Buy(int index)
	{
		IAPManager.Purchase(IAPManager.products[index].id);
	}
}
