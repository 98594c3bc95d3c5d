using UnityEngine;

/// <summary>
/// The pirate's spell list, opened by the courage button (prefab "Book 3/Prefabs/PirateSpellsPopup").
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

	public void GetSpellPosition(Spell spell, out Vector3 position)
	{
		throw new System.NotImplementedException("battle");
	}
}
