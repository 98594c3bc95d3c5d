/*
 * Plays a one-frame comic with a single narration line under product 2, then stops any music and
 * loads startMission. No music is started here.
 */
using PPTech;
using System.Collections;

namespace Braveland.Book3
{
	public class ComicsScreen1Explode : ComicsScreen
	{
		public PPTextureBundle frame1;
		
		[Scene]
		public string startMission;
		
		private IEnumerator Start()
		{
			Braveland.GameData.ProductsManager.CurrentProductId = 2;
			
			var loader = Loader.FinishLoading();
			
			yield return SwitchFrame(frame1);
			yield return loader.Hide();
			
			var chat = OpenChat();
			yield return chat.SpeakEmpty(Localization.GetMessage("Comics3.StartExplode.1"), 0.0f);
			yield return chat.Close();
			
			PPSoundManager.current.StopMusic();
			Loader.LoadLevel(startMission);
		}
	}
}
