using System.Collections;

/// <summary>
/// A battle: a pre-battle story method that may cancel it, the battle, and an outro after a win.
/// </summary>
public class BattleEvent : NodeEvent
{
	[Scene]
	public string battle;

	private bool _cancel;

	public override IEnumerator Fire()
	{
		_cancel = false;
		yield return base.Fire();
		stopExecution = true;
		// A declined battle moves the hero back off the node; the event stays for later.
		if (_cancel)
		{
			node.map.StepBack();
			yield break;
		}
		BattleScene.missionNode = node.name;
		BattleScene.missionEvent = name;
		BattleScene.checkpoint = null;
		node.map.LoadBattle(battle);
	}

	public void Cancel()
	{
		_cancel = true;
	}
}
