using UnityEngine;

/// <summary>
/// Builds the map of a world-map scene.
/// </summary>
public class WorldMapSceneBuilder : MonoBehaviour
{
	public WorldMap map;

	/// <summary>
	/// Links the map (a prefab is cloned by the book's builder first) to this builder; the map
	/// then starts on its own.
	/// </summary>
	protected virtual void Awake()
	{
		map.builder = this;
	}
}
