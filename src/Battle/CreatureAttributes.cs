using LitJson;

/// <summary>
/// A creature's combat values. custom is the bag of flags the callers read ("skipTurn"); nothing
/// here sets one, and a missing key reads false.
/// </summary>
[System.Serializable]
public class CreatureAttributes
{
	public int maxHitPoints;
	/// <summary>Outgoing damage multiplier.</summary>
	public float damageFactor = 1f;
	public int physicalDefense;
	public int magicalDefense;
	public int speed;
	public int initiative;
	public JObject custom = new JObject();

	/// <summary>A copy; the custom bag is shared, as nothing here writes to it.</summary>
	public CreatureAttributes Clone()
	{
		return (CreatureAttributes)MemberwiseClone();
	}
}
