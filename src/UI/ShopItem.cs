using System.Collections;
using LitJson;
using UnityEngine;

public enum ShopItemIconPosition
{
	Bottom,
	Center
}

/// <summary>
/// The icon of a shop entry.
/// </summary>
public struct ShopItemIconInfo
{
	public ShopItemIconPosition position;
	public string sprite;
	public PPSpriteBundle bundle;
}

/// <summary>
/// One entry of a shop, with its stock kept in the save.
/// </summary>
public class ShopItem : MonoBehaviour
{
	/// <summary>
	/// Stock added when the entry is activated.
	/// </summary>
	public int startAmount;

	private JObject _config;

	/// <summary>
	/// The shop showing this entry.
	/// </summary>
	public ShopPopup shop { get; set; }

	/// <summary>
	/// The entry's saved state, to read.
	/// </summary>
	public JObject config
	{
		get { return _config ?? (_config = new JObject()); }
	}

	/// <summary>
	/// The entry's saved state, to write.
	/// </summary>
	public JObject configW
	{
		get { return config; }
	}

	/// <summary>
	/// Stock left.
	/// </summary>
	public virtual int amount
	{
		get { throw new System.NotImplementedException("shop and screens"); }
	}

	public virtual bool isSoldOut
	{
		get { return amount <= 0; }
	}

	/// <summary>
	/// Whether the entry is shown at all.
	/// </summary>
	public virtual bool isAvailable
	{
		get { return true; }
	}

	/// <summary>
	/// Whether the stock count is shown.
	/// </summary>
	public virtual bool hasAmountLabel
	{
		get { return false; }
	}

	/// <summary>
	/// Called when the shop opens.
	/// </summary>
	public virtual void Activate()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	/// <summary>
	/// Takes value from the stock after a sale.
	/// </summary>
	public virtual void DecreaseAmount(int value)
	{
		throw new System.NotImplementedException("shop and screens");
	}

	public virtual ShopItemIconInfo GetIcon()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	/// <summary>
	/// A rich-text line under the entry, or null.
	/// </summary>
	public virtual string GetComment()
	{
		return null;
	}

	public virtual int GetCost()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	public virtual bool CanBeBought()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	/// <summary>
	/// Completes a purchase; subclasses hand over the goods first.
	/// </summary>
	public virtual IEnumerator Buy()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	public virtual bool HasHint()
	{
		return false;
	}

	/// <summary>
	/// Shows the entry's info popup.
	/// </summary>
	public virtual IEnumerator ShowHint()
	{
		throw new System.NotImplementedException("shop and screens");
	}
}
