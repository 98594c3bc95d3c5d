using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalteNex;
using UnityEngine;

/// <summary>
/// The battle controller: the field, the players, the turn state and the hooks of the scene's
/// script. The statics carry the mission that started the battle and its result back to the map.
/// It runs the whole battle from Start: the players and the stacks, rounds of turns in initiative
/// order until one side has no living stack, then the result and the return scene.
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
	/// <summary>The script whose hooks run at the battle's fixed points.</summary>
	public BattleSceneScript script;
	/// <summary>The stacks the battle starts with, built in this order.</summary>
	public BattleSceneStack[] stacks;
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

	private readonly List<BattleReward> _rewards = new List<BattleReward>();

	/// <summary>The choice state of the current stack's turn; null between turns.</summary>
	public WaitingForPlayerActionState actionState { get; private set; }

	/// <summary>True once the user side or the CPU side has no living stack.</summary>
	public bool isOver
	{
		get { return userPlayer.aliveArmy.Count == 0 || cpuPlayer.aliveArmy.Count == 0; }
	}

	private void Awake()
	{
		current = this;
		retaliation = gameObject.AddComponent<ActionBase>();
	}

	private IEnumerator Start()
	{
		BattleResult.xp = BattleResult.goldPlus = BattleResult.goldMinus = 0;
		BattleResult.isConfigured = false;
		userPlayer = Braveland.GameData.Save.Current.Player.CreateBattlePlayer(new GameObject("UserPlayer"));
		userPlayer.side = PlayerSide.Left;
		cpuPlayer = new GameObject("CpuPlayer").AddComponent<global::BattlePlayer>();
		cpuPlayer.side = PlayerSide.Right;
		cpuPlayer.onRightSide = true;
		var neutralPlayer = new GameObject("NeutralPlayer").AddComponent<global::BattlePlayer>();
		neutralPlayer.side = PlayerSide.Neutral;
		userPlayer.Initialize(rageButton);
		yield return Run(BattleSceneHook.Configure);
		foreach (BattleSceneStack s in stacks)
		{
			global::BattlePlayer player = s.side == PlayerSide.Left ? userPlayer : s.side == PlayerSide.Right ? cpuPlayer : neutralPlayer;
			Creature creature = s.builder || s.creature.gameObject.activeInHierarchy ? s.creature : Instantiate(s.creature);
			CreateStack(creature, s.builder, player, s.tile, s.count);
		}
		yield return Run(BattleSceneHook.Start);
		yield return Run(BattleSceneHook.Show);
		if (tutorial)
			tutorial.scene = this;
		for (currentRound = 1; ; currentRound++)
		{
			var order = aliveCreatures.Where(c => c.player.side != PlayerSide.Neutral).OrderByDescending(c => c.GetEffectiveAttributes().initiative).ToList();
			for (int i = 0; i < order.Count && !isOver; i++)
			{
				if (!order[i].isDead)
					yield return Turn(order[i]);
			}
			if (isOver)
				break;
		}
		yield return Finish();
	}

	/// <summary>One stack's turn: the new turn of its player, the script's hooks, the turn itself
	/// unless an effect makes the stack skip it, and the count-down of its effects.</summary>
	private IEnumerator Turn(CreatureStack stack)
	{
		yield return null;
		currentStack = stack;
		currentPlayer = stack.player;
		yield return Run(currentPlayer.StartNewTurn());
		yield return Run(script.OnStartTurn(stack));
		if (!stack.isDead && !stack.GetEffectiveAttributes().custom.Bool("skipTurn"))
			yield return PlayTurn(stack);
		yield return Run(script.OnEndTurn(stack));
		stack.EndTurn();
	}

	/// <summary>
	/// Choices until the turn is over: each starts with the tutorial's SelectStart (a skip ends the
	/// turn); the user's come through actionState, a CPU stack attacks an enemy its default action
	/// reaches, else ends its turn. Moves, actions, specials and end-turn pass the tutorial's
	/// SelectEnd, which may cancel them; the rage button and the popup's answers do not.
	/// </summary>
	private IEnumerator PlayTurn(CreatureStack stack)
	{
		bool user = stack.player.side == BattlePlayerSide.User;
		var state = actionState = new WaitingForPlayerActionState { scene = this, stack = stack };
		state.SetAction(stack.creature.defaultAction);
		if (user)
		{
			rageButton.UpdatePlayer(currentPlayer);
			currentPlayer.RefreshSpecialButton();
		}
		bool select = true;
		while (!state.finished && !isOver)
		{
			if (select)
			{
				skipPhase = false;
				yield return Phase(BattleTutorialPhase.SelectStart);
				if (skipPhase)
					break;
			}
			select = true;
			if (!user && state.choice == BattleScenePlayerAction.None)
				ChooseForCpu(state);
			state.isWaiting = state.choice == BattleScenePlayerAction.None;
			while (state.choice == BattleScenePlayerAction.None)
				yield return null;
			BattleScenePlayerAction choice = state.choice;
			FieldTile tile = state.tile;
			Spell spell = state.spell;
			if (choice == BattleScenePlayerAction.Rage)
			{
				state.Wait();
				if (currentPlayer.hasSpecialButton)
					yield return Run(currentPlayer.ProcessSpecialButton(state));
				select = false;
			}
			else if (choice == BattleScenePlayerAction.Spell || choice == BattleScenePlayerAction.SpecialClose)
			{
				state.Wait();
				yield return SelectSpell(state, spell);
			}
			else
			{
				// The choice stays readable in actionState while the tutorial sees SelectEnd.
				playerAction = choice;
				yield return Phase(BattleTutorialPhase.SelectEnd);
				state.Wait();
				if (playerAction != BattleScenePlayerAction.None)
					yield return Carry(state, choice, tile);
				else if (!user)
					state.finished = true;
			}
		}
		state.SetAction(null);
		actionState = null;
	}

	private void ChooseForCpu(WaitingForPlayerActionState state)
	{
		var attack = state.stack.creature.defaultAction as TargetedCreatureAction;
		foreach (CreatureStack other in aliveCreatures)
		{
			if (attack && other.player != state.stack.player && attack.CanAct(state.stack, other.tile))
			{
				state.Act(other.tile);
				return;
			}
		}
		state.EndTurn();
	}

	/// <summary>The popup's answer: after SpecialPopupEnd (a skip discards it), an available spell
	/// is aimed when it needs a target, else cast at once.</summary>
	private IEnumerator SelectSpell(WaitingForPlayerActionState state, Spell spell)
	{
		skipPhase = false;
		yield return Phase(BattleTutorialPhase.SpecialPopupEnd);
		if (skipPhase || !spell || !currentPlayer.CheckSpellAvailable(spell) || !spell.IsAvailable())
			yield break;
		if (spell.RequiresTargeting())
			state.SetAction(spell);
		else
			yield return Cast(state, spell, null);
	}

	private IEnumerator Cast(WaitingForPlayerActionState state, Spell spell, FieldTile tile)
	{
		currentPlayer.ConsumeSpell(spell);
		state.SetAction(state.stack.creature.defaultAction);
		yield return spell.Logic(tile);
		currentPlayer.RefreshSpecialButton();
	}

	/// <summary>Carries out a move, an action, the special's selection or the end of the turn;
	/// a choice the rules do not allow changes nothing.</summary>
	private IEnumerator Carry(WaitingForPlayerActionState state, BattleScenePlayerAction choice, FieldTile tile)
	{
		CreatureStack stack = state.stack;
		var spell = state.action as TargetedSpell;
		if (spell && choice != BattleScenePlayerAction.Action)
			state.SetAction(stack.creature.defaultAction);
		switch (choice)
		{
			case BattleScenePlayerAction.Move:
				if (!state.moved && tile && tile.IsFreeFor(stack) && GetDistance(stack.tile.index, tile.index, true) <= stack.GetEffectiveAttributes().speed)
				{
					state.moved = true;
					yield return MoveStack(stack, tile);
				}
				break;
			case BattleScenePlayerAction.Special:
				CreatureAction special = stack.creature.specialActions != null && stack.creature.specialActions.Length > 0 ? stack.creature.specialActions[0] : null;
				if (special && !special.isLocked)
					state.SetAction(special);
				break;
			case BattleScenePlayerAction.EndTurn:
				state.finished = true;
				break;
			default:
				var action = state.action as TargetedCreatureAction;
				if (spell)
				{
					if (spell.targeting.CheckTarget(tile).isValid)
						yield return Cast(state, spell, tile);
				}
				else if (action && action.CanAct(stack, tile))
				{
					state.finished = true;
					AnimationSequence sequence = AnimationSequence.Acquire();
					action.Act(stack, tile, sequence);
					yield return Play(sequence);
				}
				break;
		}
	}

	private IEnumerator MoveStack(CreatureStack stack, FieldTile tile)
	{
		stack.tile.creature = null;
		stack.tile = tile;
		tile.creature = stack;
		stack.transform.position = tile.transform.position;
		yield return Run(script.OnCreatureMoved(stack));
		AnimationSequence sequence = AnimationSequence.Acquire();
		AnimateTileActions(stack, sequence);
		yield return Play(sequence);
	}

	/// <summary>
	/// The end: the script's win or lose hook, the result (the defaults unless the script filled
	/// it) paid to the player, the achievement of a win, the result popup unless hidden, the
	/// return hook, the result for the mission's node, then the return scene.
	/// </summary>
	private IEnumerator Finish()
	{
		bool win = userPlayer.aliveArmy.Count > 0;
		yield return Run(win ? BattleSceneHook.Win : BattleSceneHook.Lose);
		yield return Run(BattleSceneHook.ConfigureBattleResult);
		if (!BattleResult.isConfigured)
			ConfigureBattleResultDefault();
		Braveland.GameData.Player player = Braveland.GameData.Save.Current.Player;
		player.AddXP(BattleResult.xp);
		player.SetGold(Mathf.Max(0, player.Gold + BattleResult.goldPlus - BattleResult.goldMinus));
		if (win)
			Braveland.AchievementHelper.WinBattle();
		if (!hideWinPopup)
		{
			AlertPopup popup = AlertPopup.Create(20f, string.Format("{0}: +{1} XP, +{2} / -{3} gold", Localization.GetMessage(win ? "Battle.Win" : "Battle.Lose"), BattleResult.xp, BattleResult.goldPlus, BattleResult.goldMinus));
			while (popup)
				yield return null;
		}
		yield return Run(BattleSceneHook.ReturnToWorldMap);
		if (missionNode != null)
		{
			missionResult = new LitJson.JObject();
			missionResult["win"] = win;
		}
		Application.LoadLevel(string.IsNullOrEmpty(sceneToReturn) ? global::WorldMap.sceneName : sceneToReturn);
	}

	private IEnumerator Phase(BattleTutorialPhase phase)
	{
		while (tutorial && tutorial.ProcessPhase(this, phase))
			yield return null;
	}

	private IEnumerator Run(BattleSceneHook hook)
	{
		return Run(script.Hook(hook));
	}

	/// <summary>Runs a hook's routine to its end; null has nothing to run.</summary>
	private static IEnumerator Run(IEnumerator routine)
	{
		if (routine != null)
			yield return routine;
	}

	/// <summary>Waits until the sequence is finished, then releases it.</summary>
	private static IEnumerator Play(AnimationSequence sequence)
	{
		while (!sequence.CheckFinished())
			yield return null;
		sequence.Release();
	}

	/// <summary>
	/// Builds a stack on tile from the creature, or from the creature the builder supplies: the
	/// links, the creature's scripts, the battle script's set-up, the player's effects, full hit
	/// points, then the stack joins its player's armies and the living.
	/// </summary>
	private CreatureStack CreateStack(Creature creature, CreatureStackBuilderBase builder, global::BattlePlayer player, FieldTile tile, int count)
	{
		var stack = new GameObject("Stack").AddComponent<CreatureStack>();
		stack.transform.position = tile.transform.position;
		if (builder)
			creature = builder.ConfigureStack(stack);
		creature.transform.parent = stack.transform;
		creature.transform.localPosition = Vector3.zero;
		stack.creature = creature;
		creature.stack = stack;
		stack.tile = tile;
		tile.creature = stack;
		stack.player = stack.startPlayer = player;
		stack.count = stack.startCount = count;
		foreach (CreatureScript creatureScript in creature.GetComponents<CreatureScript>())
			creatureScript.Configure(stack);
		script.InitializeCreatureStack(stack);
		player.AddCreatureEffects(stack);
		stack.hitPoints = stack.GetEffectiveAttributes().maxHitPoints;
		creature.Look(player.onRightSide);
		player.totalArmy.Add(stack);
		player.aliveArmy.Add(stack);
		aliveCreatures.Add(stack);
		return stack;
	}

	private void OnDestroy()
	{
		if (current == this)
			current = null;
	}

	/// <summary>Steps between two tiles on the hex grid (odd rows sit half a tile right).</summary>
	public int GetDistance(IntVector2 from, IntVector2 to, bool flag)
	{
		int dx = from.x - (from.y - (from.y & 1)) / 2 - to.x + (to.y - (to.y & 1)) / 2;
		int dy = from.y - to.y;
		return (System.Math.Abs(dx) + System.Math.Abs(dy) + System.Math.Abs(dx + dy)) / 2;
	}

	/// <summary>A new stack of count copies of prototype on tile, joining the battle as the
	/// scene's stacks do.</summary>
	public CreatureStack InstantiateCreature(Creature prototype, global::BattlePlayer player, FieldTile tile, int count)
	{
		return CreateStack(Instantiate(prototype), null, player, tile, count);
	}

	/// <summary>Removes every effect an action or a spell put on the stack; skill effects stay.</summary>
	public void RemoveCastedEffects(CreatureStack stack)
	{
		stack.effects.RemoveAll(e => e.type != CreatureStackEffectType.Mechanics);
	}

	/// <summary>A stack has arrived on its tile: a healing item lying there heals it and goes away.</summary>
	public void AnimateTileActions(CreatureStack stack, AnimationSequence animationSequence)
	{
		FieldTile tile = stack.tile;
		if (tile.healing == 0)
			return;
		stack.TakeHealing(null, null, tile.healing, CreatureStackHealing.Normal, animationSequence);
		tile.healing = 0;
		if (tile.healingItem)
		{
			tile.healingItem.Hide();
			StartCoroutine(RemoveItem(tile.healingItem));
			tile.healingItem = null;
		}
	}

	private static IEnumerator RemoveItem(ProjectileBase item)
	{
		do
			yield return null;
		while (item.isHiding);
		Destroy(item.gameObject);
	}

	/// <summary>Adds an extra reward to the result's default gold.</summary>
	public void AddReward(BattleReward reward)
	{
		_rewards.Add(reward);
	}

	/// <summary>
	/// The normal result: XP and gold for the killed CPU creatures (leadership and cost each), the
	/// extra rewards, and the cost of the user's fallen creatures as gold lost (summons excepted).
	/// </summary>
	public void ConfigureBattleResultDefault()
	{
		BattleResult.xp = BattleResult.goldPlus = BattleResult.goldMinus = 0;
		foreach (CreatureStack stack in cpuPlayer.totalArmy)
		{
			BattleResult.xp += (stack.startCount - stack.count) * stack.creature.metadata.leadership;
			BattleResult.goldPlus += (stack.startCount - stack.count) * stack.creature.metadata.cost;
		}
		foreach (CreatureStack stack in userPlayer.totalArmy)
		{
			if (!stack.isSummoned)
				BattleResult.goldMinus += (stack.startCount - stack.count) * stack.creature.metadata.cost;
		}
		foreach (BattleReward reward in _rewards)
			BattleResult.goldPlus += reward.gold;
	}

	public Chat OpenChat()
	{
		return Chat.Create();
	}

	/// <summary>An active copy of the bubble prototype at position, showing text.</summary>
	public BattleTutorialMessage ShowTutorialMessage(BattleTutorialMessage prototype, Vector3 position, string text)
	{
		var message = Instantiate(prototype, position, Quaternion.identity);
		message.text = text;
		message.gameObject.SetActive(true);
		return message;
	}

	/// <summary>A bubble at the tile that waits for a tap.</summary>
	public BattleTutorialMessageCorner ShowTutorialMessageWait(FieldTile tile, string text)
	{
		return (BattleTutorialMessageCorner)ShowTutorialMessage(tutorialMessageWaitPrototype, tile.transform.position, text);
	}

	/// <summary>A bubble centred over the tile that waits for a tap.</summary>
	public BattleTutorialMessageCorner ShowTutorialMessageCenter(FieldTile tile, string text)
	{
		BattleTutorialMessageCorner message = ShowTutorialMessageWait(tile, text);
		message.center = true;
		return message;
	}

	/// <summary>An arrow bubble pointing at the tile; the files never show what target changes.</summary>
	public BattleTutorialMessageCorner ShowTutorialMessageArrow(FieldTile tile, string text, bool target = false)
	{
		return (BattleTutorialMessageCorner)ShowTutorialMessage(tutorialMessageArrowPrototype, tile.transform.position, text);
	}
}

/// <summary>
/// A stack placed on the field when the battle starts: a creature in the scene (or a prefab to
/// copy), or a builder that supplies one.
/// </summary>
[System.Serializable]
public class BattleSceneStack
{
	public Creature creature;
	public CreatureStackBuilderBase builder;
	public FieldTile tile;
	public int count = 1;
	public PlayerSide side;
}

/// <summary>
/// A choice on a stack's turn. Move, Action, Special and EndTurn pass the tutorial's SelectEnd;
/// Rage is a press of the courage button, Spell and SpecialClose the spells popup's answers.
/// </summary>
public enum BattleScenePlayerAction
{
	None,
	Move,
	Action,
	Special,
	EndTurn,
	Rage,
	Spell,
	SpecialClose,
}
