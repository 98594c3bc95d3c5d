/*
 * Shows the blessing and curse icons for the current player and updates them whenever the player's
 * global effect changes. When both are shown, the blessing sits at the origin and the curse moves
 * to its position set in the scene; when only the curse is shown, it takes the origin.
 */
using System;
using UnityEngine;

namespace Braveland.Book3.UI
{
    public class WorldMapGlobalEffectIcons : MonoBehaviour
    {
        public PPOpacityController blessing;
        public PPOpacityController curse;

        [NonSerialized] 
        private bool _started;
        [NonSerialized] 
        private bool _attached;
        [NonSerialized] 
        private Vector3 _secondPos;

        private void Start()
        {
            // Unity calls OnEnable before the first Start, so Start makes the first subscription
            // and OnEnable only subscribes again after a disable.
            if (_started)
                return;
            _started = true;
            // The curse's starting local position is kept as the second icon slot.
            _secondPos = curse.transform.localPosition;
            GameData.Player.Current.GlobalEffectChanged += HandleGlobalEffectChanged;
            _attached = true;
            // Called once directly so the icons match the current state before any change event
            // arrives.
            HandleGlobalEffectChanged(null, null);
        }

        private void OnEnable()
        {
            if (_started && !_attached)
            {
                GameData.Player.Current.GlobalEffectChanged += HandleGlobalEffectChanged;
                _attached = true;
            }
        }

        /// <summary>
        /// Unsubscribing while disabled stops a hidden component from reacting to events, and
        /// _attached stops it unsubscribing twice.
        /// </summary>
        private void OnDisable()
        {
            if (_attached)
            {
                GameData.Player.Current.GlobalEffectChanged -= HandleGlobalEffectChanged;
                _attached = false;
            }
        }

        private void HandleGlobalEffectChanged(object sender, EventArgs e)
        {
            var player = GameData.Player.Current;
            bool blessingExists = false;
            if (player.HasBlessing)
            {
                blessing.opacity = 1f;
                blessing.transform.localPosition = Vector3.zero;
                blessingExists = true;
            }
            else
            {
                blessing.opacity = 0f;
            }

            if (player.HasCurse)
            {
                curse.opacity = 1f;
                curse.transform.localPosition = blessingExists ? _secondPos : Vector3.zero;
            }
            else
            {
                curse.opacity = 0f;
            }
        }
    }
}
