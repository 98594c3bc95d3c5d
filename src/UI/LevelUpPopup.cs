using UnityEngine;
using Player = Braveland.Book3.GameData.Player;

/// <summary>
/// Shown for each level the player gains; levels the player up when it opens and closes on a tap.
/// </summary>
public class LevelUpPopup : Popup
{
	protected override void OnOpen()
	{
		var player = Player.Current;
		player.LevelUp(player.GetSkillPointsToLevelUp(player.Level));
		AddButton("Ok", Close);
		Debug.Log("Level " + player.Level + ", skill points " + player.AvailableSkillPoints);
	}
}
