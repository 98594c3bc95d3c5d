/*
 * Shop slot that adds animations for creature-pool items. A newly unlocked item gets a flip that
 * removes its cover, and an item whose amount grew gets a count-up with a green pulse. Initialize
 * inspects the item and sets the starting state, Refresh keeps showing the in-progress count, and
 * OnAppear returns whichever animation applies.
 */
using System.Collections;
using UnityEngine;

namespace Braveland.Book3 {
	public class ShopPopupItemSlot : global::ShopPopupItemSlot {
		public PPSprite cover;
		public PPSprite amountUnit;
		
		private CreaturePoolShopItem _pooled;
		private int? _currentAmount;

		public override void Initialize () {
			base.Initialize();
			cover.opacityController = opacityController.opacityController;
			_pooled = item as CreaturePoolShopItem;
			
			if (_pooled) {
				// Locked items, and unlocked ones whose reveal has not yet played, start hidden
				// behind the cover.
				if (!_pooled.isUnlocked || !_pooled.isUnlockPlayed) {
					opacityController.opacity = 0f;
					cover.opacity = 1f;
				}
				
				if (_pooled.isUnlocked && _pooled.isUnlockPlayed && _pooled.amountIncrease > 0) {
					// The shown count starts at the old amount, floored at 0; amount 7 with
					// increase 3 shows 4 and counts up to 7.
					int previous = Mathf.Max(0, _pooled.amount - _pooled.amountIncrease);
					
					if (_pooled.amount > previous)
						_currentAmount = previous;
				}
				
				// Reset so the same rise is not animated again on a later Initialize.
				_pooled.ResetAmountIncrease();
			}
		}
		
		public override void Refresh () {
			base.Refresh();
			
			if (_currentAmount.HasValue)
				amountText.text = _currentAmount.Value.ToString();
		}
		
		public override ShopPopupItemSlotAnimation OnAppear () {
			if (!_pooled)
				return default(ShopPopupItemSlotAnimation);
			
			// A count-up takes precedence over an unlock reveal, and the reveal is marked played
			// as soon as it is handed out.
			if (_currentAmount.HasValue)
				return new ShopPopupItemSlotAnimation { animation = IncreaseCoroutine() };
			
			if (_pooled.isUnlocked && !_pooled.isUnlockPlayed) {
				_pooled.isUnlockPlayed = true;
				return new ShopPopupItemSlotAnimation { priority = 1, animation = UnlockCoroutine() };
			}
			
			return default(ShopPopupItemSlotAnimation);
		}
		
		private IEnumerator UnlockCoroutine () {
			Transform t = transform;
			Vector3 scale = Vector3.one;
			float time = 0.25f;
			
			// For a quarter second, the width follows the ease as its fraction runs from 1 to 0.
			// Then the cover is swapped for the content and the width eases back over another
			// quarter second.
			while (time > 0f) {
				scale.x = Easings.easeOutCirc(0f, 1f, time / 0.25f);
				t.localScale = scale;
				yield return null;
				time -= Time.deltaTime;
			}
			
			cover.opacity = 0f;
			opacityController.opacity = 1f;
			time = 0f;
			
			while (time < 0.25f) {
				scale.x = Easings.easeOutCirc(0f, 1f, time / 0.25f);
				t.localScale = scale;
				yield return null;
				time += Time.deltaTime;
			}
			
			t.localScale = Vector3.one;
		}
		
		private IEnumerator IncreaseCoroutine () {
			int from = _currentAmount.Value;
			int to = item.amount;
			amountText.text = from.ToString();
			Color fromColor = Color.white;
			Color toColor = new Color(0.4f, 1f, 0.4f);
			float time = 0f;
			
			while (time < 0.75f) {
				float t = time / 0.75f;
				// pulse rises from 0 to 1 at mid-animation and back, peaking the green tint and
				// the 1.2 unit scale. The count advances linearly, so counting from 4 to 7 shows 5
				// at t = 0.5.
				float pulse = 2f * Mathf.PingPong(t, 0.5f);
				amountText.color = Color.Lerp(fromColor, toColor, Easings.easeInOutQuad(0f, 1f, pulse));
				float s = Easings.easeInOutQuad(1f, 1.2f, pulse);
				amountUnit.scale = new Vector2(s, s);
				int value = from + Mathf.FloorToInt(t * (to - from));
				
				if (value != _currentAmount.Value) {
					amountText.text = value.ToString();
					_currentAmount = value;
				}
				
				yield return null;
				time += Time.deltaTime;
			}
			
			// Clearing the count lets Refresh show the base amount text again.
			_currentAmount = null;
			amountText.text = to.ToString();
			amountText.color = Color.white;
			amountUnit.scale = Vector2.one;
		}
	}
}
