/*
 * A map node event that, when fired, can run a script and ask the player whether to search, then
 * either grants a generated item or rolls weighted odds between a battle, gold and nothing. A
 * rolled battle sets the isBattle config flag and loads the battle scene. The result comes back
 * through ProcessNotification, which clears the flag on a win or steps the hero back on a loss.
 * Cancel lets the onFire script abort the search. After a resolved outcome the event disables
 * itself unless stayEnabled is set, and it enables the listed nodes and events.
 */
using System.Collections;
using LitJson;
using RalteNex;
using UnityEngine;

namespace Braveland.Book3
{
  public class RandomEvent : NodeEvent
  {
    public string eventId;
    [Range(0f, 1f)] public float battleProbability = 1.0f;
    [Range(0f, 1f)] public float goldProbability = 1.0f;
    /// <summary>
    /// These act as relative weights, not true probabilities, and nothingProbability is always part
    /// of the sum.
    /// </summary>
    [Range(0f, 1f)] public float nothingProbability = 1.0f;

    [WorldMapEvent(typeof(ChestEvent))] public string onFire;
    [WorldMapEvent(typeof(ChestEvent))] public string onBattle;

    [GameData.ItemGenerationSlot("random")] public string slot;
    [Scene] public string battle;

    public bool searchPrompt = true;

    public int minGold;
    public int maxGold;

    public Node[] enableNodes;
    public NodeEvent[] enableEvents;

    public bool stayEnabled;

