/*
 * Sells one creature type from a pool whose counters live in the saved progress. The pool JObject
 * is fetched once from Progress by the creature's class name and cached, so every getter and
 * setter reads and writes the saved data directly. Activate unlocks the pool once the player's
 * army holds the creature and, the first time the item's config is activated, adds startAmount to
 * the pool. Purchases then go through CanBeBought, Buy and DecreaseAmount.
 */
using System;
using System.Collections;
using LitJson;
using RalteNex;
using UnityEngine;
using Braveland.GameData;

namespace Braveland.Book3
{
	public class CreaturePoolShopItem : ShopItem
	{
		public CreatureMetadata creature;

		JObject _poolData;

		public override int amount
		{
			// Floors at zero, so an amount of 5 with 7 sold reads as 0.
			get { return Mathf.Max(0, poolData.Int("amount") - poolData.Int("sold")); }
		}

		public override bool isSoldOut
		{
			get {
				// Until the config is flagged as activated, the item never reports sold out,
				// whatever the counts.
				if (config.Bool("activated")) {
					return base.isSoldOut;
				} else return false;
			}
		}

		public bool isUnlocked
		{
			get { return poolData.Bool("unlocked"); }
		}

		public bool isUnlockPlayed
		{
			get { return poolData.Bool("unlockPlayed"); }
			set { poolData["unlockPlayed"] = value; }
		}

		public int amountIncrease
		{
			get {
				int increase = poolData.Int("increase");
				// Reported only while it is below the pool amount. After a first activation with
				// startAmount 3 on an empty pool, increase and amount are both 3, so this returns
				// 0.
				return increase < poolData.Int("amount") ? increase : 0;
			}
		}

		public override bool hasAmountLabel
		{
			get { return true; }
		}

		JObject poolData
		{
			// Cached after the first read, so later changes go straight into the object held by
			// Progress.
			get { return _poolData ?? (_poolData = GameData.Progress.Current.GetCreaturePool(creature.className)); }
		}

		public void ResetAmountIncrease()
		{
			poolData.Remove("increase");
		}

		public override void DecreaseAmount(int value)
		{
			poolData["sold"] = _poolData.Int("sold") + value;
		}

		public override void Activate()
		{
			if (!poolData.Bool("unlocked")) {
				GameData.Player player = GameData.Player.Current;
				for (int i = 0; i < player.AvailableArmy.Count; i++) {
					if (player.AvailableArmy[i].Creature.className == creature.className) {
						poolData["unlocked"] = true;
						break;
					}
				}
			}

			if (!config.Bool("activated")) {
				configW["activated"] = true;
				int currentAmount = poolData.Int("amount");
				// Guarded by the activated flag, so this runs once per config. The increase keeps
				// adding up over activations recorded in this pool until ResetAmountIncrease
				// removes it.
				poolData["increase"] = poolData.Int("increase") + startAmount;
				poolData["amount"] = currentAmount + startAmount;
			}
		}

		public override ShopItemIconInfo GetIcon()
		{
			ShopItemIconInfo info = base.GetIcon();
			info.position = ShopItemIconPosition.Bottom;
			info.sprite = creature.iconSprite;
			info.bundle = creature.iconSpriteBundle;
			return info;
		}

		public override string GetComment()
		{
			// Integer division: a leadership of 100 and a creature leadership of 30 allow 3. The
			// count turns green once it reaches that cap.
			int maxAllowed = Save.Current.Player.GetAttributeValue(PlayerAttribute.Leadership) / creature.leadership;
			int count = 0;
			foreach (PlayerArmy slot in Save.Current.Player.AvailableArmy) {
				if (slot != null && slot.Creature != null && slot.Creature.className == creature.className) {
					// Sums all matching slots, as CanBeBought does.
					count += slot.Count;
				}
			}

			if (count >= maxAllowed) {
				return string.Format("<color=#6f6>{0}</color>/{1}", count.ToString(), maxAllowed.ToString());
			} else {
				return string.Format("<color=#fff>{0}</color>/{1}", count.ToString(), maxAllowed.ToString());
			}
		}

		public override int GetCost()
		{
			return creature.cost;
		}

		public override bool CanBeBought()
		{
			if (!isUnlocked) {
				return false;
			}

			Braveland.GameData.Player player = Save.Current.Player;
			int maxAllowed = player.GetAttributeValue(PlayerAttribute.Leadership) / creature.leadership;
			int count = 0;
			for (int i = 0; i < player.AvailableArmy.Count; i++) {
				PlayerArmy slot = player.AvailableArmy[i];
				if (slot != null && slot.Creature != null && slot.Creature.className == creature.className) {
					count += slot.Count;
				}
			}

			// Uses the same leadership cap and slot count as GetComment, so the green label and a
			// refused purchase line up.
			return count < maxAllowed;
		}

		public override IEnumerator Buy()
		{
			// The creature is added before base.Buy runs.
			Save.Current.Player.AddCreatures(creature, 1);
			return base.Buy();
		}

		public override bool HasHint()
		{
			if (!isUnlocked) {
				return false;
			}

			return true;
		}

		public override IEnumerator ShowHint()
		{
			Popup popup = shop.MakeUnitInfoPopup(creature);
			popup.transform.Translate(0f, 0f, -5f);

			// Waits until the popup object is destroyed, since a destroyed Unity object compares
			// as false.
			while (popup) {
				yield return null;
			}
		}
	}
}
