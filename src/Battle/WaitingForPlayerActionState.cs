/// <summary>
/// The scene's state while it waits for the user's choice on the current stack's turn.
/// </summary>
public class WaitingForPlayerActionState
{
	public BattleScene scene;

	public void OnPlayerSpellSelect(Spell spell)
	{
		throw new System.NotImplementedException("battle");
	}

	public void OnPlayerSpecialClose()
	{
		throw new System.NotImplementedException("battle");
	}

	public void Wait()
	{
		throw new System.NotImplementedException("battle");
	}
}
