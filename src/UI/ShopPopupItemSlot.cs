using System.Collections;
using UnityEngine;

/// <summary>
/// An animation that a slot plays when the shop appears; the higher priority plays.
/// </summary>
public struct ShopPopupItemSlotAnimation
{
	public int priority;
	public IEnumerator animation;
}

/// <summary>
/// The slot that shows one ShopItem in the shop.
/// </summary>
public class ShopPopupItemSlot : MonoBehaviour
{
	public ShopItem item;
	public PPOpacityController opacityController;
	public PPTextMesh amountText;

	/// <summary>
	/// Fills the slot from item.
	/// </summary>
	public virtual void Initialize()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	/// <summary>
	/// Shows the item's current state.
	/// </summary>
	public virtual void Refresh()
	{
		throw new System.NotImplementedException("shop and screens");
	}

	/// <summary>
	/// The animation to play when the shop appears; none by default.
	/// </summary>
	public virtual ShopPopupItemSlotAnimation OnAppear()
	{
		return default(ShopPopupItemSlotAnimation);
	}
}
