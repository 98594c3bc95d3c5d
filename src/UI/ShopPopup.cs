using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Braveland.GameData;
using UnityEngine;

/// <summary>
/// A shop: its ShopItems shown in slots. Opening it activates the items; a tap on a slot buys
/// its item with the player's gold.
/// </summary>
public class ShopPopup : Popup
{
	public ShopPopupItemSlot slotPrototype;
	public float slotSpacing = 120f;

	/// <summary>
	/// The items on sale, set before the shop opens.
	/// </summary>
	[System.NonSerialized]
	public ShopItem[] items;

	private readonly List<ShopPopupItemSlot> _slots = new List<ShopPopupItemSlot>();
	private bool _busy;

	protected override void OnConfigure()
	{
		AddButton("Ok", Close);
		foreach (var item in items)
		{
			item.shop = this;
			item.Activate();
			if (!item.isAvailable)
				continue;
			var pos = transform.position + new Vector3(_slots.Count * slotSpacing, 0f, -1f);
			var slot = Instantiate(slotPrototype, pos, Quaternion.identity);
			slot.transform.parent = transform;
			slot.item = item;
			slot.opacityController.opacityController = opacityController;
			slot.Initialize();
			slot.Refresh();
			slot.button.Tap = b => StartCoroutine(Purchase(slot.item));
			slot.hintButton.Tap = b => StartCoroutine(Hint(slot.item));
			slot.gameObject.SetActive(true);
			_slots.Add(slot);
		}
	}

	protected override void OnAppear()
	{
		StartCoroutine(PlayAppear());
	}

	/// <summary>
	/// Plays the slots' appear animations, those of a higher priority first, those of one
	/// priority together.
	/// </summary>
	private IEnumerator PlayAppear()
	{
		var animations = _slots.Select(slot => slot.OnAppear()).Where(a => a.animation != null);
		foreach (var group in animations.GroupBy(a => a.priority).OrderByDescending(g => g.Key).ToList())
		{
			foreach (var routine in group.Select(a => StartCoroutine(a.animation)).ToList())
				yield return routine;
		}
	}

	/// <summary>
	/// Buys item when it is in stock, can be bought and the player has the gold, then stores the
	/// save and shows the slots again.
	/// </summary>
	private IEnumerator Purchase(ShopItem item)
	{
		if (_busy || item.isSoldOut || !item.CanBeBought() || !Save.Current.Player.SpendGold(item.GetCost()))
			yield break;
		_busy = true;
		var routine = item.Buy();
		if (routine != null)
			yield return routine;
		Save.Current.Store();
		foreach (var slot in _slots)
			slot.Refresh();
		_busy = false;
	}

	private IEnumerator Hint(ShopItem item)
	{
		if (_busy || !item.HasHint())
			yield break;
		_busy = true;
		yield return item.ShowHint();
		_busy = false;
	}

	/// <summary>
	/// Opens the info popup of a creature: its class, hit points, defences, speed, initiative,
	/// leadership and cost.
	/// </summary>
	public Popup MakeUnitInfoPopup(CreatureMetadata creature)
	{
		var a = creature.creature.attributes;
		return AlertPopup.Create(transform.position.z, string.Format("{0}: HP {1}, defence {2}/{3}, speed {4}, initiative {5}, leadership {6}, cost {7}",
			creature.className, a.maxHitPoints, a.physicalDefense, a.magicalDefense, a.speed, a.initiative, creature.leadership, creature.cost));
	}
}
