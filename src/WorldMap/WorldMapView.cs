using System.Collections;
using UnityEngine;

/// <summary>
/// The camera view over the map: its position is the centre shown. It scrolls, focuses, shakes
/// and gives the depth of overlays.
/// </summary>
public class WorldMapView : MonoBehaviour
{
	/// <summary>
	/// Seconds an animated move takes.
	/// </summary>
	public float moveTime = 0.5f;

	/// <summary>
	/// Depth per unit of y: lower on the map is nearer the camera.
	/// </summary>
	public float depthPerY = 0.01f;

	private float _amplitude;
	private float _frequency;
	private Vector3 _offset;

	public void MoveTo(Vector2 position, bool animated)
	{
		if (animated)
			StartCoroutine(Move(position));
		else
			SetCentre(position);
	}

	public void Focus(Vector3 position)
	{
		SetCentre(position);
	}

	/// <summary>
	/// Shakes the view by up to amplitude, frequency times a second, until StopShake.
	/// </summary>
	public void Shake(float amplitude, float frequency)
	{
		_amplitude = amplitude;
		_frequency = frequency;
	}

	public void StopShake()
	{
		_amplitude = 0f;
	}

	/// <summary>
	/// The z depth of an overlay placed at that y.
	/// </summary>
	public float GetZForY(float y)
	{
		return y * depthPerY;
	}

	private IEnumerator Move(Vector2 target)
	{
		Vector2 start = transform.position - _offset;
		for (float t = 0f; t < 1f; t += Time.deltaTime / moveTime)
		{
			SetCentre(Vector2.Lerp(start, target, t));
			yield return null;
		}
		SetCentre(target);
	}

	private void SetCentre(Vector2 centre)
	{
		transform.position = new Vector3(centre.x, centre.y, transform.position.z) + _offset;
	}

	private void Update()
	{
		var angle = Time.time * _frequency * 2.0 * System.Math.PI;
		var offset = new Vector3((float)System.Math.Sin(angle), (float)System.Math.Cos(angle), 0f) * _amplitude;
		transform.position += offset - _offset;
		_offset = offset;
	}
}
