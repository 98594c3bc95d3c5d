/*
 * Drives the third tutorial battle. It finds the user's archer-class stack the same way as
 * BattleTutorial2, and skips everything if that stack's first special action is locked. On the
 * archer's turn it points at the special button and waits for the user to select the special. It
 * then points at the enemy's tile and waits for an action there. After the enemy's turn, one more
 * note appears at the special button when the archer is next selected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Braveland.Book3
{
  /// <summary>
  /// Заклинатель гнома делает выстрел в спину.
  /// </summary>
  public class BattleTutorial3 : BattleTutorialLogic
  {
    public CreatureMetadata archerType;
    public Creature enemy;

    public override IEnumerator<BattleTutorialState> Logic()
    {
      // Находим в армии пользователя заклинателя
      CreatureStack archer = null;
      for(var i = 0; i < scene.userPlayer.aliveArmy.Count; i++)
      {
        var c = scene.userPlayer.aliveArmy[i];
        if(c.creature.metadata.className == archerType.className)
        {
          archer = c;
          break;
        }
      }
      // The tutorial requires the first special action to be available, since the following steps
      // ask the user to use it.
      if(archer == null || archer.creature.specialActions[0].isLocked) yield break;

      // даём пользователю первый ход
      yield return BattleTutorial.SkipUntil(archer, BattleTutorialPhase.SelectStart);
      // A one-second pause after the turn starts, before the first hint appears.
      yield return BattleTutorial.Wait(1.0f);

      // выводим наши сообщения
      var message = scene.ShowTutorialMessage(scene.tutorialMessageWaitPrototype, scene.specialButton.transform.position, GetMessage("Tutorial3.Mission3.1")) as BattleTutorialMessageCorner;
      message.down = true;
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessage(scene.tutorialMessageArrowPrototype, scene.specialButton.transform.position, GetMessage("Tutorial3.Mission3.2")) as BattleTutorialMessageCorner;
      message.down = true;
      // No tile is passed, because selecting the special is a button press, not a field target.
      yield return BattleTutorial.WaitForUser(BattleTutorialCommand.SelectSpecial, null, false);
      message.Close();
      message = scene.ShowTutorialMessageArrow(enemy.stack.tile, GetMessage("Tutorial3.Mission3.3"));
      message.right = true;
      yield return BattleTutorial.WaitForUser(BattleTutorialCommand.Action, enemy.stack.tile, true);
      message.Close();

      // The enemy's turn passes first, so the final note comes on the archer's following turn.
      yield return BattleTutorial.SkipUntil(enemy.stack);
      yield return BattleTutorial.WaitUntil(archer, BattleTutorialPhase.SelectStart);
      message = scene.ShowTutorialMessage(scene.tutorialMessageWaitPrototype, scene.specialButton.transform.position, GetMessage("Tutorial3.Mission3.4")) as BattleTutorialMessageCorner;
      message.down = true;
      yield return message.WaitTutorial();
    }
  }
}
