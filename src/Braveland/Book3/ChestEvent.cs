/*
 * Runs a treasure chest on the world map. An optional script event runs first and may call Cancel
 * to abort, which steps the map back. Otherwise the chest gives the item generated for its slot
 * or, failing that, a choice between gold and XP. It then disables itself unless told to stay
 * enabled, enables the linked nodes and events, and shows a level-up popup for each pending level.
 */
using System.Collections;
using PPTech;
using UnityEngine;
using Braveland.Book3.GameData;
using Braveland.Book3.UI;

namespace Braveland.Book3
{
	public class ChestEvent : NodeEvent
	{
		[WorldMapEvent(typeof(ChestEvent))]
		public string onFire;
		
		[ItemGenerationSlot("chest")]
		public string slot;
		
		public int minGold;
		public int maxGold;
		public int minXP;
		public int maxXP;
		public Node[] enableNodes;
		public NodeEvent[] enableEvents;
		public bool stayEnabled;
		
		private bool _cancel;
		
		public override IEnumerator Fire()
		{
			_cancel = false;
			// The script event runs to completion before _cancel is checked, so Cancel has to be
			// called during that coroutine.
			if (!string.IsNullOrEmpty(onFire))
				yield return WorldMap.current.script.StartCoroutine(onFire, this);
			
			if (_cancel)
			{
				stopExecution = true;
				node.map.StepBack();
				yield break;
			}
			
			AchievementHelper.ReportRandomEvent(name, node.name);
			
			var map = node.map;

			bool genItem = false;
			if (!string.IsNullOrEmpty(slot))
			{
				Item item = GameData.Progress.Current.GetGeneratedItem(slot);
				if (item)
				{
					yield return map.script.AddItem(item.name, Localization.GetMessage("PirateRandom.ChestEvent.Item"));
					genItem = true;
				}
			}
			
			if (!genItem)
			{
				int gold = Random.Range(minGold, maxGold + 1);
				// Both amounts are rounded down to a multiple of 10, so 137 becomes 130. The +1
				// makes maxGold and maxXP reachable.
				if (gold % 10 != 0)
					gold -= gold % 10;
				int xp = Random.Range(minXP, maxXP + 1);
				if (xp % 10 != 0)
					xp -= xp % 10;
				
				if (GameData.Player.Current.Skills.Contains("EnduranceStudy"))
				{
					// The XP bonus is added after rounding, so the popup shows the boosted value.
					int bonus = Mathf.Max(0, Mathf.FloorToInt(xp * Tables.EnduranceStudyXPBonus));
					xp += bonus;
				}
				
				var popup = ChestPopup.Create(20f, gold, xp);
				while (popup && popup.result == ChestPopupResult.None)
					yield return null;
				
				// If the popup is destroyed without a choice, gold is given.
				if (!popup || popup.result == ChestPopupResult.Gold)
					GameData.Player.Current.AddGold(gold);
				else
					GameData.Player.Current.AddXP(xp);
			}
			
			if (!stayEnabled)
				isEnabled = false;

			if (enableNodes != null)
			{
				foreach (var enableNode in enableNodes)
				{
					if (enableNode == null)
						continue;
					
					enableNode.isEnabled = true;
				}
			}
			
			if (enableEvents != null)
			{
				foreach (var e in enableEvents)
				{
					if (e == null)
						continue;
					
					e.isEnabled = true;
				}
			}
			
			// Shows one popup at a time and waits for it to be destroyed, repeating until
			// ShouldLevelUp reports none left.
			while (GameData.Player.Current.ShouldLevelUp() > 0)
			{
				var popup = Object.Instantiate(map.levelUpPopupPrototype, new Vector3(0f, 0f, 20f), Quaternion.identity);
				popup.gameObject.SetActive(true);
				while (popup)
					yield return null;
			}
		}
		
		public void Cancel()
		{
			_cancel = true;
		}
	}
}
