using UnityEngine;

/// <summary>
/// The camera view over the map: scrolling, focusing, shaking and the depth of overlays.
/// </summary>
public class WorldMapView : MonoBehaviour
{
	public void MoveTo(Vector2 position, bool animated)
	{
		throw new System.NotImplementedException("world map");
	}

	public void Focus(Vector3 position)
	{
		throw new System.NotImplementedException("world map");
	}

	public void Shake(float amplitude, float frequency)
	{
		throw new System.NotImplementedException("world map");
	}

	public void StopShake()
	{
		throw new System.NotImplementedException("world map");
	}

	/// <summary>
	/// The z depth of an overlay placed at that y.
	/// </summary>
	public float GetZForY(float y)
	{
		throw new System.NotImplementedException("world map");
	}
}
