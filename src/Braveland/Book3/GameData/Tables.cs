/*
 * Holds this book's fixed game data: numeric constants, hero attribute descriptors, dungeon and
 * difficulty lists, configured attributes and item slots, level and hero level tables, the skill
 * tree, and skill-to-spell upgrade links. Player passes several of these arrays to Configure and
 * reads the constants and hero levels directly. Array order matters wherever other code indexes by
 * position.
 */
using System;
using Braveland.GameData;
using RalteNex;

namespace Braveland.Book3.GameData
{
	public static class Tables
	{
		public const int SeaBattleLimit = 5;

		/// <summary>
		/// Returned as Player.ItemsSellFactor.
		/// </summary>
		public const float ItemsSellFactor = 0.1f;

		/// <summary>
		/// Variable name carried in the Variable field of every courage-branch skill below.
		/// </summary>
		public const string EnableCourageBranch = "enableCourageBranch";

		/// <summary>
		/// Group value given to every courage-branch skill.
		/// </summary>
		public const int CourageBranchGroup = 1;

		/// <summary>
		/// Stored as fractions, so 0.1 is ten percent and 0.2 is twenty percent.
		/// </summary>
		public const float ShipJournalGoldBonus = 0.1f;
		public const float CourageLuckyGoldBonus = 0.1f;
		public const float EnduranceStudyXPBonus = 0.1f;
		public const float EnduranceFirstAidRecoveryBonus = 0.2f;

		/// <summary>
		/// Gold set by Player.NewGame.
		/// </summary>
		public const int InitialGold = 100;
		/// <summary>
		/// Used by the Player constructor when its slotCount or maxStars argument is zero or
		/// negative.
		/// </summary>
		public const int PlayerSlotCount = 4;
		public const int MaxStars = 12;
		public const int MaxLevel = 15;

		/// <summary>
		/// Returned by Player.GetSkillPointsToLevelUp for every level.
		/// </summary>
		public const int SkillPointsPerLevel = 2;

		/// <summary>
		/// Base battle courage cap; Player.CreateBattlePlayer adds 5 with SeaStorm.
		/// </summary>
		public const int MaxCourage = 20;

		/// <summary>
		/// Order must match the HeroAttribute enum, since HeroPirateItem indexes this array by
		/// casting the attribute to int. The Id also forms the localization keys.
		/// </summary>
		public static readonly HeroAttributeInfo[] HeroAttributes = new HeroAttributeInfo[] {
			new HeroAttributeInfo { Id = "HitPoints", Icon = "attr_hitpoints", },
			new HeroAttributeInfo { Id = "Damage", Icon = "attr_damage", },
			new HeroAttributeInfo { Id = "Speed", Icon = "attr_speed", },
			new HeroAttributeInfo { Id = "Initiative", Icon = "attr_initiative", },
			new HeroAttributeInfo { Id = "PhysicalDefense", Icon = "attr_physicaldefense", },
			new HeroAttributeInfo { Id = "MagicalDefense", Icon = "attr_magicaldefense", },
		};

		/// <summary>
		/// Passed to Player.Configure; each entry is built from one name string.
		/// </summary>
		public static readonly DungeonInfo[] Dungeons = new DungeonInfo[] {
			new DungeonInfo("WaitShrines"),
			new DungeonInfo("WaitTalisman"),
			new DungeonInfo("WaitRescue"),
			new DungeonInfo("WaitDebugee"),
			new DungeonInfo("WaitGiveBack"),
			new DungeonInfo("WaitPete"),
			new DungeonInfo("WaitRom"),
			new DungeonInfo("WaitFortOfDead"),
			new DungeonInfo("WaitDefendWine"),
			new DungeonInfo("WaitDiscord"),
			new DungeonInfo("WaitVikings"),
			new DungeonInfo("WaitReign"),
			new DungeonInfo("WaitEmeraldie"),
			new DungeonInfo("WaitPenetrator"),
			new DungeonInfo("WaitBurn"),
			new DungeonInfo("WaitBarracuda"),
			new DungeonInfo("WaitNecroman"),
		};

