using Braveland;
using Braveland.GameData;
using UnityEngine;

/// <summary>
/// The screen that loads a book: languages, products and the save.
/// </summary>
public class LoaderBookScreen : MonoBehaviour
{
	/// <summary>
	/// Loads the languages, repairs the achievements from the saves, then loads the main menu under
	/// the loader.
	/// </summary>
	protected virtual void Awake()
	{
		Loader.FinishLoadingMain();
		AchievementHelper.RepairAchievements();
		ProductsManager.LoadLevel("mainmenu");
	}
}
