/*
 * Adds two JSON sections to the saved progress: generated item slots and per-creature shop pools.
 * On load, a save with no itemSlots gets its slots generated at once. FromElementary must
 * therefore run before GetGeneratedItem reads them.
 */
using System.Collections.Generic;
using Braveland.GameData;
using LitJson;

namespace Braveland.Book3.GameData
{
	public class Progress : Braveland.GameData.Progress
	{
		JObject _itemSlots;
		JObject _creaturePools;

		public static Progress Current
		{
			get { return (Progress)Save.Current.Progress; }
		}

		public Item GetGeneratedItem(string slot)
		{
			string id = _itemSlots.String(slot);
			return !string.IsNullOrEmpty(id) ? Item.Find(id) : null;
		}

		public JObject GetCreaturePool(string name)
		{
			if (_creaturePools == null) {
				_creaturePools = new JObject();
			}

			JValue pool;
			if (!_creaturePools.TryGetValue(name, out pool)) {
				// A missing pool is created and stored at once, so callers change the object that
				// is saved.
				_creaturePools[name] = pool = new JObject();
			}

			return (JObject)pool;
		}

		public override void FromElementary(JValue data)
		{
			base.FromElementary(data);

			_itemSlots = data.Object("itemSlots");
			if (_itemSlots == null) {
				_itemSlots = new JObject();
				ItemGeneration.GenerateSlots(_itemSlots);
			}
			_creaturePools = data.Object("creaturePools");
		}

		public override JValue ToElementary()
		{
			JObject data = (JObject)base.ToElementary();

			if (_itemSlots != null && _itemSlots.Count > 0) {
				data["itemSlots"] = _itemSlots;
			}
			if (_creaturePools != null && _creaturePools.Count > 0) {
				foreach (KeyValuePair<string, JValue> pair in _creaturePools) {
					// creaturePools is written only if at least one pool has entries.
					if (pair.Value.Count() > 0) {
						data["creaturePools"] = _creaturePools;
						break;
					}
				}
			}

			return data;
		}
	}
}
