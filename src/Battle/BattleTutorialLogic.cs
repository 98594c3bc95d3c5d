using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A battle tutorial script. Logic() hands over one state after another; the scene polls the
/// current state at each phase through ProcessPhase.
/// </summary>
public abstract class BattleTutorialLogic : MonoBehaviour
{
	/// <summary>The battle; set before Logic() first runs.</summary>
	public BattleScene scene;

	/// <summary>Localized text of a tutorial message.</summary>
	public static string GetMessage(string key)
	{
		return Localization.GetMessage(key);
	}

	public abstract IEnumerator<BattleTutorialState> Logic();

	/// <summary>True means: hold this phase, call again next frame.</summary>
	public bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase)
	{
		throw new System.NotImplementedException("tutorials");
	}
}
