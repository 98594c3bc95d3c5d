/*
 * Extends the shared player with this book's skills, skill points, blessing and curse flags, and
 * hero stats read from Tables. Attribute values are cached in attrValues and rebuilt from
 * attribute bonuses plus equipped items whenever either dirty flag is set. Skills and skill points
 * round-trip through the save's elementary JSON form. Hero combat values are built in two steps:
 * BuildHeroBaseAttributes, then ApplyHeroAttributeBonuses.
 */
using System;
using LitJson;
using UnityEngine;
using Braveland.GameData;
using RalteNex;
using System.Collections.Generic;

namespace Braveland.Book3.GameData
{
	public class Player : Braveland.GameData.Player
	{
		/// <summary>
		/// Raised only when HasBlessing or HasCurse actually changes value.
		/// </summary>
		public event EventHandler GlobalEffectChanged;

		public const int SpellCount = 10;

		int[] attrValues;

		bool hasBlessing;
		bool hasCurse;

		public static Player Current
		{
			get { return (Player)Braveland.GameData.Save.Current.Player; }
		}

		public override float ItemsSellFactor
		{
			get { return Tables.ItemsSellFactor; }
		}

		public int AvailableSkillPoints { get; set; }
		public HashSet<string> Skills { get; private set; }

		public bool HasBlessing
		{
			get { return hasBlessing; }
			set {
				if (hasBlessing != value) {
					hasBlessing = value;
					if (GlobalEffectChanged != null) {
						GlobalEffectChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public bool HasCurse
		{
			get { return hasCurse; }
			set {
				if (hasCurse != value) {
					hasCurse = value;
					if (GlobalEffectChanged != null) {
						GlobalEffectChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public float Coolness
		{
			get {
				// Grows by 4% per level, so level 5 gives 1.2.
				return 1f + Level * 0.04f;
			}
		}

		public override float ArmyPower
		{
			get {
				return base.ArmyPower + LevelTable[Level].Leadership * Coolness;
			}
		}

		public override int MaxStars
		{
			get { return base.MaxStars + (Skills.Contains("EnduranceGeneral") ? 2 : 0); }
		}

		/// <summary>
		/// Zero or negative arguments fall back to the Tables defaults.
		/// </summary>
		public Player(int slotCount, int maxStars)
			: base(slotCount > 0 ? slotCount : Tables.PlayerSlotCount,
				maxStars > 0 ? maxStars : Tables.MaxStars,
				SpellCount)
		{
			Configure(Tables.AvailableAttributes, Tables.Levels, Tables.Difficulties, Tables.ItemSlots, Tables.Dungeons);
			Skills = new HashSet<string>();
			// Sized after Configure runs, with one entry per attribute, in the same order as
			// Attributes.
			attrValues = new int[Attributes.Length];
		}

		public int GetSkillPointsToLevelUp(int level)
		{
			return Tables.SkillPointsPerLevel;
		}

		public bool LevelUp(int skillPoints)
		{
			if (!BeginLevelUp()) {
				return false;
			}

			// Negative skill points are clamped to zero. Nothing is granted if BeginLevelUp
			// refuses.
			AvailableSkillPoints += Mathf.Max(0, skillPoints);

			EndLevelUp();
			return true;
		}

		public override global::BattlePlayer CreateBattlePlayer(GameObject gameObject)
		{
			BattlePlayer player = gameObject.AddComponent<BattlePlayer>();

			// Max courage is 20, or 25 with SeaStorm in State. Starting courage is 3, plus 3 for
			// CourageCourage and 2 for BoardingBoots, so at most 8, then clamped to the max.
			player.maxCourage = Tables.MaxCourage;
			if (State.ContainsKey("SeaStorm")) {
				player.maxCourage += 5;
			}

			player.courage = 3;
			if (Skills.Contains("CourageCourage")) {
				player.courage += 3;
			}

			if (State.ContainsKey("BoardingBoots")) {
				player.courage += 2;
			}

			player.courage = Mathf.Min(player.maxCourage, player.courage);

			player.availableSpells = new Spell[SpellCount];
			Transform transform = gameObject.transform;
			for (int i = 0; i < SpellCount; i++) {
				if (Spells[i] != null && Spells[i].Spell != null) {
					// Each spell is instantiated and parented to the battle object; empty spell
					// slots stay null.
					player.availableSpells[i] = UnityEngine.Object.Instantiate(Spells[i].Spell);
					player.availableSpells[i].transform.parent = transform;
				}
			}

			return player;
		}

		public override int GetAttributeValue(PlayerAttribute attr)
		{
			int attrIndex = Array.IndexOf(Attributes, attr);
			// Attributes not configured for this player read as 0.
			if (attrIndex < 0) {
				return 0;
			}

			// One rebuild fills every attribute at once: the base bonus plus each equipped item's
			// bonus for it. For example, a Leadership bonus of 10 and a +5 item cache 15.
			if (AttributeBonuses.IsDirty || equippedItemsDirty) {
				AttributeBonuses.IsDirty = false;
				equippedItemsDirty = false;

				for (int i = 0; i < Attributes.Length; i++) {
					attrValues[i] = AttributeBonuses[Attributes[i]];
				}

				for (int i = 0; i < ItemSlots.Length; i++) {
					Item item = GetEquippedItem(ItemSlots[i]);
					if (item == null || item.attributeBonuses == null) {
						continue;
					}

					for (int j = 0; j < item.attributeBonuses.Length; j++) {
						ItemAttributeBonus bonus = item.attributeBonuses[j];
						int index = Array.IndexOf(Attributes, bonus.attribute);
						if (index >= 0) {
							attrValues[index] += bonus.value;
						}
					}
				}
			}

			int result = attrValues[attrIndex];
			if (attr == PlayerAttribute.Leadership) {
				// Level leadership is added on every call rather than cached; the level is clamped
				// into the level table.
				result += Tables.Levels[Mathf.Clamp(Level, 1, Tables.Levels.Length - 1)].Leadership;
			}
			return result;
		}

		public override void NewGame()
		{
			base.NewGame();

			Gold = Tables.InitialGold;
			Skills.Clear();
			AvailableSkillPoints = 0;
		}

		protected override LitJson.JObject DoToElementary()
		{
			LitJson.JObject elem = base.DoToElementary();

			elem["skillPoints"] = AvailableSkillPoints;
			// Blank skill names are dropped, and the key is written only when something is left.
			if (Skills.Count > 0) {
				JArray skills = new JArray(Skills.Count);
				foreach (string value in Skills) {
					if (!PPText.IsNullOrWhiteSpace(value)) {
						skills.Add(value);
					}
				}
				if (skills.Count > 0) {
					elem["skills"] = skills;
				}
			}

			return elem;
		}

		protected override void DoFromElementary(JObject data)
		{
			base.DoFromElementary(data);

			AvailableSkillPoints = Mathf.Max(0, data.Int("skillPoints"));

			Skills.Clear();
			JArray skills = data.Array("skills");
			if (skills != null) {
				// Order does not matter for the HashSet; duplicate names collapse and blank ones
				// are skipped.
				for (int i = skills.Count - 1; i >= 0; i--) {
					string skill = skills.String(i);
					if (!PPText.IsNullOrWhiteSpace(skill)) {
						Skills.Add(skill);
					}
				}
			}
		}

		public void BuildHeroBaseAttributes(CreatureAttributes creatureAttributes, ref ActionDamage actionDamage)
		{
			creatureAttributes.maxHitPoints = Tables.HeroLevels[Level].HP;
			// Base HP comes from the hero level table, indexed directly by Level, plus the
			// HeroHealthBonus save variable.
			creatureAttributes.maxHitPoints += Braveland.GameData.Save.Current.Variables.Data.Int("HeroHealthBonus");

			if (Skills.Contains("EnduranceTough")) {
				creatureAttributes.physicalDefense += 10;
			}

			if (Skills.Contains("EnduranceEnchanted")) {
				creatureAttributes.magicalDefense += 10;
			}

			actionDamage.minValue = Tables.HeroLevels[Level].MinDamage;
			actionDamage.maxValue = Tables.HeroLevels[Level].MaxDamage;
			// Damage is magical when State has MagicDamage. PowerCritical doubles whatever
			// critical percent the caller passed in.
			actionDamage.type = State.ContainsKey("MagicDamage") ? ActionDamageType.Magical : ActionDamageType.Physical;

			if (Skills.Contains("PowerCritical")) {
				actionDamage.criticalPercent *= 2;
			}
		}

		/// <summary>
		/// Adds to the values BuildHeroBaseAttributes sets, so call it afterwards. Only equipped
		/// HeroPirateItem instances contribute; empty slots and other item types are skipped.
		/// </summary>
		public void ApplyHeroAttributeBonuses(CreatureAttributes creatureAttributes, ref ActionDamage actionDamage)
		{
			for (int i = 0; i < ItemSlots.Length; i++) {
				Item item = GetEquippedItem(ItemSlots[i]);
				if (item) {
					HeroPirateItem heroItem = item as HeroPirateItem;
					if (heroItem) {
						heroItem.ModifyHero(creatureAttributes, ref actionDamage);
					}
				}
			}
		}
	}
}
