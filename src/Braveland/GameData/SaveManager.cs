namespace Braveland.GameData
{
	/// <summary>
	/// Switch for writing saves; Save.Store does nothing while storeEnabled is false.
	/// </summary>
	public class SaveManager : GlobalSingletonBehaviour<SaveManager>
	{
		public bool storeEnabled = true;
	}
}
