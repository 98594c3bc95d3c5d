using System.Collections;
using System.Collections.Generic;
using RalteNex;
using UnityEngine;

/// <summary>
/// The battle controller: the field, the players, the turn state and the hooks of the scene's
/// script. The statics carry the mission that started the battle and its result back to the map.
/// </summary>
public class BattleScene : MonoBehaviour
{
	/// <summary>Map node the result is reported to; null means none.</summary>
	public static string missionNode;
	/// <summary>Event on missionNode the result is reported to.</summary>
	public static string missionEvent;
	/// <summary>Checkpoint to return to; the callers only ever clear it.</summary>
	public static string checkpoint;
	/// <summary>The result of the last battle for missionNode/missionEvent, as {"win": bool};
	/// the map's start reads it once and clears it.</summary>
	public static LitJson.JObject missionResult;

	public static BattleScene current { get; private set; }

	public Field field;
	public global::BattlePlayer userPlayer;
	public global::BattlePlayer cpuPlayer;
	public global::BattlePlayer currentPlayer;
	public CreatureStack currentStack;
	/// <summary>1-based round counter.</summary>
	public int currentRound;
	/// <summary>Every living stack on all sides, Neutral included.</summary>
	public List<CreatureStack> aliveCreatures = new List<CreatureStack>();
	/// <summary>The one action object that every retaliation strike uses.</summary>
	public ActionBase retaliation;
	/// <summary>The running tutorial, or null.</summary>
	public BattleTutorialLogic tutorial;
	/// <summary>Set by a tutorial state to skip what the current phase would do.</summary>
	public bool skipPhase;
	public BattleScenePlayerAction playerAction;
	/// <summary>The courage (spells) button.</summary>
	public global::RageButton rageButton;
	/// <summary>The creature special-action button.</summary>
	public PPButtonBase specialButton;
	public PPButtonBase exitButton;
	public bool hideWinPopup;
	/// <summary>Scene loaded after the battle instead of the world map, when set.</summary>
	public string sceneToReturn;
	public BattleTutorialMessage tutorialMessageWaitPrototype;
	public BattleTutorialMessage tutorialMessageArrowPrototype;

	private void Awake()
	{
		current = this;
	}

	private void OnDestroy()
	{
		if (current == this)
			current = null;
	}

	public int GetDistance(IntVector2 from, IntVector2 to, bool flag)
	{
		throw new System.NotImplementedException("battle");
	}

	public CreatureStack InstantiateCreature(Creature prototype, global::BattlePlayer player, FieldTile tile, int count)
	{
		throw new System.NotImplementedException("battle");
	}

	public void RemoveCastedEffects(CreatureStack stack)
	{
		throw new System.NotImplementedException("battle");
	}

	public void AnimateTileActions(CreatureStack stack, AnimationSequence animationSequence)
	{
		throw new System.NotImplementedException("battle");
	}

	public void AddReward(BattleReward reward)
	{
		throw new System.NotImplementedException("battle");
	}

	public void ConfigureBattleResultDefault()
	{
		throw new System.NotImplementedException("battle");
	}

	public Chat OpenChat()
	{
		return Chat.Create();
	}

	public BattleTutorialMessage ShowTutorialMessage(BattleTutorialMessage prototype, Vector3 position, string text)
	{
		throw new System.NotImplementedException("tutorials");
	}

	public BattleTutorialMessageCorner ShowTutorialMessageWait(FieldTile tile, string text)
	{
		throw new System.NotImplementedException("tutorials");
	}

	public BattleTutorialMessageCorner ShowTutorialMessageCenter(FieldTile tile, string text)
	{
		throw new System.NotImplementedException("tutorials");
	}

	public BattleTutorialMessageCorner ShowTutorialMessageArrow(FieldTile tile, string text, bool target = false)
	{
		throw new System.NotImplementedException("tutorials");
	}
}

public enum BattleScenePlayerAction
{
	None,
}
