/*
 * Drives the first tutorial battle as a sequence of BattleTutorialState values that the caller
 * steps through. It stops at once if the pirate creature, its stack or the ghost stack is missing.
 * The ghost's opening turn is scripted: it moves to ghostTarget and ends its turn. On each of the
 * pirate stack's next turns, hints are shown, and the script waits for the user to move to
 * pirateTarget and then act on ghostTarget. Two closing hints follow only if the ghost is still
 * alive after that action.
 */
using Braveland.GameData;
using System.Collections.Generic;
using UnityEngine;

namespace Braveland.Book3
{
  /// <summary>
  /// Пошаговое выполнение первого миссии: два пирата атакуют призрака.
  /// </summary>
  public class BattleTutorial1 : BattleTutorialLogic
  {
    public Creature pirate;
    public FieldTile ghostTarget;
    public FieldTile pirateTarget;
    /// <summary>
    /// Not serialized, so it is never set in the inspector; Mission_H0_1.OnShow assigns the first
    /// spawned stack here before the battle starts.
    /// </summary>
    [System.NonSerialized]
    public CreatureStack ghost;

    /// <summary>
    /// Логика выполнения туториал-сценария.
    /// </summary>
    /// <returns>Состояния туториала.</returns>
    public override IEnumerator<BattleTutorialState> Logic()
    {
      // Ends the sequence without yielding anything, so no scripted step runs.
      if(!pirate || !ghost) yield break;
      var pirateStack = pirate.stack;
      if(pirateStack == null) yield break;

      // первый ход - призрак
      yield return BattleTutorial.SkipUntil(ghost);

      // команды призрака
      yield return BattleTutorial.Command(BattleTutorialCommand.Move, ghostTarget);
      yield return BattleTutorial.Command(BattleTutorialCommand.EndTurn);

      // ждём первого хода пирата
      yield return BattleTutorial.SkipUntil(pirateStack, BattleTutorialPhase.SelectStart);

      // выводим сообщения
      var message = scene.ShowTutorialMessageWait(pirateStack.tile, GetMessage("Tutorial3.Mission1.1"));
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessageWait(pirateStack.tile, GetMessage("Tutorial3.Mission1.2"));
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessageWait(pirateTarget, GetMessage("Tutorial3.Mission1.3"));
      yield return message.WaitTutorial();
      // The arrow hint stays open while the user acts and is closed only after the expected move.
      message = scene.ShowTutorialMessageArrow(pirateTarget, GetMessage("Tutorial3.Mission1.4"));

      // ждём, пока пользователь примет хорошее решение
      yield return BattleTutorial.WaitForUser(BattleTutorialCommand.Move, pirateTarget, true);
      message.Close();

      // Waits for the pirate's next turn so the attack lesson starts on a fresh selection.
      yield return BattleTutorial.SkipUntil(pirateStack, BattleTutorialPhase.SelectStart);

      message = scene.ShowTutorialMessageWait(ghostTarget, GetMessage("Tutorial3.Mission1.5"));
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessageArrow(ghostTarget, GetMessage("Tutorial3.Mission1.6"));

      yield return BattleTutorial.WaitForUser(BattleTutorialCommand.Action, ghostTarget, true);
      message.Close();

      // The attack may already have killed the ghost, and the closing hints are anchored on
      // ghost.tile, so the script ends here in that case.
      if(!ghost || ghost.isDead) yield break;

      yield return BattleTutorial.SkipUntil(pirateStack, BattleTutorialPhase.SelectStart);

      message = scene.ShowTutorialMessageWait(ghost.tile, GetMessage("Tutorial3.Mission1.7"));
      yield return message.WaitTutorial();
      message = scene.ShowTutorialMessageWait(ghost.tile, GetMessage("Tutorial3.Mission1.8"));
      yield return message.WaitTutorial();
    }
  }
}