    public override IEnumerator Fire()
    {
      var map = node.map;

      // Set when a battle was rolled and not yet won, so firing again goes straight to the same
      // battle instead of rolling anew.
      if (config.Bool("isBattle"))
      {
        if (!string.IsNullOrEmpty(onBattle))
          yield return map.script.StartCoroutine(onBattle, this);

        var popup = AlertPopup.Create(20f, Localization.GetMessageDefault("PirateRandom." + eventId.IfWhiteSpace("DefaultEvent") + ".Battle") ?? Localization.GetMessage("PirateRandom.DefaultEvent.Battle"));

        while (popup)
          yield return null;

        BattleScene.missionNode = node.name;
        BattleScene.missionEvent = name;
        BattleScene.checkpoint = null;

        map.LoadBattle(battle);

        yield break;
      }

      // Reset before onFire runs so that a Cancel call from an earlier firing does not carry over;
      // the onFire script may call Cancel.
      _cancel = false;

      if (!string.IsNullOrEmpty(onFire))
        yield return map.script.StartCoroutine(onFire, this);

      if (!_cancel && searchPrompt)
      {
        var popup = PromptPopup.Create(20f, Localization.GetMessageDefault("PirateRandom." + eventId.IfWhiteSpace("DefaultEvent") + ".Prompt") ?? Localization.GetMessageDefault("PirateRandom.DefaultEvent.Prompt"));

        yield return popup.WaitForResult();

        // Any answer other than Yes, including closing the prompt, counts as a cancel.
        if (popup.result != PromptPopupResult.Yes)
          _cancel = true;
      }

      if (_cancel)
      {
        // A cancelled search leaves the event enabled and moves the hero back off the node.
        stopExecution = true;
        map.StepBack();
        yield break;
      }

      var itemAdded = false;

      // When the slot yields an item, no roll happens at all.
      if (!string.IsNullOrEmpty(slot))
      {
        var item = GameData.Progress.Current.GetGeneratedItem(slot);

        if (item)
        {
          AchievementHelper.ReportRandomEvent(name, node.name);

          yield return map.script.AddItem(item.name, string.Format(Localization.GetMessageDefault("PirateRandom." + eventId.IfWhiteSpace("DefaultEvent") + ".Item") ?? Localization.GetMessage("PirateRandom.DefaultEvent.Item"), item.title));

          itemAdded = true;
        }
      }

      if (!itemAdded)
      {
        // Battle and gold only join the sum when a battle scene is set and maxGold is positive.
        // With all weights at 1 and both present, the sum is 3: 0.5 picks battle, 1.5 becomes 0.5
        // and picks gold, and 2.5 becomes 1.5 and falls through to nothing.
        var probabilitySum = nothingProbability;

        if (!string.IsNullOrEmpty(battle))
          probabilitySum += battleProbability;

        if (maxGold > 0)
          probabilitySum += goldProbability;

        var random = Random.Range(0f, probabilitySum);

        if (!string.IsNullOrEmpty(battle) && battleProbability > 0f)
        {
          if (random < battleProbability)
          {
            if (!string.IsNullOrEmpty(onBattle))
              yield return map.script.StartCoroutine(onBattle, this);

            // Set before the battle loads. Only a won battle notification clears it, so a loss
            // sends the next firing straight back to this battle.
            configW["isBattle"] = true;

            var popup = AlertPopup.Create(20f, Localization.GetMessageDefault("PirateRandom." + eventId.IfWhiteSpace("DefaultEvent") + ".Battle") ?? Localization.GetMessage("PirateRandom.DefaultEvent.Battle"));

            while (popup)
              yield return null;

            BattleScene.missionNode = node.name;
            BattleScene.missionEvent = name;
            BattleScene.checkpoint = null;

            map.LoadBattle(battle);

            yield break;
          }

          // Shifts the roll so the gold check below tests within its own slice.
          random -= battleProbability;
        }

        AchievementHelper.ReportRandomEvent(name, node.name);

        if (maxGold > 0 && goldProbability > 0f && random < goldProbability)
        {
          // Integer Random.Range excludes the upper bound, so the +1 makes maxGold reachable.
          var gold = Random.Range(minGold, maxGold + 1);

          // Rounds down to a multiple of ten, so 57 becomes 50 and anything from 1 to 9 becomes 0.
          if (gold % 10 != 0) gold -= gold % 10;

          GameData.Player.Current.AddGold(gold);
          yield return map.ShowReward(string.Format(Localization.GetMessageDefault("PirateRandom." + eventId.IfWhiteSpace("DefaultEvent") + ".Gold") ?? Localization.GetMessage("PirateRandom.DefaultEvent.Gold"), gold.ToString()), map.script.attributeRewardsBundle, "chest");
        }
        else
        {
          var popup = AlertPopup.Create(20f, Localization.GetMessageDefault("PirateRandom." + eventId.IfWhiteSpace("DefaultEvent") + ".Empty") ?? Localization.GetMessageDefault("PirateRandom.DefaultEvent.Empty"));

          while (popup)
            yield return null;
        }
      }

      // Only reached after an item, gold or empty outcome. A battle ends the coroutine earlier,
      // and ProcessNotification does this on a win.
      if (!stayEnabled)
        isEnabled = false;

      if (enableNodes != null)
        foreach (var n in enableNodes)
        {
          if (n == null) continue;

          n.isEnabled = true;
        }

      if (enableEvents != null)
        foreach (var e in enableEvents)
        {
          if (e == null) continue;

          e.isEnabled = true;
        }
    }

    public override IEnumerator ProcessNotification(JValue notification)
    {
      if (!notification.Bool("win"))
      {
        // On a loss the hero is only stepped back if still standing on this node, and the event
        // stays armed for battle.
        if (node.map.hero.node == node)
          node.map.StepBack();

        yield break;
      }

      AchievementHelper.ReportRandomEvent(name, node.name);
      configW["isBattle"] = false;

      if (!stayEnabled)
        isEnabled = false;

      if (enableNodes != null)
        foreach (var n in enableNodes)
        {
          if (n == null) continue;

          n.isEnabled = true;
        }

      if (enableEvents != null)
        foreach (var e in enableEvents)
        {
          if (e == null) continue;

          e.isEnabled = true;
        }
    }

    public void Cancel() { _cancel = true; }

    #region Private Members

    private bool _cancel;

    #endregion
  }
}
