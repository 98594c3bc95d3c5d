/// <summary>
/// The scene's state while it waits for the choice on the current stack's turn. The user (or a
/// tutorial command) chooses through Move, Act, SelectSpecial, EndTurn and PressRageButton; the
/// spells popup answers through OnPlayerSpellSelect and OnPlayerSpecialClose. A choice made before
/// the scene is ready waits for it.
/// </summary>
public class WaitingForPlayerActionState
{
	public BattleScene scene;
	/// <summary>The stack whose turn it is.</summary>
	public CreatureStack stack;
	/// <summary>What Act uses: the creature's default action, its special, or the spell being aimed.</summary>
	public ActionBase action { get; private set; }
	/// <summary>The choice to carry out; None while there is none.</summary>
	public BattleScenePlayerAction choice { get; private set; }
	public FieldTile tile { get; private set; }
	public Spell spell { get; private set; }
	/// <summary>The scene waits for a choice now; a choice ends the wait.</summary>
	public bool isWaiting;
	/// <summary>The stack has moved this turn; a stack moves once per turn.</summary>
	public bool moved;
	/// <summary>The turn is over.</summary>
	public bool finished;

	/// <summary>Moves the stack to a free tile within its speed.</summary>
	public void Move(FieldTile tile)
	{
		Choose(BattleScenePlayerAction.Move, tile, null);
	}

	/// <summary>Uses the current action on the tile; a creature action ends the turn.</summary>
	public void Act(FieldTile tile)
	{
		Choose(BattleScenePlayerAction.Action, tile, null);
	}

	/// <summary>Makes the creature's special the action Act uses.</summary>
	public void SelectSpecial()
	{
		Choose(BattleScenePlayerAction.Special, null, null);
	}

	public void EndTurn()
	{
		Choose(BattleScenePlayerAction.EndTurn, null, null);
	}

	/// <summary>A press of the courage (spells) button.</summary>
	public void PressRageButton()
	{
		Choose(BattleScenePlayerAction.Rage, null, null);
	}

	public void OnPlayerSpellSelect(Spell spell)
	{
		Choose(BattleScenePlayerAction.Spell, null, spell);
	}

	public void OnPlayerSpecialClose()
	{
		Choose(BattleScenePlayerAction.SpecialClose, null, null);
	}

	/// <summary>Drops the choice at hand: the scene waits for a new one.</summary>
	public void Wait()
	{
		Choose(BattleScenePlayerAction.None, null, null);
	}

	/// <summary>
	/// Changes the action Act uses; while a spell is aimed, each tile shows the accent its
	/// targeting gives it.
	/// </summary>
	public void SetAction(ActionBase action)
	{
		this.action = action;
		var aimed = action as TargetedSpell;
		foreach (FieldTile tile in scene.field.tiles)
		{
			if (!tile)
				continue;
			FieldTileAccent accent = FieldTileAccent.None;
			if (aimed)
				aimed.targeting.ModifyTileAccent(tile, aimed.targeting.CheckTarget(tile), ref accent);
			tile.accent = accent;
		}
	}

	private void Choose(BattleScenePlayerAction choice, FieldTile tile, Spell spell)
	{
		this.choice = choice;
		isWaiting &= choice == BattleScenePlayerAction.None;
		this.tile = tile;
		this.spell = spell;
	}
}
