using LitJson;
using UnityEngine;

namespace Braveland.GameData
{
	/// <summary>
	/// Achievement data shared by every save, kept in PlayerPrefs.
	/// </summary>
	public class Achievements
	{
		const string PrefsKey = "achievements";

		static Achievements current;

		public JObject extra = new JObject();

		public static Achievements Current
		{
			get {
				if (current == null) {
					Load();
				}
				return current;
			}
		}

		/// <summary>
		/// Reads the stored data into Current.
		/// </summary>
		public static void Load()
		{
			current = new Achievements();
			string json = PlayerPrefs.GetString(PrefsKey, string.Empty);
			if (!string.IsNullOrEmpty(json)) {
				current.extra = (JObject)JValue.Parse(json);
			}
		}

		public void Save()
		{
			PlayerPrefs.SetString(PrefsKey, extra.ToJson());
			PlayerPrefs.Save();
		}
	}
}
