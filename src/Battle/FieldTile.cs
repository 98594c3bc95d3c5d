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
	/// <summary>Grid coordinate: x is the column, y the row; odd rows sit half a tile right.</summary>
	public IntVector2 index;
	/// <summary>Highlight while the player aims.</summary>
	public FieldTileAccent accent;
	/// <summary>Heal of the item lying here, 0 for none, and the item's look (may be null).</summary>
	public int healing;
	public ProjectileBase healingItem;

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

	/// <summary>Shows the indicator on this tile, height above it.</summary>
	public void AddIndicator(FieldTileIndicator indicator, float height)
	{
		indicator.transform.parent = transform;
		indicator.transform.localPosition = new Vector3(0f, height, 0f);
	}

	/// <summary>The tiles next to this one.</summary>
	public IEnumerator<FieldTile> GetEnumerator()
	{
		BattleScene scene = BattleScene.current;
		for (int y = index.y - 1; y <= index.y + 1; y++)
		{
			for (int x = index.x - 1; x <= index.x + 1; x++)
			{
				FieldTile tile = scene.field.GetTileAtIndex(x, y);
				if (tile && scene.GetDistance(index, tile.index, true) == 1)
					yield return tile;
			}
		}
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
