/*
 * Projectile visual that fades in and out through an opacity controller and switches its animator
 * on and off with visibility. Show and Hide flip _visible. Once Start has run, each call replaces
 * any running fade coroutine; before that, they set opacity at once. Start hides the object
 * immediately if it is still invisible.
 */
using System.Collections;
using UnityEngine;

namespace Braveland.Book3 {
	public class HeroHealBoxProjectile : ProjectileBase {
		public PPOpacityController opacityController;
		public Animator animator;
		public float appearTime = 0.5f;
		private bool _visible = false;
		private bool _started = false;
		private IEnumerator _animation = null;
		
		/// <summary>
		/// True only while invisible with a fade coroutine still running, that is, during a
		/// fade-out.
		/// </summary>
		public override bool isHiding {
			get {
				if (_visible)
					return false;
				
				return _animation != null;
			}
		}
		
		public override void Show () {
			if (_visible)
				return;
			
			_visible = true;
			animator.enabled = true;
			
			if (!_started) {
				opacityController.opacity = 1f;
				return;
			}
			
			if (_animation != null)
				StopCoroutine(_animation);
			
			StartCoroutine(_animation = ShowCoroutine());
		}
		
		public override void Hide () {
			if (!_visible)
				return;
			
			_visible = false;
			animator.enabled = false;
			
			if (!_started) {
				opacityController.opacity = 0f;
				return;
			}
			
			if (_animation != null)
				StopCoroutine(_animation);
			
			StartCoroutine(_animation = HideCoroutine());
		}
		
		private IEnumerator HideCoroutine () {
			while (opacityController.opacity > 0f) {
				yield return null;
				// Each fade covers the full opacity range in appearTime seconds, so 0.5 gives two
				// opacity units per second.
				opacityController.opacity -= Time.deltaTime / appearTime;
			}

			_animation = null;
		}
		
		private IEnumerator ShowCoroutine () {
			while (opacityController.opacity < 1f) {
				yield return null;
				opacityController.opacity += Time.deltaTime / appearTime;
			}
			
			_animation = null;
		}
		
		private void Start () {
			_started = true;
			
			if (!_visible) {
				opacityController.opacity = 0f;
				animator.enabled = false;
			}
		}
	}
}
