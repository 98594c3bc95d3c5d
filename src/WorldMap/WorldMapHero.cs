using UnityEngine;

/// <summary>
/// The hero token on the map.
/// </summary>
public class WorldMapHero : MonoBehaviour
{
	public string idleAnimation;
	public string walkAnimation;

	/// <summary>
	/// The node the hero stands on.
	/// </summary>
	public Node node { get; set; }

	/// <summary>
	/// The position on the map plane; setting it keeps the token's depth.
	/// </summary>
	public Vector2 position
	{
		get { return transform.position; }
		set
		{
			var p = transform.position;
			p.x = value.x;
			p.y = value.y;
			transform.position = p;
		}
	}

	/// <summary>
	/// Plays the walk or the idle animation on the hero's sprite, when one is set.
	/// </summary>
	public void Play(bool walking)
	{
		var sprite = GetComponent<PPSprite>();
		var animation = walking ? walkAnimation : idleAnimation;
		if (sprite && !string.IsNullOrEmpty(animation))
			sprite.Play(animation);
	}
}