		/// <summary>
		/// Two difficulty multipliers, 0.5 and 1, passed to Player.Configure.
		/// </summary>
		public static readonly DifficultyInfo[] Difficulties = new DifficultyInfo[] {
			new DifficultyInfo() { multiplier = 0.5f, },
			new DifficultyInfo() { multiplier = 1f, },
		};

		/// <summary>
		/// Passed to Player.Configure. Only these attributes get cached values; any other reads as
		/// 0 in GetAttributeValue.
		/// </summary>
		public static readonly PlayerAttribute[] AvailableAttributes = new PlayerAttribute[] {
			PlayerAttribute.Leadership,
			PlayerAttribute.SpellPower,
			PlayerAttribute.Bravery,
		};

		/// <summary>
		/// Slots scanned for equipped items when attribute values and hero bonuses are built.
		/// </summary>
		public static PlayerItemSlot[] ItemSlots = new PlayerItemSlot[] {
			PlayerItemSlot.Weapon,
			PlayerItemSlot.Armor,
			PlayerItemSlot.Accessory,
		};

		/// <summary>
		/// Fifteen entries, the first a default one. GetAttributeValue clamps Level into 1..14
		/// before reading Leadership from here.
		/// </summary>
		public static readonly LevelInfo[] Levels = new LevelInfo[] {
			new LevelInfo(), new LevelInfo(1000), new LevelInfo(2000), new LevelInfo(4000), new LevelInfo(8000),
			new LevelInfo(16000), new LevelInfo(24000), new LevelInfo(40000), new LevelInfo(56000), new LevelInfo(76000),
			new LevelInfo(96000), new LevelInfo(124000), new LevelInfo(152000), new LevelInfo(180000), new LevelInfo(210000),
		};

		public struct HeroAttributeInfo
		{
			public string Id;
			public string Icon;

			public String GetLocalizedTitle()
			{
				// Keys follow CreatureAttributes.<Id>.Title, for example
				// CreatureAttributes.Speed.Title.
				return Localization.GetMessage("CreatureAttributes." + Id + ".Title");
			}

			public String GetLocalizedDescription()
			{
				return Localization.GetMessage("CreatureAttributes." + Id + ".Description");
			}
		}

		public struct HeroLevelInfo
		{
			public int HP;
			public int MinDamage;
			public int MaxDamage;
		}

		/// <summary>
		/// Indexed directly by Player.Level, with a default entry at 0 and levels 1 to 14 after it.
		/// Minimum and maximum damage are equal at every level, so hero damage has no spread before
		/// items and skills.
		/// </summary>
		public static readonly HeroLevelInfo[] HeroLevels = new HeroLevelInfo[] {
			new HeroLevelInfo(),
			new HeroLevelInfo { HP = 10, MinDamage = 1, MaxDamage = 1, },
			new HeroLevelInfo { HP = 10, MinDamage = 2, MaxDamage = 2, },
			new HeroLevelInfo { HP = 20, MinDamage = 2, MaxDamage = 2, },
			new HeroLevelInfo { HP = 20, MinDamage = 3, MaxDamage = 3, },

			new HeroLevelInfo { HP = 40, MinDamage = 3, MaxDamage = 3, },
			new HeroLevelInfo { HP = 40, MinDamage = 4, MaxDamage = 4, },
			new HeroLevelInfo { HP = 50, MinDamage = 4, MaxDamage = 4, },
			new HeroLevelInfo { HP = 50, MinDamage = 5, MaxDamage = 5, },
			new HeroLevelInfo { HP = 50, MinDamage = 5, MaxDamage = 5, },

			new HeroLevelInfo { HP = 50, MinDamage = 6, MaxDamage = 6, },
			new HeroLevelInfo { HP = 60, MinDamage = 6, MaxDamage = 6, },
			new HeroLevelInfo { HP = 60, MinDamage = 7, MaxDamage = 7, },
			new HeroLevelInfo { HP = 60, MinDamage = 7, MaxDamage = 7, },
			new HeroLevelInfo { HP = 90, MinDamage = 8, MaxDamage = 8, },
		};

