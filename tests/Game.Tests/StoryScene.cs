using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Plays the story running on the map as a player would, until the map shown takes input again:
// taps every chat line and the Ok of every reward or message, answers the prompts in turn with
// the buttons given (null closes one unanswered), and returns what it saw ("face: text",
// "reward: sprite label", "message: text").
internal static class StoryScene {
  public static List<string> Play(params string[] answers) {
    var seen = new List<string>();
    var next = 0;
    while (true) {
      MapScene.Until(() => (Chat.current && Chat.current.isWaiting) || Popup.top ||
          (WorldMap.current && WorldMap.current.mapControlsEnabled));
      if (Chat.current && Chat.current.isWaiting) {
        seen.Add(MapScene.Line());
        continue;
      }
      var popup = Popup.top;
      if (!popup) {
        Assert.Equal(answers.Length, next);
        return seen;
      }
      var reward = popup as RewardPopup;
      var alert = popup as AlertPopup;
      if (reward) seen.Add(("reward: " + reward.sprite + " " + reward.label).TrimEnd());
      if (alert) seen.Add("message: " + alert.text);
      var button = popup is PromptPopup ? answers[next++] : "Ok";
      if (button == null) popup.Close(null);
      else Assert.True(popup.transform.Find(button).GetComponent<PPButtonBase>().SimulateTap());
      EngineLoop.Frame();
    }
  }

  public static bool Reported(string id) {
    return AchievementManager.reports.Exists(report => report.id == id);
  }
}
