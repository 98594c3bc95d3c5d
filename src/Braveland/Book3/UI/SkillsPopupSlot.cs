/*
 * A single skill slot that works out its state from the skill table, the player's skills and the
 * save variables, then shows that state with an icon and a cost label. Refresh computes four flags
 * in order: acquired, finally locked (another skill of the same group and tier is owned), locked,
 * and available (the prerequisite tier is owned). It then animates whichever state is new and
 * stops any animation still running, so at most one runs at a time.
 */
using System;
using System.Collections;
using PPTech;
using LitJson;
using UnityEngine;

namespace Braveland.Book3.UI
{
    public sealed class SkillsPopupSlot : MonoBehaviour
    {
        public PPSprite icon;
        public PPSpriteButton button;
        public PPOpacityController opacityController;
        public PPOpacityController cost;
        public PPTextMesh costText;

        [NonSerialized]
        public string id;
        [NonSerialized]
        public int index;

        public bool isAcquired { get; private set; }
        public bool isLocked { get; private set; }
        public bool isFinallyLocked { get; private set; }
        public bool isAvailable { get; private set; }
        /// <summary>
        /// The animation currently running, if any, kept so a later Refresh can stop it.
        /// </summary>
        private IEnumerator _coroutine;

        public void Configure()
        {
            var skills = GameData.Tables.Skills;
            costText.text = skills[index].Cost.ToString();
        }

        public void Refresh(bool animated)
        {
            // The previous flags decide whether a state is new and should be animated; on the
            // first Refresh they are all false.
            bool acquiredWas = isAcquired;
            bool lockedWas = isLocked;
            bool availableWas = isAvailable;
            isAcquired = GameData.Player.Current.Skills.Contains(id);
            isFinallyLocked = !isAcquired && CalcFinallyLocked();
            // An acquired skill is never locked, so a learned skill stays shown as learned even
            // when its gating variable is unset.
            isLocked = isFinallyLocked || (!isAcquired && CalcLocked());
            isAvailable = !isLocked && CalcAvailable();
            // Resets scale and opacity so an interrupted LockCoroutine does not leave the icon
            // half scaled or half faded.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
                icon.scale = Vector2.one;
                icon.opacity = 1f;
            }
            if (isAcquired)
            {
                icon.Play("frame_gold");
               
                // A newly learned skill fades its cost from the current opacity down to zero.
                if (animated && !acquiredWas)
                {
                    StartCoroutine(_coroutine = CostCoroutine(0f));
                }
                else
                {
                    cost.opacity = 0f;
                }
            }
            else if (isLocked)
            {
                if (animated && !lockedWas)
                {
                    StartCoroutine(_coroutine = LockCoroutine());
                }
                else
                {
                    icon.Play("zaglushka");
                    cost.opacity = 0f;
                }
            }
            else if (isAvailable)
            {
                icon.Play(null);
                
                if (animated && !availableWas)
                {
                    StartCoroutine(_coroutine = CostCoroutine(1f));
                }
                else
                {
                    cost.opacity = 1f;
                }
            }
            else
            {
                icon.Play(null);
                cost.opacity = 0f;
            }
        }
        
        /// <summary>
        /// Moves the cost opacity linearly from its current value to the target over 0.5 seconds;
        /// from 0 toward 1, at time 0.25 the opacity is 0.5.
        /// </summary>
        private IEnumerator CostCoroutine(float target)
        {
            float start = cost.opacity;
            float time = 0;
            while (time < 0.5f)
            {
                float t = time / 0.5f;
                cost.opacity = Mathf.Lerp(start, target, t);
                yield return null;
                time += UnityEngine.Time.deltaTime;
            }
            cost.opacity = target;
            _coroutine = null;
        }

        /// <summary>
        /// Shows the cover icon shrinking from twice its size to normal while fading in, and fades
        /// the cost out, all over 0.5 seconds.
        /// </summary>
        private IEnumerator LockCoroutine()
        {
            var startScale = new Vector2(2f, 2f);
            float startCost = cost.opacity;
            icon.Play("zaglushka");
            float time = 0;
            while (time < 0.5f)
            {
                float t = time / 0.5f;
                icon.scale = Vector2.Lerp(startScale, Vector2.one, t);
                icon.opacity = t;
                cost.opacity = Mathf.Lerp(startCost, 0f, t);
                yield return null;
                time += UnityEngine.Time.deltaTime;
            }
            icon.scale = Vector2.one;
            icon.opacity = 1f;
            cost.opacity = 0f;
            _coroutine = null;
        }
        
        /// <summary>
        /// Skills of one group and tier exclude each other: owning any other skill with the same
        /// group and tier finally locks this one.
        /// </summary>
        private bool CalcFinallyLocked()
        {
            var skills = GameData.Tables.Skills;
            var player = GameData.Player.Current;
            int group = skills[index].Group;
            int tier = skills[index].Tier;
            for (int i = 0; i < skills.Length; i++)
            {
                if (i == index)
                    continue;
                var skill = skills[i];
                if (skill.Group == group &&
                    skill.Tier == tier &&
                    player.Skills.Contains(skill.Id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A skill that names a save variable stays locked until that variable is true; an empty or
        /// null name never locks it.
        /// </summary>
        private bool CalcLocked()
        {
            var skills = GameData.Tables.Skills;
            var variables = Braveland.GameData.Save.Current.Variables;
            if (!String.IsNullOrEmpty(skills[index].Variable) &&
                !variables.Data.Bool(skills[index].Variable))
            {
                return true;
            }
            return false;
        }

        private bool CalcAvailable()
        {
            var skills = GameData.Tables.Skills;
            // Tier 1 is always available. A higher tier needs any owned skill one tier lower in
            // the same group.
            int previousTier = skills[index].Tier - 1;
            if (previousTier < 1)
                return true;

            var player = GameData.Player.Current;
            int group = skills[index].Group;
            for (int i = 0; i < skills.Length; i++)
            {
                var skill = skills[i];
                if (skill.Group == group &&
                    skill.Tier == previousTier &&
                    player.Skills.Contains(skill.Id))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
