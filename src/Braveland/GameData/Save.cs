using LitJson;
using UnityEngine;

namespace Braveland.GameData
{
	/// <summary>
	/// A saved game in one of three slots: story variables, world-map position, progress and
	/// the hero. Kept in PlayerPrefs as JSON, one key per slot.
	/// </summary>
	public class Save
	{
		public static Save Current { get; private set; }

		public int Slot { get; private set; }
		public SaveVariables Variables { get; private set; }
		public SaveWorldMap WorldMap { get; private set; }
		public Progress Progress { get; private set; }
		public Player Player { get; private set; }

		Save(int slot)
		{
			Slot = slot;
			Variables = new SaveVariables();
			WorldMap = new SaveWorldMap();
			Progress = new Braveland.Book3.GameData.Progress();
			Player = new Braveland.Book3.GameData.Player(0, 0);
		}

		static string PrefsKey(int slot)
		{
			return "save" + slot;
		}

		/// <summary>
		/// Starts a new game in the slot and makes it current; nothing is written until Store.
		/// </summary>
		public static Save NewGame(int slot)
		{
			Save save = new Save(slot);
			save.Player.NewGame();
			// A new game runs the same load as a stored one, which places the generated items.
			save.Progress.FromElementary(new JObject());
			Current = save;
			Game.IsStoryMode = true;
			return save;
		}

		/// <summary>
		/// Loads the slot and makes it current; null (and nothing changes) when the slot is empty.
		/// </summary>
		public static Save Load(int slot)
		{
			Save save = PeekSaveAtSlot(slot);
			if (save != null) {
				Current = save;
				Game.IsStoryMode = true;
			}
			return save;
		}

		/// <summary>
		/// Reads the slot without making it current; null when the slot is empty.
		/// </summary>
		public static Save PeekSaveAtSlot(int slot)
		{
			string json = PlayerPrefs.GetString(PrefsKey(slot), string.Empty);
			if (string.IsNullOrEmpty(json)) {
				return null;
			}

			JObject data = (JObject)JValue.Parse(json);
			Save save = new Save(slot);
			save.Variables.Data = data.Object("variables");
			save.WorldMap.data = data.Object("worldMap");
			save.Progress.FromElementary(data.Object("progress"));
			save.Player.FromElementary(data.Object("player"));
			return save;
		}

		/// <summary>
		/// Writes the save to its slot, unless the SaveManager has storing switched off.
		/// </summary>
		public void Store()
		{
			if (!GlobalSingletonBehaviour<SaveManager>.current.storeEnabled) {
				return;
			}

			JObject data = new JObject();
			data["variables"] = Variables.Data;
			data["worldMap"] = WorldMap.data;
			data["progress"] = Progress.ToElementary();
			data["player"] = Player.ToElementary();
			PlayerPrefs.SetString(PrefsKey(Slot), data.ToJson());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Story variables by name.
	/// </summary>
	public class SaveVariables
	{
		public JObject Data { get; internal set; }

		public SaveVariables()
		{
			Data = new JObject();
		}
	}

	/// <summary>
	/// World-map state: the hero's map and node, and what the maps keep.
	/// </summary>
	public class SaveWorldMap
	{
		public JObject data { get; internal set; }

		public SaveWorldMap()
		{
			data = new JObject();
		}
	}
}
