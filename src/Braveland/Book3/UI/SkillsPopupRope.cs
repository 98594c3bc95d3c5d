/*
 * A rope between two slot anchors, whose enabled state is shown at once as full or zero sprite
 * opacity; SkillsPopup sets it and burns it away.
 */
using UnityEngine;

namespace Braveland.Book3.UI
{
    public sealed class SkillsPopupRope : MonoBehaviour
    {
        public GameObject from;
        public GameObject to;

        private PPSprite _sprite;
        /// <summary>
        /// A rope starts enabled, matching a fully visible sprite.
        /// </summary>
        private bool _isEnabled = true;

        public PPSprite sprite
        {
            get
            {
                // The sprite is looked up once and then cached in _sprite.
                if (_sprite)
                    return _sprite;
                return _sprite = GetComponent<PPSprite>();
            }
        }

        public bool isEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                sprite.opacity = _isEnabled ? 1f : 0f;
            }
        }
    }
}
