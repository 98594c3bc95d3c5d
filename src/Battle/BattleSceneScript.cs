using System.Collections;
using UnityEngine;

/// <summary>
/// Per-battle script component: the scene calls these hooks at fixed points of the battle. A hook
/// that returns null has nothing to run.
/// </summary>
public class BattleSceneScript : MonoBehaviour
{
	protected virtual IEnumerator OnConfigure()
	{
		return null;
	}

	protected virtual IEnumerator OnStart()
	{
		return null;
	}

	protected virtual IEnumerator OnShow()
	{
		return null;
	}

	protected virtual IEnumerator OnConfigureBattleResult()
	{
		return null;
	}

	protected virtual IEnumerator OnWin()
	{
		return null;
	}

	protected virtual IEnumerator OnLose()
	{
		return null;
	}

	protected virtual IEnumerator OnReturnToWorldMap()
	{
		return null;
	}

	/// <summary>The protected hooks as the scene runs them.</summary>
	internal IEnumerator Hook(BattleSceneHook hook)
	{
		switch (hook)
		{
			case BattleSceneHook.Configure: return OnConfigure();
			case BattleSceneHook.Start: return OnStart();
			case BattleSceneHook.Show: return OnShow();
			case BattleSceneHook.ConfigureBattleResult: return OnConfigureBattleResult();
			case BattleSceneHook.Win: return OnWin();
			case BattleSceneHook.Lose: return OnLose();
			default: return OnReturnToWorldMap();
		}
	}

	public virtual void InitializeCreatureStack(CreatureStack stack)
	{
	}

	public virtual IEnumerator OnStartTurn(CreatureStack stack)
	{
		return null;
	}

	public virtual IEnumerator OnEndTurn(CreatureStack stack)
	{
		return null;
	}

	public virtual IEnumerator OnCreatureMoved(CreatureStack stack)
	{
		return null;
	}
}

internal enum BattleSceneHook
{
	Configure,
	Start,
	Show,
	ConfigureBattleResult,
	Win,
	Lose,
	ReturnToWorldMap,
}
