/*
 * This book's courage button. It tracks whether the user player's hero is dead or skipping its
 * turn, and that state picks the help text, the icon and status sprites, and what a press does.
 * With the hero unable to act, the count is hidden, the icon goes grey, and a press shows an alert
 * routine. Otherwise ProcessSpecialButton returns null, and BattlePlayer opens its spell popup.
 * When the user player is not this book's BattlePlayer, both flags stay false.
 */
using System.Collections;
using LitJson;
using PPTech;
using UnityEngine;

namespace Braveland.Book3
{
	public class RageButton : global::RageButton
	{
		public PPSprite statusSprite;
		public PPSprite iconSprite;
		public PPSprite underlaySprite;
		public PPTextMesh countTextMesh;
		
		private bool _heroDead;
		private bool _heroDisabled;
		
		public override void UpdatePlayer(global::BattlePlayer player)
		{
			var pirate = BattleScene.current.userPlayer as BattlePlayer;
			// A missing hero counts as dead. The flags are set before the base update so they are
			// current when it runs.
			_heroDead = pirate && (!pirate.hero || pirate.hero.isDead);
			_heroDisabled = pirate && pirate.hero && pirate.hero.GetEffectiveAttributes().custom.Bool("skipTurn");
			base.UpdatePlayer(player);
		}
		
		public override void GetHelp(out string prefix, out PPSpriteBundle bundle, out string sprite)
		{
			bundle = iconSprite.spriteBundle;
			
			// Dead wins over disabled, both here and in Refresh.
			if (_heroDead)
			{
				prefix = "Popups.CourageDead";
				sprite = "hero_dead";
			}
			else if (_heroDisabled)
			{
				prefix = "Popups.CourageDisabled";
				sprite = "hero_disable";
			}
			else
			{
				prefix = "Popups.Courage";
				sprite = iconSprite.startSprite;
			}
		}
		
		protected override void Refresh()
		{
			base.Refresh();
			
			// Hides the waiter whenever the hero cannot act.
			if (_heroDead || _heroDisabled)
				waiter.opacity = 0;
			
			if (_heroDead)
			{
				statusSprite.opacity = 1f;
				statusSprite.Play("hero_dead");
				countTextMesh.opacity = 0f;
				underlaySprite.opacity = 0f;
				iconSprite.Play("spirit_icon_arena_bw");
			}
			else if (_heroDisabled)
			{
				statusSprite.opacity = 1f;
				statusSprite.Play("hero_disable");
				countTextMesh.opacity = 0f;
				underlaySprite.opacity = 0f;
				iconSprite.Play("spirit_icon_arena_bw");
			}
			else
			{
				statusSprite.opacity = 0f;
				countTextMesh.opacity = 1f;
				underlaySprite.opacity = 1f;
				iconSprite.Play(iconSprite.startSprite);
			}
		}
		
		public IEnumerator ProcessSpecialButton(WaitingForPlayerActionState state)
		{
			// Returns null when the hero can act, which tells the caller to open the spell popup.
			if (!_heroDead && !_heroDisabled)
				return null;
			
			return ProcessSpecialButtonInternal(state);
		}
		
		private IEnumerator ProcessSpecialButtonInternal(WaitingForPlayerActionState state)
		{
			AlertPopup popup = AlertPopup.Create(20f, Localization.GetMessage(_heroDead ? "Popups.CourageDead.Text" : "Popups.CourageDisabled.Text"));
			// Waits until the alert is dismissed and destroyed.
			while (popup)
				yield return null;
		}
	}
}
