/*
 * Drives the second tutorial battle. It first finds the user's archer-class stack, then scripts
 * unitClose's stack to move to unitTarget and end its turn. On the archer's next turn it shows a
 * chain of hints anchored on the archer, on unitFar and on unitClose. It finishes with an arrow on
 * unitClose's tile and waits for the user to act on that tile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Braveland.Book3
{
  /// <summary>
  /// Гном атакует заклинателем.
  /// </summary>
  public class BattleTutorial2 : BattleTutorialLogic
  {
    public CreatureMetadata archerType;
    public Creature unitClose;
    public Creature unitFar;
    public FieldTile unitTarget;

    public override IEnumerator<BattleTutorialState> Logic()
    {
      // Находим в армии пользователя заклинателя
      CreatureStack archer = null;
      // Linear search over the user's living stacks; the first match wins.
      for(var i = 0; i < scene.userPlayer.aliveArmy.Count; i++)
      {
        var c = scene.userPlayer.aliveArmy[i];
        // Matching is by class name string, so any stack of the archer's class counts.
        if(c.creature.metadata.className == archerType.className)
        {
          archer = c;
          break;
        }
      }
      // Without an archer there is nothing to teach, so the sequence ends empty.
      if(archer == null) yield break;

      // даём пользователю первый ход
      yield return BattleTutorial.SkipUntil(unitClose.stack);
      // перемещаемся в заранее определённый тайл
      yield return BattleTutorial.Command(BattleTutorialCommand.Move, unitTarget);
      // кончаем ход
      yield return BattleTutorial.Command(BattleTutorialCommand.EndTurn);

      // выводим наши сообщения
      yield return BattleTutorial.SkipUntil(archer, BattleTutorialPhase.SelectStart);
      var message = scene.ShowTutorialMessageWait(archer.tile, GetMessage("Tutorial3.Mission2.1"));
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessageWait(unitFar.stack.tile, GetMessage("Tutorial3.Mission2.2"));
      message.right = true;
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessageCenter(unitClose.stack.tile, GetMessage("Tutorial3.Mission2.3"));
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessageCenter(unitClose.stack.tile, GetMessage("Tutorial3.Mission2.4"));
      yield return message.WaitTutorial();
      // Taken once so the arrow and the awaited action both refer to the same tile.
      var tile = unitClose.stack.tile;
      message = scene.ShowTutorialMessageArrow(tile, GetMessage("Tutorial3.Mission2.5"));
      message.right = true;

      // ждём первого шага пользователя: need close distanct attack
      yield return BattleTutorial.WaitForUser(BattleTutorialCommand.Action, tile, true);
      // Closed only after the user has acted on the marked tile.
      message.Close();
    }
  }
}
