/*
 * Plays one copy of an animation on every target tile as a single animation. The clones are
 * created lazily, on the first read of loadedAnimations, one per entry in targets, parented under
 * parentTransform at parentOffset. After that the array is cached, so tiles added to targets later
 * are ignored. Play, Stop, SetAnimationSequence and ReleaseAnimationSequence forward to every
 * clone, and therefore trigger creation. currentEvent, isFinished and SetOwner only look at clones
 * that already exist.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Braveland.Book3
{
    public class Mission_H0_1_Lightnings : AnimationBase
    {
        public AnimationBase animation;
        public Transform parentTransform;
        public Vector3 parentOffset;

        private AnimationBase[] _loadedAnimations;

        public Mission_H0_1_Lightnings()
        {
            // The list starts empty; callers fill it through the getter before the animation first
            // plays.
            targets = new List<FieldTile>();
        }

        public List<FieldTile> targets { get; private set; }

        public AnimationBase[] loadedAnimations
        {
            get
            {
                if(_loadedAnimations == null)
                {
                    // The size is fixed from targets.Count at this moment; for example, three
                    // tiles give three clones.
                    _loadedAnimations = new AnimationBase[targets.Count];
                    for(var i = 0; i < targets.Count; i++)
                    {
                        var a = AnimationBase.GetAnimation(animation);
                        a.SetTarget(targets[i]);

                        var t = a.transform;
                        // Clones are named "ani 0", "ani 1" and so on, by target index.
                        t.gameObject.name = "ani " + i;
                        t.parent = parentTransform;
                        t.localPosition = parentOffset;

                        _loadedAnimations[i] = a;
                    }
                }
                return _loadedAnimations;
            }
        }

        public override string currentEvent
        {
            get
            {
                // No clones yet means no event, and clones are not created just to check.
                if(_loadedAnimations == null) return null;

                for(var i = 0; i < _loadedAnimations.Length; i++)
                {
                    var ev = _loadedAnimations[i].currentEvent;
                    // The first clone, in target order, with a non-empty event decides the result.
                    if(!string.IsNullOrEmpty(ev)) return ev;
                }
                return null;
            }
        }

        public override bool isFinished
        {
            get
            {
                // Before any clone exists the animation counts as finished.
                if(_loadedAnimations == null) return true;

                for(var i = 0; i < _loadedAnimations.Length; i++)
                {
                    // Example: with three clones, two finished and one still running, this returns
                    // false.
                    if(!_loadedAnimations[i].isFinished) return false;
                }
                return true;
            }
        }

        public override void Play()
        {
            for(var i = 0; i < loadedAnimations.Length; i++)
            {
                loadedAnimations[i].Play();
            }
        }

        public override void Stop()
        {
            for(var i = 0; i < loadedAnimations.Length; i++)
            {
                loadedAnimations[i].Stop();
            }
        }

        public override void SetAnimationSequence(AnimationSequence animationSequence)
        {
            for(var i = 0; i < loadedAnimations.Length; i++)
            {
                loadedAnimations[i].SetAnimationSequence(animationSequence);
            }
        }

        public override void ReleaseAnimationSequence(AnimationSequence animationSequence)
        {
            for(var i = 0; i < loadedAnimations.Length; i++)
            {
                loadedAnimations[i].ReleaseAnimationSequence(animationSequence);
            }
        }

        public override void SetOwner(CreatureStack stack)
        {
            base.SetOwner(stack);

            // Only existing clones are updated; clones created later do not receive this owner.
            if(_loadedAnimations != null)
            {
                for(var i = 0; i < _loadedAnimations.Length; i++)
                {
                    _loadedAnimations[i].SetOwner(stack);
                }
            }
        }
    }
}
