using UnityEngine;

/// <summary>
/// The static description of a creature kind, a component on the creature's object. The asset of a
/// kind is the Resources object "Creatures/&lt;className&gt;", named after its class name.
/// </summary>
public class CreatureMetadata : MonoBehaviour
{
	/// <summary>Type id ("HeroPirate", "Pirate", "Cook", ...).</summary>
	public string className;
	/// <summary>Leadership cost of one creature.</summary>
	public int leadership;
	public float coolness;
	/// <summary>Gold price of one creature.</summary>
	public int cost;
	/// <summary>Largest stack size.</summary>
	public int maxCreatures;
	public string iconSprite;
	public PPSpriteBundle iconSpriteBundle;
	/// <summary>The battle object (on an asset, the Creature on the same object).</summary>
	public Creature creature;

	/// <summary>
	/// The metadata of a kind by class name, read from the Resources asset
	/// "Creatures/&lt;className&gt;"; null when there is no such asset.
	/// </summary>
	public static CreatureMetadata Find(string className)
	{
		var asset = Resources.Load("Creatures/" + className) as GameObject;
		return asset ? asset.GetComponent<CreatureMetadata>() : null;
	}
}
