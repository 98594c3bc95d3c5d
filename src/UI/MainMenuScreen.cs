using System.Collections;
using Braveland.GameData;
using UnityEngine;

/// <summary>
/// The main menu.
/// </summary>
public class MainMenuScreen : MonoBehaviour
{
	private const string CrossPromoManifest = "http://promo.example/promo/crosspromo.json";

	public PPBackgroundArea background;
	public PPButtonBase settingsButton;
	public PPButtonBase playButton;

	/// <summary>
	/// The scene a new game starts with.
	/// </summary>
	public string newGameScene;

	/// <summary>
	/// The book's own set-up of the menu.
	/// </summary>
	protected virtual void ConfigureSpecial()
	{
	}

	/// <summary>
	/// Starts the ad settings and the cross-promotion, sets the menu up, shows the interstitial a
	/// finished book asked for when the ad period allows it, then hides the loader.
	/// </summary>
	private IEnumerator Start()
	{
		var loader = Loader.FinishLoading();
		var ads = AdManager.current;
		CrossPromoManager.current.Configure(CrossPromoManifest);
		ConfigureSpecial();
		playButton.Tap = OnPlayTap;
		if (MainMenuBookAd.show)
		{
			MainMenuBookAd.show = false;
			if (ads.CountInterstitial())
				AdNetwork.ShowInterstitial();
		}
		yield return loader.Hide();
	}

	/// <summary>
	/// Continues the game in slot 0 on its map, or starts and stores a new game there when the
	/// slot is empty.
	/// </summary>
	private void OnPlayTap(PPButtonBase button)
	{
		if (Save.Load(0) != null)
		{
			Loader.LoadLevel(WorldMap.sceneName);
			return;
		}
		Save.NewGame(0).Store();
		Loader.LoadLevel(newGameScene);
	}
}
