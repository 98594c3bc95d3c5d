using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pirate's spell list, opened by the courage button (prefab "Book 3/Prefabs/PirateSpellsPopup").
/// It shows one button per spell, disabled when the mana does not cover the spell's cost, and a
/// close button; either choice closes the popup.
/// </summary>
public class PirateSpellsPopup : MonoBehaviour
{
	/// <summary>Slots to show; entries may be null.</summary>
	public Spell[] spells;
	public int maxMana;
	public int currentMana;
	/// <summary>Called when a spell is picked.</summary>
	public System.Action<PirateSpellsPopup> select;
	/// <summary>Called when the popup is closed without a pick.</summary>
	public System.Action<PirateSpellsPopup> close;
	/// <summary>The picked spell; null when closed without a pick.</summary>
	public Spell selectedSpell;
	/// <summary>The buttons of the shown spells, in slot order, each named after its spell's class.</summary>
	public List<PPButton> spellButtons = new List<PPButton>();
	public PPButton closeButton;

	private void Start()
	{
		foreach (Spell spell in spells)
		{
			if (!spell)
				continue;
			Spell picked = spell;
			PPButton button = AddButton(spell.className, delegate { Choose(picked, select); });
			button.transform.localPosition = new Vector3(100f * spellButtons.Count, 0f, 0f);
			button.IsEnabled = spell.rageCost <= currentMana;
			spellButtons.Add(button);
		}
		closeButton = AddButton("Close", delegate { Choose(null, close); });
	}

	/// <summary>The place of the button of the spell's class (the caller may hold a prototype); the
	/// popup's own place when none shows it.</summary>
	public void GetSpellPosition(Spell spell, out Vector3 position)
	{
		position = transform.position;
		foreach (PPButton button in spellButtons)
		{
			if (button.name == spell.className)
				position = button.transform.position;
		}
	}

	private PPButton AddButton(string name, PPButtonTapDelegate tap)
	{
		var button = new GameObject(name).AddComponent<PPButton>();
		button.transform.parent = transform;
		button.Tap = tap;
		return button;
	}

	private void Choose(Spell spell, System.Action<PirateSpellsPopup> callback)
	{
		selectedSpell = spell;
		Destroy(gameObject);
		callback(this);
	}
}
