using System.Collections;
using System.Collections.Generic;
using RalteNex;
using UnityEngine;

/// <summary>
/// One tile of the field. Enumerating a tile gives the tiles around it.
/// </summary>
public class FieldTile : MonoBehaviour, IEnumerable<FieldTile>
{
	/// <summary>The stack on the tile, or null.</summary>
	public CreatureStack creature;
	/// <summary>Grid coordinate.</summary>
	public IntVector2 index;

	/// <summary>True when the tile holds no stack other than who.</summary>
	public bool IsFreeFor(CreatureStack who)
	{
		return !creature || creature == who;
	}

	/// <summary>True when a creature of this prototype can be placed here.</summary>
	public bool IsFreeForCreature(Creature creature)
	{
		return !this.creature;
	}

	public void AddIndicator(FieldTileIndicator indicator, float height)
	{
		throw new System.NotImplementedException("battle");
	}

	public IEnumerator<FieldTile> GetEnumerator()
	{
		throw new System.NotImplementedException("battle");
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

public enum FieldTileAccent
{
	None,
	Selected,
	Selected2,
}
