/*
 * Holds a hero's save state (experience and level, gold, army stacks, owned and equipped items,
 * spell slots and attribute bonuses) and turns it to and from a LitJson object. Leveling takes two
 * steps: AddXP only raises XP, ShouldLevelUp measures how far the level reached through LevelTable
 * runs ahead of Level, and each EndLevelUp adds exactly one level. Configure has to set LevelTable
 * before any level check runs. Loading clears everything first, so it replaces the state and does
 * not merge with it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Braveland.GameData
{
	/// <summary>
	/// The hero of a save: experience and level, gold, army, items with equipment slots, spells
	/// and attribute bonuses.
	/// </summary>
	public class Player
	{
		/// <summary>
		/// Caps the number of distinct creature stacks that AddCreatures may open.
		/// </summary>
		readonly int slotCount;
		readonly int maxStars;
		/// <summary>
		/// One item per slot; because the slot is the key, equipping into a filled slot replaces
		/// the old item.
		/// </summary>
		readonly Dictionary<PlayerItemSlot, Item> equippedItems = new Dictionary<PlayerItemSlot, Item>();

		/// <summary>
		/// Starts true and is set again on each change to equippedItems.
		/// </summary>
		protected bool equippedItemsDirty = true;

		public PlayerAttribute[] Attributes { get; private set; }
		public LevelInfo[] LevelTable { get; private set; }
		public PlayerItemSlot[] ItemSlots { get; private set; }

		public PlayerAttributeBonuses AttributeBonuses { get; private set; }

		public int XP { get; protected set; }
		public int Level { get; protected set; }
		public int Gold { get; protected set; }
		public bool NotifyHero { get; set; }

		public List<PlayerArmy> AvailableArmy { get; private set; }
		public List<PlayerItem> Items { get; private set; }
		public PlayerSpell[] Spells { get; private set; }

		public Player(int slotCount, int maxStars, int spellCount)
		{
			this.slotCount = slotCount;
			this.maxStars = maxStars;
			Level = 1;
			AttributeBonuses = new PlayerAttributeBonuses();
			AvailableArmy = new List<PlayerArmy>();
			Items = new List<PlayerItem>();
			Spells = new PlayerSpell[spellCount];
		}

		/// <summary>
		/// XPLevel reads LevelTable.Length, so this must run before any level check.
		/// </summary>
		protected void Configure(PlayerAttribute[] attributes, LevelInfo[] levels, DifficultyInfo[] difficulties, PlayerItemSlot[] itemSlots, DungeonInfo[] dungeons)
		{
			Attributes = attributes;
			LevelTable = levels;
			ItemSlots = itemSlots;
		}

		/// <summary>
		/// Example: 10 creatures of leadership 3 plus 2 of leadership 5 give 40.
		/// </summary>
		public virtual float ArmyPower
		{
			get {
				float power = 0f;
				foreach (PlayerArmy army in AvailableArmy) {
					power += army.Count * army.Creature.leadership;
				}
				return power;
			}
		}

		public virtual int MaxStars
		{
			get { return maxStars; }
		}

		public virtual float ItemsSellFactor
		{
			get { return 0.5f; }
		}

		/// <summary>
		/// State keys of the equipped items, e.g. "Compass".
		/// </summary>
		public Dictionary<string, Item> State
		{
			// Items with a null or empty state are left out; if two equipped items share a key,
			// the one enumerated later wins.
			get {
				Dictionary<string, Item> state = new Dictionary<string, Item>();
				foreach (Item item in equippedItems.Values) {
					if (!string.IsNullOrEmpty(item.state)) {
						state[item.state] = item;
					}
				}
				return state;
			}
		}

		/// <summary>
		/// The level that the experience reaches: one more for each threshold passed, capped at the
		/// last index of the level table.
		/// </summary>
		int XPLevel
		{
			// Example with thresholds [0,100,250,500]: the loop runs while level < 3, so XP 260
			// passes 100 and 250 and gives 3, while XP 50 gives 1. Row 0 and the last row's
			// threshold are never read.
			get {
				int level = 1;
				while (level < LevelTable.Length - 1 && XP >= LevelTable[level].Experience) {
					level++;
				}
				return level;
			}
		}

		public void AddXP(int value)
		{
			XP += value;
		}

		public int ShouldLevelUp()
		{
			// The floor of 0 covers a stored Level that is above what XP reaches; for XP 260 and
			// Level 1 this returns 2.
			return Mathf.Max(0, XPLevel - Level);
		}

		public bool BeginLevelUp()
		{
			// Only reports; it changes nothing.
			return ShouldLevelUp() > 0;
		}

		public void EndLevelUp()
		{
			// Adds one level with no check, so a two-level gain needs two calls.
			Level++;
		}

		public void AddGold(int value)
		{
			Gold += value;
		}

		public void SetGold(int value)
		{
			Gold = value;
		}

		public bool SpendGold(int value)
		{
			// An amount equal to Gold is allowed and leaves 0.
			if (Gold < value) {
				return false;
			}
			Gold -= value;
			return true;
		}

		/// <summary>
		/// Adds to the stack of the same creature, or to a new stack while there is a free army
		/// slot; a stack holds at most the creature's maxCreatures.
		/// </summary>
		public void AddCreatures(CreatureMetadata creature, int count)
		{
			// Stacks are matched by className, so an existing stack still grows when every slot is
			// taken.
			PlayerArmy army = AvailableArmy.Find(x => x.Creature.className == creature.className);
			if (army == null) {
				if (AvailableArmy.Count >= slotCount) {
					return;
				}
				army = new PlayerArmy { Creature = creature };
				AvailableArmy.Add(army);
			}
			// Example: a stack of 8 plus 5 with maxCreatures 10 becomes 10, and the other 3 are
			// lost.
			army.Count = Mathf.Min(army.Count + count, creature.maxCreatures);
		}

		/// <summary>
		/// Puts the spell with that class name (from Resources "Book 3/Spells") into the first free
		/// spell slot; false when it is known already, missing or no slot is free.
		/// </summary>
		public bool AddSpell(string className)
		{
			// Scanning from the end leaves free at the lowest empty index, e.g. [A,null,B,null]
			// gives 1. A duplicate anywhere returns false before the asset search.
			int free = -1;
			for (int i = Spells.Length - 1; i >= 0; i--) {
				if (Spells[i] == null) {
					free = i;
				} else if (Spells[i].Spell.className == className) {
					return false;
				}
			}
			Spell spell = PlayerSpell.FindSpell(className);
			if (free < 0 || spell == null) {
				return false;
			}
			Spells[free] = new PlayerSpell { Spell = spell };
			return true;
		}

		public Item GetEquippedItem(PlayerItemSlot slot)
		{
			Item item;
			return equippedItems.TryGetValue(slot, out item) ? item : null;
		}

		/// <summary>
		/// Equips the item in its slot, replacing what was there.
		/// </summary>
		public void EquipItem(Item item)
		{
			equippedItems[item.slot] = item;
			equippedItemsDirty = true;
		}

		public virtual int GetAttributeValue(PlayerAttribute attr)
		{
			return AttributeBonuses[attr];
		}

		public virtual global::BattlePlayer CreateBattlePlayer(GameObject gameObject)
		{
			return gameObject.AddComponent<global::BattlePlayer>();
		}

		public virtual void NewGame()
		{
			Clear();
		}

		void Clear()
		{
			XP = 0;
			Level = 1;
			Gold = 0;
			NotifyHero = false;
			AttributeBonuses.Clear();
			AvailableArmy.Clear();
			Items.Clear();
			equippedItems.Clear();
			equippedItemsDirty = true;
			// Clears the entries but keeps the array length, so the number of spell slots stays at
			// spellCount.
			Array.Clear(Spells, 0, Spells.Length);
		}

		public JObject ToElementary()
		{
			return DoToElementary();
		}

		public void FromElementary(JObject data)
		{
			DoFromElementary(data);
		}

		/// <summary>
		/// Attributes with a zero bonus are skipped; the indexer reads a missing one back as 0, so
		/// the round trip still holds.
		/// </summary>
		protected virtual JObject DoToElementary()
		{
			JObject data = new JObject();
			data["xp"] = XP;
			data["level"] = Level;
			data["gold"] = Gold;
			data["notifyHero"] = NotifyHero;

			JObject bonuses = new JObject();
			foreach (PlayerAttribute attr in Enum.GetValues(typeof(PlayerAttribute))) {
				if (AttributeBonuses[attr] != 0) {
					bonuses[attr.ToString()] = AttributeBonuses[attr];
				}
			}
			data["attributes"] = bonuses;

			JArray army = new JArray();
			foreach (PlayerArmy slot in AvailableArmy) {
				JObject entry = new JObject();
				entry["creature"] = slot.Creature.className;
				entry["count"] = slot.Count;
				army.Add(entry);
			}
			data["army"] = army;

			JArray items = new JArray();
			foreach (PlayerItem item in Items) {
				JObject entry = new JObject();
				entry["item"] = item.Item.name;
				entry["isNew"] = item.IsNew;
				items.Add(entry);
			}
			data["items"] = items;

			JObject equipped = new JObject();
			foreach (KeyValuePair<PlayerItemSlot, Item> pair in equippedItems) {
				// Slots are written by enum name, which DoFromElementary reads back with
				// Enum.Parse.
				equipped[pair.Key.ToString()] = pair.Value.name;
			}
			data["equipped"] = equipped;

			JArray spells = new JArray();
			foreach (PlayerSpell spell in Spells) {
				// Empty slots are written as null so that slot positions survive the round trip.
				spells.Add(spell != null ? spell.Spell.className : null);
			}
			data["spells"] = spells;
			return data;
		}

		protected virtual void DoFromElementary(JObject data)
		{
			// Clears first so that nothing from the previous state survives the load.
			Clear();
			XP = data.Int("xp");
			// Level is taken as stored and not rebuilt from XP; ShouldLevelUp then reports any
			// levels still owed.
			Level = data.Int("level");
			Gold = data.Int("gold");
			NotifyHero = data.Bool("notifyHero");

			foreach (KeyValuePair<string, JValue> pair in data.Object("attributes")) {
				AttributeBonuses[(PlayerAttribute)Enum.Parse(typeof(PlayerAttribute), pair.Key)] = pair.Value.Int();
			}

			foreach (JValue entry in data.Array("army")) {
				AvailableArmy.Add(new PlayerArmy { Creature = CreatureMetadata.Find(entry.String("creature")), Count = entry.Int("count") });
			}

			foreach (JValue entry in data.Array("items")) {
				Items.Add(new PlayerItem { Item = Item.Find(entry.String("item")), IsNew = entry.Bool("isNew") });
			}

			foreach (KeyValuePair<string, JValue> pair in data.Object("equipped")) {
				equippedItems[(PlayerItemSlot)Enum.Parse(typeof(PlayerItemSlot), pair.Key)] = Item.Find(pair.Value.String());
			}

			JArray spells = data.Array("spells");
			for (int i = 0; i < Spells.Length; i++) {
				// A name that FindSpell cannot resolve leaves that slot empty.
				Spell spell = PlayerSpell.FindSpell(spells.String(i));
				if (spell != null) {
					Spells[i] = new PlayerSpell { Spell = spell };
				}
			}
		}
	}

	/// <summary>
	/// Bonus points per attribute; any change marks the table dirty so cached totals are rebuilt.
	/// </summary>
	public class PlayerAttributeBonuses
	{
		/// <summary>
		/// A missing attribute reads as 0.
		/// </summary>
		readonly Dictionary<PlayerAttribute, int> values = new Dictionary<PlayerAttribute, int>();

		public bool IsDirty { get; set; }

		public PlayerAttributeBonuses()
		{
			// Starts dirty so that the first reader rebuilds its totals.
			IsDirty = true;
		}

		public int this[PlayerAttribute attr]
		{
			get {
				int value;
				return values.TryGetValue(attr, out value) ? value : 0;
			}
			set {
				// Marks the table dirty even when the value is unchanged.
				values[attr] = value;
				IsDirty = true;
			}
		}

		public void Clear()
		{
			values.Clear();
			IsDirty = true;
		}
	}
}
