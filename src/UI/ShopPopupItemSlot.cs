using System.Collections;
using UnityEngine;

/// <summary>
/// An animation that a slot plays when the shop appears; the higher priority plays first.
/// </summary>
public struct ShopPopupItemSlotAnimation
{
	public int priority;
	public IEnumerator animation;
}

/// <summary>
/// The slot that shows one ShopItem in the shop: its icon, cost, stock and comment. A tap on
/// button buys the item, a tap on hintButton shows its info.
/// </summary>
public class ShopPopupItemSlot : MonoBehaviour
{
	public ShopItem item;
	public PPOpacityController opacityController;
	public PPTextMesh amountText;
	public PPSprite icon;
	public PPTextMesh costText;
	public PPTextMesh commentText;
	public PPButtonBase button;
	public PPButtonBase hintButton;

	/// <summary>
	/// Fills the slot from item.
	/// </summary>
	public virtual void Initialize()
	{
		var info = item.GetIcon();
		icon.spriteBundle = info.bundle;
		icon.Play(info.sprite);
		costText.text = item.GetCost().ToString();
	}

	/// <summary>
	/// Shows the item's current state.
	/// </summary>
	public virtual void Refresh()
	{
		amountText.text = item.hasAmountLabel ? item.amount.ToString() : null;
		commentText.text = item.GetComment();
	}

	/// <summary>
	/// The animation to play when the shop appears; none by default.
	/// </summary>
	public virtual ShopPopupItemSlotAnimation OnAppear()
	{
		return default(ShopPopupItemSlotAnimation);
	}
}
