/*
 * Crops the background's UV area so the image fills the camera view without stretching, keeping it
 * centred.
 */
using UnityEngine;
using RalteNex;

namespace Braveland.Book3
{
	public class LoaderMain : global::LoaderMain
	{
		protected override void ConfigureBackground(float newSize)
		{
			// Recalc UV
			float aspect = camera.aspect;

			Vector2 bgSize = background.size;
			float bgAspectRatio = bgSize.x / bgSize.y;

			// Each size is twice newSize, scaled by the aspect for the width, plus 2.
			float height = 2f * newSize + 2f;
			float width = 2f * aspect * newSize + 2f;

			// A 16:9 screen over a 4:3 image gives uvHeight 0.75, cropping 0.125 from the top and
			// bottom. A screen narrower than the image crops the sides instead.
			if (aspect > bgAspectRatio) {
				float uvHeight = bgAspectRatio / aspect;
				background.uvArea = new Rect(0f, 0.5f * (1f - uvHeight), 1f, uvHeight);
			} else {
				float uvWidth = aspect / bgAspectRatio;
				background.uvArea = new Rect(0.5f * (1f - uvWidth), 0f, uvWidth, 1f);
			}

			background.backgroundSize = new Vector2(width, height);
		}
	}
}
