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

	private IEnumerator<BattleTutorialState> _logic;
	private BattleTutorialState _state;

	/// <summary>
	/// True means: hold this phase, call again next frame. The first call starts Logic(); each
	/// state that is done hands over to the next, which sees the same phase.
	/// </summary>
	public bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase)
	{
		if (_logic == null)
		{
			_logic = Logic();
			_state = _logic.MoveNext() ? _logic.Current : null;
		}
		while (_state != null)
		{
			bool done;
			bool hold = _state.ProcessPhase(scene, phase, out done);
			if (!done)
				return hold;
			_state = _logic.MoveNext() ? _logic.Current : null;
		}
		return false;
	}
}
