/// <summary>
/// A damage description: kind, range and critical chance in percent.
/// </summary>
[System.Serializable]
public struct ActionDamage
{
	public ActionDamageType type;
	public int minValue;
	public int maxValue;
	public int criticalPercent;

	/// <summary>The damage as input to one hit, scaled by factor.</summary>
	public DamageInput CreateDamageInput(float factor)
	{
		return new DamageInput
		{
			type = type,
			minValue = minValue,
			maxValue = maxValue,
			criticalPercent = criticalPercent,
			damageFactor = factor,
		};
	}
}

public enum ActionDamageType
{
	None,
	Physical,
	Magical,
}

/// <summary>
/// One hit's damage before the roll; effects change it by ref.
/// </summary>
public struct DamageInput
{
	public ActionDamageType type;
	public int minValue;
	public int maxValue;
	public int criticalPercent;
	/// <summary>Multiplier on the rolled damage.</summary>
	public float damageFactor;
}

/// <summary>
/// The range a hit would deal.
/// </summary>
public struct DamageData
{
	public int minValue;
	public int maxValue;
}
