/*
 * Holds a save's achievement counters, tutorial state and minimum difficulty, and copies them to
 * and from a LitJson object, using the same keys in both directions.
 */
using System.Collections.Generic;
using LitJson;

namespace Braveland.GameData
{
	/// <summary>
	/// Progress of a save outside the hero: achievement counters, tutorials and difficulty.
	/// </summary>
	public class Progress
	{
		public int chestsPicked;
		public int unitsInspired;
		public int fireArrowDamageDealt;
		public bool disableTutorial;
		public List<string> completedTutorials = new List<string>();
		public int minDifficulty;

		public virtual void FromElementary(JValue data)
		{
			chestsPicked = data.Int("chestsPicked");
			unitsInspired = data.Int("unitsInspired");
			fireArrowDamageDealt = data.Int("fireArrowDamageDealt");
			disableTutorial = data.Bool("disableTutorial");
			minDifficulty = data.Int("minDifficulty");
			// Cleared first so that a load replaces the list instead of adding to it.
			completedTutorials.Clear();
			JArray tutorials = data.Array("completedTutorials");
			// A missing array leaves the list empty.
			if (tutorials != null) {
				for (int i = 0; i < tutorials.Count; i++) {
					completedTutorials.Add(tutorials.String(i));
				}
			}
		}

		public virtual JValue ToElementary()
		{
			JObject data = new JObject();
			data["chestsPicked"] = chestsPicked;
			data["unitsInspired"] = unitsInspired;
			data["fireArrowDamageDealt"] = fireArrowDamageDealt;
			data["disableTutorial"] = disableTutorial;
			data["minDifficulty"] = minDifficulty;
			// Tutorial ids are written in list order, which FromElementary keeps when it reads
			// them back.
			JArray tutorials = new JArray();
			foreach (string id in completedTutorials) {
				tutorials.Add(id);
			}
			data["completedTutorials"] = tutorials;
			return data;
		}
	}
}
