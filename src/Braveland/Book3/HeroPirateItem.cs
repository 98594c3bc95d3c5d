/*
 * An item with a tier and a list of hero attribute bonuses. The tier drives slot generation, while
 * the bonuses add icon entries for display and modify hero stats during battle setup.
 */
using System.Collections.Generic;
using Braveland.GameData;
using Braveland.Book3.GameData;

namespace Braveland.Book3
{
	public class HeroPirateItem : Item
	{
		public int tier;
		public HeroPirateItemAttributeBonus[] heroAttributeBonuses;

		public override void FillAttributeIcons(List<ItemAttributeIcon> target)
		{
			base.FillAttributeIcons(target);

			if (heroAttributeBonuses == null || heroAttributeBonuses.Length == 0) {
				return;
			}

			for (int i = 0; i < heroAttributeBonuses.Length; i++) {
				// Positive values get a leading plus, so 3 shows as +3, while 0 and negatives show
				// as they are.
				ItemAttributeIcon icon = new ItemAttributeIcon() {
					icon = GameData.Tables.HeroAttributes[(int)heroAttributeBonuses[i].attribute].Icon,
					value = heroAttributeBonuses[i].value > 0 ?
						("+" + heroAttributeBonuses[i].value.ToString()) :
						heroAttributeBonuses[i].value.ToString()
				};

				// Hit points get an extra offset of 40, speed and initiative none, and every other
				// attribute 25.
				if (heroAttributeBonuses[i].attribute == HeroAttribute.HitPoints) {
					icon.extraOffset = 40f;
				} else if (heroAttributeBonuses[i].attribute != HeroAttribute.Initiative &&
					heroAttributeBonuses[i].attribute != HeroAttribute.Speed) {
					icon.extraOffset = 25f;
				}

				target.Add(icon);
			}
		}

		public void ModifyHero(CreatureAttributes attributes, ref ActionDamage damage)
		{
			if (heroAttributeBonuses != null && heroAttributeBonuses.Length > 0) {
				for (int i = 0; i < heroAttributeBonuses.Length; i++) {
					HeroPirateItemAttributeBonus attr = heroAttributeBonuses[i];
					switch (attr.attribute) {
						case HeroAttribute.HitPoints:
							attributes.maxHitPoints += attr.value;
							break;
						case HeroAttribute.Damage:
							// Damage bonuses shift both ends of the range by the same amount.
							damage.minValue += attr.value;
							damage.maxValue += attr.value;
							break;
						case HeroAttribute.Speed:
							attributes.speed += attr.value;
							break;
						case HeroAttribute.Initiative:
							attributes.initiative += attr.value;
							break;
						case HeroAttribute.PhysicalDefense:
							attributes.physicalDefense += attr.value;
							break;
						case HeroAttribute.MagicalDefense:
							attributes.magicalDefense += attr.value;
							break;
					}
				}
			}
		}
	}
}
