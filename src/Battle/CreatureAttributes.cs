using LitJson;

/// <summary>
/// A creature's combat values. custom holds free flags such as "skipTurn"; a missing key reads
/// false.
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

	/// <summary>A copy whose custom bag is a copy too.</summary>
	public CreatureAttributes Clone()
	{
		var copy = (CreatureAttributes)MemberwiseClone();
		copy.custom = new JObject();
		if (custom != null)
		{
			foreach (var pair in custom)
				copy.custom[pair.Key] = pair.Value;
		}
		return copy;
	}
}
