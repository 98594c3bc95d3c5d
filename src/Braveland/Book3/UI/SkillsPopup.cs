/*
 * Builds and runs the skill tree popup, in which each skill slot is placed over a container child
 * whose name matches a skill table Id, and ropes connect pairs of slots. OnConfigure creates the
 * slots and ropes and, the first time the courage branch is enabled, prepares an unlock animation.
 * OnAppear then either plays AnimateUnlock or goes straight to StartLogic, and StartLogic binds
 * the handlers, so no tap is handled before the animation ends. Tapping a slot opens a tooltip,
 * and its learn button spends points, saves, and calls Refresh(true) to animate slot and rope
 * changes. While _locked is set, every handler ignores input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PPTech;
using LitJson;

namespace Braveland.Book3.UI
{
    public class SkillsPopup : Popup
    {
        public const string TutorialId = "skills";
        public const string EnableCourageBranchAnimated = "enableCourageBranchAnimated";

        public UnityEngine.Transform slotsContainer;
        public UnityEngine.Transform ropesContainer;
        public SkillsPopupSlot slotPrototype;
        public SkillTooltip tooltipPrototype;
        public UnityEngine.GameObject learnEffectPrototype;
        public UnityEngine.Animator unlockAnimationPrototype;
        public PPButtonBase okButton;
        public PPButtonBase armyButton;
        public PPButtonBase heroButton;
        public PPTextMesh starsText;
        public PPOpacityController[] tutorialArrows;
        public UnityEngine.Material burnMaterial;

        /// <summary>
        /// Read-only bookkeeping shared by the handlers: _locked blocks input once another popup is
        /// being opened, _tooltip is the single open tooltip, and _animateSlots is non-null only
        /// between OnConfigure and the end of AnimateUnlock.
        /// </summary>
        private SkillsPopupRope[] _ropes;
        private List<SkillsPopupSlot> _slots;
        private bool _locked;
        private Tooltip _tooltip;
        private List<SkillsPopupSlot> _animateSlots;
        private bool _tutorialMode;
        private BattleTutorialMessage _tutorialMsg;

        protected override void OnConfigure()
        {
            var variables = Braveland.GameData.Save.Current.Variables;
            var skills = GameData.Tables.Skills;
            _slots = new List<SkillsPopupSlot>(slotsContainer.childCount);
            // Children are walked from last to first, so _slots holds them in reverse child order;
            // a child whose name matches no skill Id gets no slot.
            for (int i = slotsContainer.childCount - 1; i >= 0; i--)
            {
                var child = slotsContainer.GetChild(i);
                var id = child.name;
                for (int j = 0; j < skills.Length; j++)
                {
                    var info = skills[j];
                    if (info.Id == id)
                    {
                        var pos = child.position;
                        // Lowering z by one puts the slot at a different depth from its anchor
                        // child.
                        pos.z--;
                        var item = UnityEngine.Object.Instantiate(
                            slotPrototype, pos, UnityEngine.Quaternion.identity);
                        item.transform.parent = child;
                        item.id = id;
                        // The table position is stored so later lookups index
                        // GameData.Tables.Skills directly instead of searching by id.
                        item.index = j;
                        // Chains the slot's opacity to the popup's, so fading the popup also fades
                        // every slot.
                        item.opacityController.opacityController = opacityController;
                        item.Configure();
                        item.gameObject.SetActive(true);
                        _slots.Add(item);
                        break;
                    }
                }
            }
            _ropes = ropesContainer.GetComponentsInChildren<SkillsPopupRope>();
            // Runs before the courage check, so isLocked on each slot is already computed when the
            // loop below reads it.
            Refresh(false);

            if (variables.Data.Bool(GameData.Tables.EnableCourageBranch) &&
                !variables.Data.Bool(EnableCourageBranchAnimated))
            {
                // The flag is set before the animation plays, so the unlock sequence is prepared
                // at most once per save.
                variables.Data[EnableCourageBranchAnimated] = true;
                
                _animateSlots = new List<SkillsPopupSlot>(6);
                for (int i = 0; i < _slots.Count; i++)
                {
                    if (GameData.Tables.Skills[_slots[i].index].Group == GameData.Tables.CourageBranchGroup)
                    {
                        SkillsPopupSlot slot = _slots[i];
                        // Slots locked by a variable or a sibling choice are left out and keep the
                        // look Refresh gave them.
                        if (slot.isLocked)
                            continue;
                        
                        // The slot is shown covered and its cost hidden until AnimateSlot removes
                        // the cover.
                        slot.icon.Play("zaglushka");
                        slot.icon.opacity = 1f;
                        slot.cost.opacity = 0f;
                        
                        _animateSlots.Add(slot);
                    }
                }
            }
        }

        protected override void OnOpen()
        {
            Braveland.GameData.Save.Current.Player.NotifyHero = false;
        }

        protected override void OnAppear()
        {
            // A non-null _animateSlots means OnConfigure queued an unlock sequence, and StartLogic
            // runs only after that sequence ends.
            if (_animateSlots != null)
                StartCoroutine(AnimateUnlock());
            else
                StartLogic();
        }

        /// <summary>
        /// Plays one falling unlock animation over a slot after a random delay, then restores the
        /// slot's normal icon.
        /// </summary>
        private IEnumerator AnimateSlot(SkillsPopupSlot slot)
        {
            var target = slot.transform;
            var pos = target.position;
            var animator = UnityEngine.Object.Instantiate(
                unlockAnimationPrototype, pos, UnityEngine.Quaternion.identity);
            // The animator is made a sibling of the slot under the named anchor child, not a child
            // of the slot.
            animator.transform.parent = target.parent;
            animator.GetComponent<PPOpacityController>().opacityController = opacityController;
            animator.gameObject.SetActive(true);
            int endStateHash = UnityEngine.Animator.StringToHash("Base.End");

            // A random delay of 0 to 0.5 seconds staggers the slots, so they do not all fall in
            // the same frame.
            float time = UnityEngine.Random.Range(0f, 0.5f);
            while (time > 0)
            {
                yield return null;
                time -= UnityEngine.Time.deltaTime;
            }
            
            animator.Play("Fall");
            // The cover icon is cleared while the fall animation plays over it.
            slot.icon.Play(null);
            
            // Waits until the animator reaches the state whose full path is Base.End.
            while (animator.GetCurrentAnimatorStateInfo(0).nameHash != endStateHash)
            {
                yield return null;
            }
            UnityEngine.Object.Destroy(animator.gameObject);
            // A slot that is already learned gets the gold frame back; any other slot shows no
            // frame.
            slot.icon.Play(slot.isAcquired ? "frame_gold" : null);
        }

        /// <summary>
        /// Runs every AnimateSlot routine by hand in the same frame loop, then fades in the cost of
        /// the slots that can be learned, and finally starts the normal popup logic.
        /// </summary>
        private IEnumerator AnimateUnlock()
        {
            var routines = new IEnumerator[_animateSlots.Count];
            for (int i = 0; i < _animateSlots.Count; i++)
            {
                routines[i] = AnimateSlot(_animateSlots[i]);
            }
            
            int count = routines.Length;
            while (count > 0)
            {
                // When a routine finishes, it is swapped with the last live one and count shrinks.
                // Because the loop runs downward, the routine swapped in from count-1 has already
                // been advanced this frame and is not advanced twice. For example, with 3
                // routines, if routine 0 ends, routine 2 moves to index 0 and count becomes 2.
                for (int i = count - 1; i >= 0; i--)
                {
                    if (!routines[i].MoveNext())
                    {
                        var t = routines[count - 1];
                        routines[count - 1] = routines[i];
                        routines[i] = t;
                        count--;
                    }
                }

                yield return null;
            }
            Array.Clear(routines, 0, routines.Length);
            routines = null;

            // Only slots that can be learned now keep their cost label; the others stay hidden.
            for (int i = _animateSlots.Count - 1; i >= 0; i--)
            {
                if (!_animateSlots[i].isAvailable)
                {
                    _animateSlots.RemoveAt(i);
                }
            }

            float time = 0f;
            while (time < 0.2f)
            {
                for (int i = _animateSlots.Count - 1; i >= 0; i--)
                {
                    // The cost fades in linearly over 0.2 seconds; at time 0.1 the opacity is 0.5.
                    _animateSlots[i].cost.opacity = time / 0.2f;
                }
                yield return null;
                time += UnityEngine.Time.deltaTime;
            }
            // Sets full opacity after the loop, because time can pass 0.2 between frames before
            // the value 1 is reached.
            for (int i = _animateSlots.Count - 1; i >= 0; i--)
            {
                _animateSlots[i].cost.opacity = 1f;
            }

            _animateSlots.Clear();
            _animateSlots = null;
            StartLogic();
        }

        private void StartLogic()
        {
            okButton.Tap = OnCloseTap;
            heroButton.Tap = OnHeaderTabTap;
            armyButton.Tap = OnHeaderTabTap;

            var save = Braveland.GameData.Save.Current;
            var player = GameData.Player.Current;
            // The tutorial runs only when tutorials are enabled, this one is not yet completed,
            // and the player has points but no skills yet.
            if (!save.Progress.disableTutorial &&
                !save.Progress.completedTutorials.Contains(TutorialId) &&
                player.AvailableSkillPoints > 0 && player.Skills.Count == 0)
            {
                StartTutorial();
            }
            else
            {
                for (int i = 0; i < _slots.Count; i++)
                {
                    _slots[i].button.Tap = OnSlotTap;
                }
                // Started by name so that StopCoroutine("CheckTooltips") in OnClose can stop it.
                StartCoroutine("CheckTooltips");
            }
        }

        /// <summary>
        /// Only the ok, hero and army buttons are disabled; slot taps stay unbound until
        /// TutorialCoroutine binds them.
        /// </summary>
        private void StartTutorial()
        {
            _tutorialMode = true;
            okButton.ShouldReceiveInput = false;
            heroButton.ShouldReceiveInput = false;
            armyButton.ShouldReceiveInput = false;
            StartCoroutine(TutorialCoroutine());
        }

        /// <summary>
        /// Marks the tutorial as completed and stores the save at once, then gives input back to
        /// the header buttons and closes the second tutorial message.
        /// </summary>
        private void StopTutorial()
        {
            var save = Braveland.GameData.Save.Current;
            save.Progress.completedTutorials.Add(TutorialId);
            save.Store();

            _tutorialMode = false;
            okButton.ShouldReceiveInput = true;
            heroButton.ShouldReceiveInput = true;
            armyButton.ShouldReceiveInput = true;

            if (_tutorialMsg)
            {
                _tutorialMsg.Close();
                _tutorialMsg = null;
            }
        }

        /// <summary>
        /// Shows a first message for three seconds after it becomes visible, then a second message
        /// with the arrows attached. After another half second it binds the slot taps and starts
        /// the tooltip checker, the same end state StartLogic reaches without the tutorial.
        /// </summary>
        private IEnumerator TutorialCoroutine()
        {
            var pos = transform.position;
            // The message is placed 100 units above the popup and 4.5 units lower on z.
            pos.y += 100f;
            pos.z -= 4.5f;
            var msg = UnityEngine.Object.Instantiate(
                WorldMap.current.tutorialMessagePrototype, pos, UnityEngine.Quaternion.identity);
            msg.text = Localization.GetMessage("Tutorial3.Skills.1");
            while (!msg.isVisible)
            {
                yield return null;
            }

            yield return new UnityEngine.WaitForSeconds(3);

            msg.Close();
            _tutorialMsg = UnityEngine.Object.Instantiate(
                WorldMap.current.tutorialMessagePrototype, pos, UnityEngine.Quaternion.identity);
            _tutorialMsg.text = Localization.GetMessage("Tutorial3.Skills.2");
            for (int i = 0; i < tutorialArrows.Length; i++)
            {
                // The arrows are moved under the message and share its opacity, so they appear and
                // fade with it.
                tutorialArrows[i].transform.parent = _tutorialMsg.transform;
                tutorialArrows[i].opacityController = _tutorialMsg.opacityController;
                tutorialArrows[i].gameObject.SetActive(true);
            }
            // After this the popup holds no references to the arrows, which now belong to the
            // message.
            tutorialArrows = new PPOpacityController[0];
            yield return new UnityEngine.WaitForSeconds(0.5f);

            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].button.Tap = OnSlotTap;
            }
            StartCoroutine("CheckTooltips");
        }

        /// <summary>
        /// Unbinds every handler, stops the tooltip checker, and closes any open tooltip.
        /// </summary>
        protected override void OnClose()
        {
            okButton.Tap = null;
            armyButton.Tap = null;
            heroButton.Tap = null;
            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].button.Tap = null;
            }
            StopCoroutine("CheckTooltips");
            if (_tooltip)
            {
                _tooltip.Close();
                _tooltip = null;
            }
        }

        /* Handlers */

        private void OnSlotTap(PPButtonBase button)
        {
            // Taps are ignored once OnHeaderTabTap has started opening another popup.
            if (_locked)
                return;

            if (_tutorialMode)
            {
                // The first slot tap during the tutorial ends it, before the tooltip is shown.
                StopTutorial();
            }
            
            if (_tooltip)
            {
                _tooltip.Close();
                _tooltip = null;
            }
            var player = GameData.Player.Current;
            var skills = GameData.Tables.Skills;
            var slot = (SkillsPopupSlot) button.ComponentReference;
            // A locked slot shows no tooltip at all.
            if (slot.isLocked)
                return;
            
            // Compares points with cost only; prerequisites are checked separately through
            // isAvailable.
            bool available = player.AvailableSkillPoints >= skills[slot.index].Cost;
            var pos = slot.transform.position;
            pos.z -= 3f;
            var tooltip = UnityEngine.Object.Instantiate(
                tooltipPrototype, pos, UnityEngine.Quaternion.identity);
            tooltip.title = Localization.GetMessage("PirateSkills." + slot.id + ".Title");
            tooltip.text = Localization.GetMessage("PirateSkills." + slot.id + ".Description");
            // The message follows a fixed priority: already learned, then missing prerequisite,
            // then too few points. The learn button is wired only when none of these applies.
            if (slot.isAcquired)
            {
                tooltip.message = Localization.GetMessage("PirateSkills.AlreadyLearned");
            }
            else if (!slot.isAvailable)
            {
                tooltip.message = Localization.GetMessage("PirateSkills.PreviousRequired");
            }
            else if (!available)
            {
                tooltip.message = Localization.GetMessage("PirateSkills.NotEnoughPoints");
            }
            else
            {
                // The tooltip's button carries both the tooltip object and the slot, so OnLearnTap
                // can close the one and learn the other.
                tooltip.button.ObjectReference = tooltip.gameObject;
                tooltip.button.ComponentReference = slot;
                tooltip.button.Tap = OnLearnTap;
            }
            // The cost is shown in every case, including for learned skills.
            tooltip.cost = GameData.Tables.Skills[slot.index].Cost;
            tooltip.gameObject.SetActive(true);
            _tooltip = tooltip;
        }

        /// <summary>
        /// Learns the slot's skill after checking again for ownership, prerequisite and points,
        /// because the state may have changed since the tooltip opened.
        /// </summary>
        private void OnLearnTap(PPButtonBase button)
        {
            var tooltip = button.ObjectReference.GetComponent<Tooltip>();
            // The tooltip is closed only if it is still the current one, and it is closed even
            // when the popup is locked.
            if (_tooltip == tooltip)
            {
                _tooltip.Close();
                _tooltip = null;
            }
            if (_locked)
                return;

            var slot = (SkillsPopupSlot)button.ComponentReference;
            var player = GameData.Player.Current;
            var skills = GameData.Tables.Skills;
            if (player.Skills.Contains(skills[slot.index].Id))
                return;
            
            if (!slot.isAvailable)
                return;
            
            if (player.AvailableSkillPoints < skills[slot.index].Cost)
                return;

            // The effect, the cost deduction and the save store happen only when Add reports that
            // the skill was added.
            if (player.Skills.Add(skills[slot.index].Id))
            {
                var action = skills[slot.index].OnAchieve;
                if (action != null)
                {
                    action(player);
                }
                // Points are deducted after the OnAchieve action runs.
                player.AvailableSkillPoints -= skills[slot.index].Cost;
                Braveland.GameData.Save.Current.Store();
                var pos = slot.transform.position;
                pos.z -= 3f;
                UnityEngine.Object.Instantiate(learnEffectPrototype, pos, UnityEngine.Quaternion.identity);
                // The animated refresh lets the slots and ropes play the changes this purchase
                // causes. For example, learning a tier 2 skill finally locks the other tier 2
                // skills of its group, and the ropes to them burn away.
                Refresh(true);
            }
        }

        /// <summary>
        /// The button's ComponentReference holds a popup prototype. This popup stays locked for the
        /// rest of its life, moves 5 units back on z while the new one opens at its position, and
        /// closes once the new one is visible.
        /// </summary>
        private void OnHeaderTabTap(PPButtonBase button)
        {
            if (_locked)
                return;

            _locked = true;
            var popup = (Popup) UnityEngine.Object.Instantiate(
                button.ComponentReference, transform.position, UnityEngine.Quaternion.identity);
            transform.Translate(0f, 0f, 5f);
            popup.gameObject.SetActive(true);
            StartCoroutine(WaitForPopup(popup));
        }

        private void OnCloseTap(PPButtonBase button)
        {
            if (_locked)
                return;
     
            Close(button);
        }

        /// <summary>
        /// Polls the touches every frame and closes the open tooltip as soon as any touch is
        /// released.
        /// </summary>
        private IEnumerator CheckTooltips()
        {
            while (true)
            {
                if (_tooltip)
                {
                    var touches = touchLayer.Touches;
                    for (var i = 0; i < touches.Count; i++)
                    {
                        if (touches[i].State == PPTouchState.Up)
                        {
                            _tooltip.Close();
                            _tooltip = null;
                            break;
                        }
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Waits at least one frame, then until the new popup is visible, before closing this one
        /// without a button.
        /// </summary>
        private IEnumerator WaitForPopup(Popup popup)
        {
            do
            {
                yield return null;
            } while (!popup.isVisible);
            Close(null);
        }

        /// <summary>
        /// Updates the points label and every slot, then enables each rope only while neither end
        /// slot is finally locked.
        /// </summary>
        private void Refresh(bool animated)
        {
            starsText.text = GameData.Player.Current.AvailableSkillPoints.ToString();

            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].Refresh(animated);
            }

            for (int i = 0; i < _ropes.Length; i++)
            {
                var rope = _ropes[i];
                bool wasEnabled = rope.isEnabled;

                // Each rope end is a slot anchor, and the slot is found among that anchor's
                // children.
                var from = rope.from.GetComponentInChildren<SkillsPopupSlot>();
                var to = rope.to.GetComponentInChildren<SkillsPopupSlot>();
                rope.isEnabled = !from.isFinallyLocked && !to.isFinallyLocked;

                // A rope burns only during an animated refresh, and only when it changed from
                // enabled to disabled.
                if (animated && !rope.isEnabled && rope.isEnabled != wasEnabled)
                {
                    StartCoroutine(BurnRope(rope.sprite));
                }
            }
        }
        
        /// <summary>
        /// Fades a rope out over 1.5 seconds using the burn material, then restores the previous
        /// material.
        /// </summary>
        private IEnumerator BurnRope(PPSprite sprite) 
        {
            sprite.PushMaterial(burnMaterial, true);

            float time = 1.5f;
            while (time > 0)
            {
                // The eased value is written every frame, overriding the zero opacity the
                // isEnabled setter already applied. With 0.75 seconds left, the progress passed in
                // is 0.5.
                sprite.opacity = Easings.easeOutQuad(1f, 0f, 1f - time / 1.5f);
                yield return null;
                time -= UnityEngine.Time.deltaTime;
            }
            sprite.opacity = 0f;
            sprite.PopMaterial();
        }
    }
}