		/// <summary>
		/// Plain skills cost 1 to 3 points across tiers 1 to 3. Every courage-branch skill costs 5
		/// and carries CourageBranchGroup and EnableCourageBranch.
		/// </summary>
		public static readonly SkillInfo[] Skills = new SkillInfo[] {
			new SkillInfo { Id = "DefenseHealer", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "DefensePureIncome", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "EnduranceEnchanted", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "EnduranceTough", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "HealthQuickly", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "HealthRegeneration", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "ManaConcentration", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "ManaRecovery", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "PowerCritical", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "PowerStrong", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "SkillsLeadership", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "SkillsSpellPower", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "SkillsSurvival", Cost = 1, Tier = 1, },
			new SkillInfo { Id = "SpellSchool", Cost = 1, Tier = 1, },

			new SkillInfo { Group = CourageBranchGroup, Id = "CourageRetreat", Variable = EnableCourageBranch, Cost = 5, Tier = 1, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageCourage", Variable = EnableCourageBranch, Cost = 5, Tier = 1, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageInfluence", Variable = EnableCourageBranch, Cost = 5, Tier = 1, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageLucky", Variable = EnableCourageBranch, Cost = 5, Tier = 1, },

			new SkillInfo { Id = "DefenseWalls", Cost = 1, Tier = 2, },
			new SkillInfo { Id = "EnduranceFirstAid", Cost = 2, Tier = 2, },
			new SkillInfo { Id = "EnduranceGeneral", Cost = 1, Tier = 2, },
			new SkillInfo { Id = "ManaFlow", Cost = 2, Tier = 2, },
			new SkillInfo { Id = "ManaScholar", Cost = 1, Tier = 2, },
			new SkillInfo { Id = "SkillsLearner", Cost = 1, Tier = 2, },
			new SkillInfo { Id = "SkillsStronghold", Cost = 1, Tier = 2, },
			new SkillInfo { Id = "SkillsWealth", Cost = 1, Tier = 2, },

			new SkillInfo { Group = CourageBranchGroup, Id = "CourageMentor", Variable = EnableCourageBranch, Cost = 5, Tier = 2, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageOverflow", Variable = EnableCourageBranch, Cost = 5, Tier = 2, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CrageDance", Variable = EnableCourageBranch, Cost = 5, Tier = 2, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageAdventurer", Variable = EnableCourageBranch, Cost = 5, Tier = 2, },

			new SkillInfo { Id = "DefenseGlobalAid", Cost = 3, Tier = 3, },
			new SkillInfo { Id = "EnargyGlobalIncome", Cost = 3, Tier = 3, },
			new SkillInfo { Id = "EnduranceStudy", Cost = 3, Tier = 3, },
			new SkillInfo { Id = "ManaRestore", Cost = 3, Tier = 3, },
			new SkillInfo { Id = "SkillsCriticalSkill", Cost = 3, Tier = 3, },
			new SkillInfo { Id = "SpellDoubleCast", Cost = 3, Tier = 3, },
			new SkillInfo { Id = "SpellResearch", Cost = 3, Tier = 3, },

			new SkillInfo { Group = CourageBranchGroup, Id = "CourageBerserk", Variable = EnableCourageBranch, Cost = 5, Tier = 3, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageRun", Variable = EnableCourageBranch, Cost = 5, Tier = 3, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageStudy", Variable = EnableCourageBranch, Cost = 5, Tier = 3, },
			new SkillInfo { Group = CourageBranchGroup, Id = "CourageCommonCause", Variable = EnableCourageBranch, Cost = 5, Tier = 3, },
		};

		/// <summary>
		/// Adds 70 to the player's Leadership attribute bonus when invoked.
		/// </summary>
		static Action<Player> ApplyNoviceBonus = p => {
			p.AttributeBonuses[PlayerAttribute.Leadership] += 70;
		};

		public struct SkillInfo
		{
			/// <summary>
			/// Zero by default for plain skills; courage-branch skills use 1.
			/// </summary>
			public int Group;

			public string Id;
			public int Cost;
			public int Tier;
			/// <summary>
			/// Set only on courage-branch skills, to EnableCourageBranch.
			/// </summary>
			public string Variable;

			/// <summary>
			/// Callback taking the player; none of the entries above set it.
			/// </summary>
			public Action<Player> OnAchieve;
		}

		public struct SpellUpgradeInfo
		{
			public string Skill;
			public string Spell;
			public string Upgrade;
		}

		/// <summary>
		/// Each entry ties a skill Id from Skills to a spell name and an upgrade Id. Each upgrade
		/// Id is $ followed by the skill Id and then the spell name.
		/// </summary>
		public static readonly SpellUpgradeInfo[] SpellUpgrades = new SpellUpgradeInfo[] {
			new SpellUpgradeInfo { Spell = "Prayer", Skill = "DefenseHealer", Upgrade = "$DefenseHealerPrayer", },
			new SpellUpgradeInfo { Spell = "Defence", Skill = "DefenseGlobalAid", Upgrade = "$DefenseGlobalAidDefence", },
			new SpellUpgradeInfo { Spell = "HealSmall", Skill = "DefensePureIncome", Upgrade = "$DefensePureIncomeHealSmall", },
			new SpellUpgradeInfo { Spell = "Shield", Skill = "EnduranceEnchanted", Upgrade = "$EnduranceEnchantedShield", },
			new SpellUpgradeInfo { Spell = "ShieldGroup", Skill = "EnduranceTough", Upgrade = "$EnduranceToughShieldGroup", },
			new SpellUpgradeInfo { Spell = "Curse", Skill = "EnduranceStudy", Upgrade = "$EnduranceStudyCurse", },
			new SpellUpgradeInfo { Spell = "Bless", Skill = "EnduranceFirstAid", Upgrade = "$EnduranceFirstAidBless", },
			new SpellUpgradeInfo { Spell = "Mass", Skill = "SkillsStronghold", Upgrade = "$SkillsStrongholdMass", },
			new SpellUpgradeInfo { Spell = "Fireball", Skill = "SkillsSpellPower", Upgrade = "$SkillsSpellPowerFireball", },
			new SpellUpgradeInfo { Spell = "Regeneration", Skill = "SkillsCriticalSkill", Upgrade = "$SkillsCriticalSkillRegeneration", },
			new SpellUpgradeInfo { Spell = "Heal", Skill = "HealthRegeneration", Upgrade = "$HealthRegenerationHeal", },
			new SpellUpgradeInfo { Spell = "Stop", Skill = "HealthQuickly", Upgrade = "$HealthQuicklyStop", },
			new SpellUpgradeInfo { Spell = "Haste", Skill = "PowerStrong", Upgrade = "$PowerStrongHaste", },
			new SpellUpgradeInfo { Spell = "Power", Skill = "PowerCritical", Upgrade = "$PowerCriticalPower", },
			new SpellUpgradeInfo { Spell = "Weakens", Skill = "SkillsLeadership", Upgrade = "$SkillsLeadershipWeakens", },
			new SpellUpgradeInfo { Spell = "Plague", Skill = "SkillsLearner", Upgrade = "$SkillsLearnerPlague", },
			new SpellUpgradeInfo { Spell = "Clone", Skill = "ManaConcentration", Upgrade = "$ManaConcentrationClone", },
			new SpellUpgradeInfo { Spell = "Meteority", Skill = "ManaFlow", Upgrade = "$ManaFlowMeteority", },
			new SpellUpgradeInfo { Spell = "Discord", Skill = "ManaScholar", Upgrade = "$ManaScholarDiscord", },
			new SpellUpgradeInfo { Spell = "Missile", Skill = "ManaRecovery", Upgrade = "$ManaRecoveryMissile", },
			new SpellUpgradeInfo { Spell = "Fairy", Skill = "DefenseWalls", Upgrade = "$DefenseWallsFairy", },
			new SpellUpgradeInfo { Spell = "Army", Skill = "ManaRestore", Upgrade = "$ManaRestoreArmy", },
		};
	}
}
