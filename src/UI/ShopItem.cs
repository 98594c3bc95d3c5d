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
public abstract class ShopItem : MonoBehaviour
{
	/// <summary>
	/// Stock added when the entry is activated.
	/// </summary>
	public int startAmount;

	/// <summary>
	/// The story method run after each purchase of this entry, given the entry.
	/// </summary>
	[WorldMapEvent(typeof(ShopItem))]
	public string onBuy;

	private JObject _config;

	/// <summary>
	/// The shop showing this entry.
	/// </summary>
	public ShopPopup shop { get; set; }

	/// <summary>
	/// The entry's saved state, to read; the shop event sets it to the entry's place in the save.
	/// </summary>
	public JObject config
	{
		get { return _config ?? (_config = new JObject()); }
		set { _config = value; }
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
		get { return config.Int("amount"); }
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
	/// Called when the shop opens: the first time, the stock is startAmount.
	/// </summary>
	public virtual void Activate()
	{
		if (!config.Bool("activated"))
		{
			configW["activated"] = true;
			configW["amount"] = startAmount;
		}
	}

	/// <summary>
	/// Takes value from the stock after a sale.
	/// </summary>
	public virtual void DecreaseAmount(int value)
	{
		configW["amount"] = amount - value;
	}

	/// <summary>
	/// The icon; subclasses fill in the sprite.
	/// </summary>
	public virtual ShopItemIconInfo GetIcon()
	{
		return new ShopItemIconInfo();
	}

	/// <summary>
	/// A rich-text line under the entry, or null.
	/// </summary>
	public virtual string GetComment()
	{
		return null;
	}

	public abstract int GetCost();

	public abstract bool CanBeBought();

	/// <summary>
	/// Completes a purchase; subclasses hand over the goods first. One sold, then the story
	/// method onBuy runs (the routine returned; null when there is none).
	/// </summary>
	public virtual IEnumerator Buy()
	{
		DecreaseAmount(1);
		return string.IsNullOrEmpty(onBuy) ? null : WorldMap.current.script.Run(onBuy, this);
	}

	public virtual bool HasHint()
	{
		return false;
	}

	/// <summary>
	/// Shows the entry's info popup; ends when it is closed.
	/// </summary>
	public abstract IEnumerator ShowHint();
}
