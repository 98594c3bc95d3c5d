/*
 * Plays the closing comic for product 2 with its music theme. The first frame has one line and the
 * second has three lines in one chat. It then stops the music, sets the flag that shows the book
 * ad, and loads the main menu.
 */
using LitJson;
using PPTech;
using UnityEngine;
using System.Collections;

namespace Braveland.Book3
{
	public class ComicsScreen2 : ComicsScreen
	{
		public PPTextureBundle frame1;
		public PPTextureBundle frame2;
		
		private IEnumerator Start()
		{
			Braveland.GameData.ProductsManager.CurrentProductId = 2;
			
			var loader = Loader.FinishLoading();
			PPSoundManager.current.PlayMusic(Braveland.GameData.ProductsManager.CurrentProduct.MusicTheme, true);
			
			yield return SwitchFrame(frame1);
			yield return loader.Hide();
			
			var chat = OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.End.1"), 0.0f);
			yield return chat.Close();
			
			yield return SwitchFrame(frame2);
			
			chat = OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.End.2"), 0.0f);
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.End.3"), 0.0f);
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.End.4"), 0.0f);
			yield return chat.Close();
			
			PPSoundManager.current.StopMusic();
			
			MainMenuBookAd.show = true;
			Loader.LoadLevel("mainmenu");
		}
	}
}
