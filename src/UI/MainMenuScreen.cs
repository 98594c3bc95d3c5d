using System.Collections;
using UnityEngine;

/// <summary>
/// The main menu.
/// </summary>
public class MainMenuScreen : MonoBehaviour
{
	private const string CrossPromoManifest = "http://promo.example/promo/crosspromo.json";

	public PPBackgroundArea background;
	public PPButtonBase settingsButton;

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
		if (MainMenuBookAd.show)
		{
			MainMenuBookAd.show = false;
			if (ads.CountInterstitial())
				AdNetwork.ShowInterstitial();
		}
		yield return loader.Hide();
	}
}
