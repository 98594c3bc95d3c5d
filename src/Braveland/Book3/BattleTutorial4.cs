using Braveland.GameData;
using System.Collections.Generic;
using UnityEngine;

namespace Braveland.Book3
{
  /// <summary>
  /// Гном накладывает заклинание.
  /// </summary>
  public class BattleTutorial4 : BattleTutorialLogic
  {
    public Spell spell;
    public Creature target;

    /// <summary>
    /// Walks the user through casting the spell once enough rage has built up.
    /// </summary>
    public override IEnumerator<BattleTutorialState> Logic()
    {
      // проеряем, что спелл имеется в открытых у пользователя
      var found = false;
      // Empty entries and entries without a spell are ignored. If the spell is not unlocked,
      // nothing is shown.
      foreach(var p in Save.Current.Player.Spells)
      {
        if(p == null || p.Spell == null) continue;
        if(p.Spell.className == spell.className)
        {
          found = true;
          break;
        }
      }
      if(!found) yield break;

      // это должен быть гно
      var player = scene.userPlayer as BattlePlayer;
      if(!player) yield break;

      // ждём пары ходов, пока гнома низя атаковать. Призрак проходит первый ход на расстоянии.
      yield return new WaitForUserState();

      yield return BattleTutorial.Wait(0.5f);

      // выводим первое сообщение: внимание на rage
      var position = scene.rageButton.transform.position;
      var message = scene.ShowTutorialMessage(scene.tutorialMessageWaitPrototype, position, GetMessage("Tutorial3.Mission4.1")) as BattleTutorialMessageCorner;
      message.down = true;
      message.right = true;
      yield return message.WaitTutorial();

      // если у пользователя мало rage, то ждём, пока его станет достаточно
      if(((BattlePlayer)BattleScene.current.userPlayer).courage < spell.rageCost)
      {
        message = scene.ShowTutorialMessage(scene.tutorialMessageWaitPrototype, position, GetMessage("Tutorial3.Mission4.2")) as BattleTutorialMessageCorner;
        message.down = true;
        message.right = true;
        yield return message.WaitTutorial();
      }

      // выводим сообщения-стрелки
      var targetPosition = target.stack.transform.position;
      var rightX = targetPosition.x;
      // Targets within 200 units of the center get a centered bubble. Otherwise the bubble opens
      // to the side the target is on.
      if(Mathf.Abs(rightX) < 200)
      {
        message = scene.ShowTutorialMessageCenter(target.stack.tile, GetMessage("Tutorial3.Mission4.3"));
        yield return message.WaitTutorial();
        message = scene.ShowTutorialMessageCenter(target.stack.tile, GetMessage("Tutorial3.Mission4.4"));
        yield return message.WaitTutorial();
      }
      else
      {
        message = scene.ShowTutorialMessageWait(target.stack.tile, GetMessage("Tutorial3.Mission4.3"));
        message.right = rightX > 0;
        yield return message.WaitTutorial();
        message = scene.ShowTutorialMessageWait(target.stack.tile, GetMessage("Tutorial3.Mission4.4"));
        message.right = rightX > 0;
        yield return message.WaitTutorial();
      }

      // ждём следующего хода, когда появится достаточно rage
      yield return new WaitForUserState() { courage = spell.rageCost };

      yield return BattleTutorial.Wait(0.5f);

      // выводим стрелку на спелл
      message = scene.ShowTutorialMessage(scene.tutorialMessageArrowPrototype, position, GetMessage("Tutorial3.Mission4.5")) as BattleTutorialMessageCorner;
      message.down = true;
      message.right = true;

      // ждём, пока пользователь закроет этот попап
      yield return new WaitForOpenSpellsState();
      message.Close();

      yield return BattleTutorial.Wait(0.5f);

      // выводим сообщение на конкретный спелл
      player.currentSpellsPopup.GetSpellPosition(spell, out position);

      message = scene.ShowTutorialMessage(scene.tutorialMessageWaitPrototype, position, GetMessage("Tutorial3.Mission4.6")) as BattleTutorialMessageCorner;
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessage(scene.tutorialMessageArrowPrototype, position, GetMessage("Tutorial3.Mission4.7")) as BattleTutorialMessageArrow;

      // ждём, пока пользователь откроет нужный нам спелл. Если он откроет других, то мы заставим снова открыть этот и выведем предупреждение на нужный спелл.
      yield return new WaitForSpellSelectState() { spell = this.spell };

      message.Close();

      // если target умер, то подставляем его напарника
      var targetStack = target.stack;
      if(targetStack.isDead)
      {
        foreach(var c in targetStack.player.totalArmy)
        {
          if(!c.isDead)
          {
            targetStack = c;
            break;
          }
        }
      }
      if(!targetStack.isDead)
      {
        // ждём, пока пользователь таргетит куда надо
        message = scene.ShowTutorialMessageArrow(targetStack.tile, GetMessage("Tutorial3.Mission4.8"), true);
        message.right = targetStack.transform.position.x > 0;
        // Waits for the start of the current stack's selection before accepting the cast target.
        yield return BattleTutorial.WaitUntil(scene.currentStack, BattleTutorialPhase.SelectStart);
        yield return BattleTutorial.WaitForUser(BattleTutorialCommand.Action, targetStack.tile, true);
        message.Close();
      }
    }

    /// <summary>
    /// Ждём, пока у пользователя будет хотя бы courage.
    /// </summary>
    private class WaitForUserState : BattleTutorialState
    {
      public int courage;
      public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
      {
        done = scene.currentStack != null && scene.currentStack.player.side == BattlePlayerSide.User && phase == BattleTutorialPhase.SelectStart;
        if(done)
        {
          var p = scene.currentPlayer as BattlePlayer;
          done &= p && p.courage >= courage;
        }
        return false;
      }
    }

    /// <summary>
    /// Ждём, пока пользователь откроет список спеллов.
    /// </summary>
    private class WaitForOpenSpellsState : BattleTutorialState
    {
      /// <summary>
      /// done is true only on SpecialPopupStart; every SelectEnd in between clears the player's
      /// action.
      /// </summary>
      public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
      {
        if(phase == BattleTutorialPhase.SelectEnd) scene.playerAction = BattleScenePlayerAction.None;
        if(phase == BattleTutorialPhase.SpecialPopupStart)
        {
          done = true;
          return false;
        }
        done = false;
        return false;
      }
    }

    /// <summary>
    /// Ждём, пока пользователь выберет нужный спелл.
    /// Если выберет другой спелл, то скипаем до следующего user turn и ждём заново.
    /// </summary>
    private class WaitForSpellSelectState : BattleTutorialState
    {
      public Spell spell;

      public override bool ProcessPhase(BattleScene scene, BattleTutorialPhase phase, out bool done)
      {
        var player = scene.userPlayer as BattlePlayer;
        if(player && phase == BattleTutorialPhase.SpecialPopupEnd)
        {
          if(player.currentSpellsPopup.selectedSpell == null || !player.currentSpellsPopup.selectedSpell.className.StartsWith(spell.className))
          {
            scene.skipPhase = true;
            done = false;
            return false;
          }
          done = true;
          return false;
        }
        done = false;
        return false;
      }
    }
  }
}
