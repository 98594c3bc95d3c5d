/*
 * Plays the opening comic: it selects product 2, starts that product's music theme, and shows four
 * frames with one narration line each. It then stops the music and loads startMission. The loader
 * is hidden only after the first frame is up, and each chat is closed before the next frame
 * switches in.
 */
using LitJson;
using PPTech;
using UnityEngine;
using System.Collections;

namespace Braveland.Book3
{
	public class ComicsScreen1 : ComicsScreen
	{
		public PPTextureBundle frame1;
		public PPTextureBundle frame2;
		public PPTextureBundle frame3;
		public PPTextureBundle frame4;
		
		[Scene]
		public string startMission;
		
		private IEnumerator Start()
		{
			Braveland.GameData.ProductsManager.CurrentProductId = 2;
			
			var loader = Loader.FinishLoading();
			PPSoundManager.current.PlayMusic(Braveland.GameData.ProductsManager.CurrentProduct.MusicTheme, true);
			
			yield return SwitchFrame(frame1);
			yield return loader.Hide();
			
			var chat = OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.Start.1"), 0.0f);
			yield return chat.Close();
			
			yield return SwitchFrame(frame2);
			
			chat = OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.Start.2"), 0.0f);
			yield return chat.Close();
			
			yield return SwitchFrame(frame3);
			
			chat = OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.Start.3"), 0.0f);
			yield return chat.Close();
			
			yield return SwitchFrame(frame4);
			
			chat = OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.Start.4"), 0.0f);
			yield return chat.Close();
			
			PPSoundManager.current.StopMusic();
			Loader.LoadLevel(startMission);
		}
	}
}
