/*
 * Assigns randomly chosen hero items to named generation slots, each accepting a tier range, and
 * writes each slot name with its item name into a save object. Items are loaded from resources and
 * sorted by tier, so a tier range becomes a contiguous run found by binary search. Groups are
 * filled in array order, and within a group slots are drawn at random until its required count is
 * met. A slot with no item left in its range can take a fitting item already placed elsewhere,
 * whose slot is then refilled from the pool. Failing that, one leftover slot per group may accept
 * the nearest tier outside its range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalteNex;
using LitJson;

namespace Braveland.Book3.GameData
{
	public static class ItemGeneration
	{
		public const int MinTier = 1;
		public const int MaxTier = 4;

		public struct GenSlot
		{
			public string Name;
			public int MinTier;
			public int MaxTier;

			public GenSlot(string name, int min, int max)
			{
				Name = name;
				MinTier = min;
				MaxTier = max;
			}
		}

		public struct GenGroup
		{
			public string Name;
			public GenSlot[] Slots;
			/// <summary>
			/// Zero means every slot of the group must be filled. Chest needs 1 of its 8 slots and
			/// random needs 3 of 12.
			/// </summary>
			public int Required;
		}

		public static readonly GenGroup[] Groups = new GenGroup[]
		{
			new GenGroup() {
				Name = "shop",
				Slots = new GenSlot[] {
					new GenSlot("shop_belberen1", 1, 2),
					new GenSlot("shop_belberen2", 1, 2),
					new GenSlot("shop_breton1", 1, 2),
					new GenSlot("shop_breton2", 2, 3),
					new GenSlot("shop_barbados", 2, 3),
					new GenSlot("shop_norfolk1", 2, 3),
					new GenSlot("shop_norfolk2", 2, 4),
					new GenSlot("shop_efa1", 2, 4),
					new GenSlot("shop_efa2", 3, 4),
					new GenSlot("shop_tanos1", 3, 4),
					new GenSlot("shop_tanos2", 4, 4),
				},
			},
			new GenGroup() {
				Name = "headhunt",
				Slots = new GenSlot[] {
					new GenSlot("headhunt1", 2, 3),
					new GenSlot("headhunt2", 3, 4),
				}
			},
			new GenGroup() {
				Name = "event",
				Slots = new GenSlot[] {
					new GenSlot("event_breton", 2, 2),
					new GenSlot("event_efa", 3, 3),
					new GenSlot("event_tanos", 3, 4),
				}
			},
			new GenGroup() {
				Name = "chest",
				Slots = new GenSlot[] {
					new GenSlot("chest1", 1, 2),
					new GenSlot("chest2", 1, 2),
					new GenSlot("chest3", 1, 2),
					new GenSlot("chest4", 1, 2),
					new GenSlot("chest5", 1, 2),
					new GenSlot("chest6", 1, 2),
					new GenSlot("chest7", 1, 2),
					new GenSlot("chest8", 1, 3),
				},
				Required = 1
			},
			new GenGroup() {
				Name = "random",
				Slots = new GenSlot[] {
					new GenSlot("random1", 1, 2),
					new GenSlot("random2", 1, 2),
					new GenSlot("random3", 1, 2),
					new GenSlot("random4", 1, 2),
					new GenSlot("random5", 1, 2),
					new GenSlot("random6", 1, 2),
					new GenSlot("random7", 1, 2),
					new GenSlot("random8", 1, 2),
					new GenSlot("random9", 1, 2),
					new GenSlot("random10", 1, 3),
					new GenSlot("random11", 1, 3),
					new GenSlot("random12", 1, 3),
				},
				Required = 3
			},
			new GenGroup() {
				Name = "sea",
				Slots = new GenSlot[] {
					new GenSlot("sea_oldman", 1, 3),
					new GenSlot("sea_ghosts", 1, 3),
					new GenSlot("sea_stranger", 1, 3),
				}
			},
		};

		public static void GenerateSlots(JObject save)
		{
			List<HeroPirateItem> list = new List<HeroPirateItem>(Resources.LoadAll<HeroPirateItem>("Book 3/Items"));
			// Ascending tier order is required by FindItems and BinarySearchItem.
			list.Sort((HeroPirateItem a, HeroPirateItem b) => a.tier - b.tier);

			int requiredCount = 0;
			int maxSlots = 0;
			for (int i = 0; i < Groups.Length; i++) {
				// For the current groups this sums to 23, and maxSlots ends at 12, from the random
				// group. Both only size the lists below.
				requiredCount += Groups[i].Required > 0 ? Groups[i].Required : Groups[i].Slots.Length;
				if (Groups[i].Slots.Length > maxSlots) {
					maxSlots = Groups[i].Slots.Length;
				}
			}

			Dictionary<IntVector2, HeroPirateItem> positions =
				new Dictionary<IntVector2, HeroPirateItem>(requiredCount);
			List<IntVector2> swaps = new List<IntVector2>(requiredCount);
			List<int> remainTargets = new List<int>(maxSlots);
			List<int> retryTargets = new List<int>(maxSlots);

			for (int g = 0; g < Groups.Length; g++) {
				int required = Groups[g].Required > 0 ? Groups[g].Required : Groups[g].Slots.Length;

				for (int slot = 0; slot < Groups[g].Slots.Length; slot++) {
					remainTargets.Add(slot);
				}

				// Each drawn slot is removed from remainTargets, so a slot is tried at most once
				// in this loop.
				while (required > 0 && remainTargets.Count > 0) {
					int remainIndex = UnityEngine.Random.Range(0, remainTargets.Count);
					int slotIndex = remainTargets[remainIndex];
					remainTargets.RemoveAt(remainIndex);

					GenSlot slot = Groups[g].Slots[slotIndex];
					IntSegment targets = FindItems(list, slot.MinTier, slot.MaxTier);
					int index;
					if (targets.length > 0) {
						// Random.Range with ints excludes its upper bound, so the index stays
						// inside the run.
						index = UnityEngine.Random.Range(targets.start, targets.end);

						positions[new IntVector2(g, slotIndex)] = list[index];
						list.RemoveAt(index);

						required--;

					} else {
						// Candidates are items already placed, from any group, whose tier fits
						// this slot and whose own slot could still be refilled from the remaining
						// list.
						foreach (KeyValuePair<IntVector2, HeroPirateItem> pair in positions) {
							if (pair.Value.tier >= slot.MinTier && pair.Value.tier <= slot.MaxTier) {
								IntVector2 pos = pair.Key;
								GenSlot swapSlot = Groups[pos.x].Slots[pos.y];
								targets = FindItems(list, swapSlot.MinTier, swapSlot.MaxTier);
								if (targets.length > 0) {
									swaps.Add(pos);
								}
							}
						}

						if (swaps.Count == 0) {
							retryTargets.Add(slotIndex);
						} else {
							IntVector2 swapPos = swaps[UnityEngine.Random.Range(0, swaps.Count)];
							swaps.Clear();

							GenSlot swapSlot = Groups[swapPos.x].Slots[swapPos.y];
							targets = FindItems(list, swapSlot.MinTier, swapSlot.MaxTier);
							index = UnityEngine.Random.Range(targets.start, targets.end);

							// Moves the placed item into this slot and refills its former slot
							// from that slot's own range. The swaps list was cleared above, so it
							// starts empty for the next slot.
							positions[new IntVector2(g, slotIndex)] = positions[swapPos];
							positions[swapPos] = list[index];
							list.RemoveAt(index);
							required--;
						}
					}
				}

				remainTargets.Clear();

				// At most one slot from the retry list is filled per group.
				if (required > 0 && retryTargets.Count > 0) {
					int retryIndex = UnityEngine.Random.Range(0, retryTargets.Count);
					int slotIndex = retryTargets[retryIndex];
					retryTargets.RemoveAt(retryIndex);

					GenSlot slot = Groups[g].Slots[slotIndex];
					bool previousOutOfRange = false;
					for (int i = 0;; i++) {
						// Widens the range alternately below and above it. For a 2..3 slot, i =
						// 0..3 gives tiers 1, 4, 0 and 5, and the two out-of-range tiers in a row
						// end the loop.
						int tier = (i % 2) == 0 ? (slot.MinTier - (i / 2 + 1)) : (slot.MaxTier + (i / 2 + 1));
						if (tier < MinTier || tier > MaxTier) {
							// Stops when two tiers in a row fall outside MinTier..MaxTier, meaning both
							// directions are exhausted.
							if (previousOutOfRange) {
								break;
							}
							previousOutOfRange = true;
							continue;
						}

						previousOutOfRange = false;

						IntSegment targets = FindItems(list, tier, tier);
						if (targets.length > 0) {
							int index = UnityEngine.Random.Range(targets.start, targets.end);

							positions[new IntVector2(g, slotIndex)] = list[index];
							list.RemoveAt(index);

							required--;
							break;
						}
					}
				}

				retryTargets.Clear();
			}

			// Output
			foreach (KeyValuePair<IntVector2, HeroPirateItem> slot in positions) {
				IntVector2 pos = slot.Key;
				save[Groups[pos.x].Slots[pos.y].Name] = slot.Value.name;
			}
		}

		/// <summary>
		/// With tiers [1,1,2,3,3], min 2 gives start 2, and max 3 searches for 4, which returns ~5.
		/// The run is therefore indexes 2 to 4.
		/// </summary>
		static IntSegment FindItems(List<HeroPirateItem> list, int minTier, int maxTier)
		{
			int start = BinarySearchItem(list, minTier);
			if (start < 0) {
				start = ~start;
			}

			int end = BinarySearchItem(list, maxTier + 1);
			if (end < 0) {
				end = ~end;
			}

			return new IntSegment(start, end - start);
		}

		/// <summary>
		/// Lower-bound search that keeps list[l].tier &lt; tier and list[r].tier &gt;= tier, with
		/// -1 and Count as sentinels. Returns the first index holding the tier, or else the bitwise
		/// complement of where that tier would be inserted.
		/// </summary>
		static int BinarySearchItem(List<HeroPirateItem> list, int tier)
		{
			int l = -1;
			int r = list.Count;
			while (l + 1 != r) {
				int mid = (l + r) / 2;
				if (list[mid].tier < tier) {
					l = mid;
				} else {
					r = mid;
				}
			}

			if (r >= list.Count) {
				return ~list.Count;
			}

			if (list[r].tier != tier) {
				return ~r;
			}

			return r;
		}
	}
}
