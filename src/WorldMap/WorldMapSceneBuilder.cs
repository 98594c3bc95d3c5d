using UnityEngine;

/// <summary>
/// Builds the map of a world-map scene.
/// </summary>
public class WorldMapSceneBuilder : MonoBehaviour
{
	public WorldMap map;

	protected virtual void Awake()
	{
		throw new System.NotImplementedException("world map");
	}
}
