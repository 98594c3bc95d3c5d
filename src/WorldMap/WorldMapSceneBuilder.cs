using UnityEngine;

/// <summary>
/// Builds the map of a world-map scene.
/// </summary>
public class WorldMapSceneBuilder : MonoBehaviour
{
	public WorldMap map;

	/// <summary>
	/// An inactive map is a prefab and is cloned; an active one is used as it is. The map then
	/// starts on its own.
	/// </summary>
	protected virtual void Awake()
	{
		if (!map.gameObject.activeInHierarchy)
			map = (WorldMap)Instantiate(map, Vector3.zero, Quaternion.identity);
		map.builder = this;
	}
}
