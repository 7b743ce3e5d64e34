using System;
using System.Reflection;
using UnityEngine;

// The game's NGUI button: a label, an optional price, and a message sent on tap.
public class BlitzButton : MonoBehaviour
{
	public GameObject target;
	public string methodName;
	public UILabel label;
	public UILabel priceLabel;
	public UILabel sideLabel;
	public UILabel badgeLabel;
	public UISprite background;
	public int defaultPrice;
	public bool plusPrice;
	public bool isSoftCurrency;
	public bool isCoreCurrency;
	// Free of charge (an ad watched instead).
	public bool isFC;
	public bool sideLineLabel;

	private string text;

	public string buttonLabel
	{
		get { return text; }
		set
		{
			text = value;
			label.text = value;
		}
	}

	public void SetOptions()
	{
		if (text != null)
		{
			label.text = text;
		}
		if (priceLabel != null)
		{
			string currency = isCoreCurrency ? " Cores" : (isSoftCurrency ? " Gems" : " Credits");
			priceLabel.text = isFC ? "FREE" : (plusPrice ? "+" : string.Empty) + defaultPrice + currency;
			priceLabel.gameObject.SetActive(isFC || plusPrice || defaultPrice != 0);
		}
		if (sideLabel != null)
		{
			sideLabel.gameObject.SetActive(sideLineLabel);
		}
	}

	public void SetYellowColor()
	{
		background.color = new Color(1f, 0.8f, 0.2f, 1f);
	}

	public void SetBlueColor()
	{
		background.color = new Color(0.3f, 0.6f, 1f, 1f);
	}

	public void SetTealColor()
	{
		background.color = new Color(0.2f, 0.85f, 0.8f, 1f);
	}

	// A count badge (the inbox), hidden at 0.
	public void SetNewValue(int value)
	{
		badgeLabel.text = value.ToString();
		badgeLabel.gameObject.SetActive(value > 0);
	}

	private void OnClick()
	{
		if (InputController.CanTap(gameObject))
		{
			Send(transform, target, methodName);
		}
	}

	// To the target, else to the nearest object up the hierarchy that has the method, else the root.
	internal static void Send(Transform from, GameObject target, string method)
	{
		if (target == null)
		{
			while (from.parent != null && !HasMethod(from.gameObject, method))
			{
				from = from.parent;
			}
			target = from.gameObject;
		}
		target.SendMessage(method);
	}

	private static bool HasMethod(GameObject o, string method)
	{
		foreach (Component c in o.GetComponents<Component>())
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				if (t.GetMember(method, MemberTypes.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Length > 0)
				{
					return true;
				}
			}
		}
		return false;
	}
}
