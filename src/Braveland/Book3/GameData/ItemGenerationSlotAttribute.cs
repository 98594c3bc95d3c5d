/*
 * Subclasses StringSelectAttribute with a constructor and a FillItems override, both with empty
 * bodies.
 */
using RalteNex;
using System.Collections.Generic;

namespace Braveland.Book3.GameData
{
	public class ItemGenerationSlotAttribute : StringSelectAttribute
	{
		public ItemGenerationSlotAttribute(string subName)
		{
		}

		public override void FillItems(List<string> items)
		{
		}
	}
}
