/*
 * Builds the hero's stats from the player profile. The main attack's damage is computed first, and
 * the cleave and brew specials are derived from it. Cleave deals 1.4 times main damage, or 1.6
 * times with PowerSeasoned, so a minimum of 10 becomes 14 or 16. Brew heals 20% of max hit points,
 * or 27% with the skill: 100 HP gives 20 or 27. PowerCleave wins over PowerBrew for the special
 * slot.
 */
using PPTech;
using UnityEngine;
using Braveland.GameData;

namespace Braveland.Book3
{
	public class HeroPirateScript : CreatureScript
	{
		public ActionMelee mainAttack;
		public ActionMelee cleaveSpecial;
		public ActionHeal brewSpecial;
		
		public override void Configure(CreatureStack stack)
		{
			base.Configure(stack);
			
			var player = GameData.Player.Current;
			creature.metadata.leadership = player.GetAttributeValue(PlayerAttribute.Leadership);
			creature.metadata.coolness = player.Coolness;
			
			player.BuildHeroBaseAttributes(creature.attributes, ref mainAttack.damage);
			player.ApplyHeroAttributeBonuses(creature.attributes, ref mainAttack.damage);
			
			var cleaveFactor = (player.Skills.Contains("PowerSeasoned")) ? 1.5f : 1f;
			var brewFactor = (player.Skills.Contains("PowerSeasoned")) ? 1.35f : 1f;
			cleaveSpecial.damage.minValue = Mathf.RoundToInt((1.0f + 0.4f * cleaveFactor) * mainAttack.damage.minValue);
			cleaveSpecial.damage.maxValue = Mathf.RoundToInt((1.0f + 0.4f * cleaveFactor) * mainAttack.damage.maxValue);
			cleaveSpecial.damage.criticalPercent = mainAttack.damage.criticalPercent;
			brewSpecial.value = Mathf.RoundToInt(creature.attributes.maxHitPoints * 0.2f * brewFactor);
			
			if (player.Skills.Contains("PowerCleave"))
				creature.specialActions[0] = cleaveSpecial;
			else if (player.Skills.Contains("PowerBrew"))
				creature.specialActions[0] = brewSpecial;
		}
	}
}
