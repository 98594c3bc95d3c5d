/*
 * Steps the rage button's shown value by delta when played, capped at the player's real courage.
 * It reports as finished at once.
 */
using PPTech;
using UnityEngine;

namespace Braveland.Book3
{
	public class CourageCounterAnimation : AnimationBase
	{
		public string signalEvent;
		public int delta;
		
		public override void Play()
		{
			var player = BattleScene.current.userPlayer as BattlePlayer;
			if (player)
				BattleScene.current.rageButton.value = Mathf.Clamp(BattleScene.current.rageButton.value + delta, 0, player.courage);
		}

		public override string currentEvent
		{
			get { return signalEvent; }
		}

		public override bool isFinished
		{
			get { return true; }
		}
	}
}
