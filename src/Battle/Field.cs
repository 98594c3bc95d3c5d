using UnityEngine;

/// <summary>
/// The battle field: a grid of tiles indexed [x, y]; missing tiles are null.
/// </summary>
public class Field : MonoBehaviour
{
	public FieldTile[,] tiles;
	public int tilesWidth;
	public int tilesHeight;

	/// <summary>The tile at (x, y), or null outside the grid or where there is none.</summary>
	public FieldTile GetTileAtIndex(int x, int y)
	{
		if (x < 0 || y < 0 || x >= tilesWidth || y >= tilesHeight)
			return null;
		return tiles[x, y];
	}
}
