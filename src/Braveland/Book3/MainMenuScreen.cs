/*
 * Configures the Book3 main menu screen. It sets the current product id, fits the background to
 * the orthographic camera, and hooks the settings button. The background is cropped through uvArea
 * on whichever axis is relatively longer, and backgroundItems gets the same uniform scale so that
 * decorations stay aligned with the visible texture.
 */
using UnityEngine;
using Braveland.GameData;

namespace Braveland.Book3
{
    public class MainMenuScreen : global::MainMenuScreen
    {
        public Transform backgroundItems;
        public MainMenuSettingsPopup settingsPopup;

        protected override void ConfigureSpecial()
        {
            ProductsManager.CurrentProductId = 2;

            // растягиваем фон
            var camera = PPGraphicsCore.current.camera;

            var cameraAspect = camera.aspect;
            var backgroundSize = background.size;
            var backgroundAspect = backgroundSize.x / backgroundSize.y;
            // размер камеры
            var height = 2 * camera.orthographicSize;
            var width = cameraAspect * height;

            // Example: camera aspect 2.0 with a 1024x768 background (aspect about 1.333) gives a =
            // 0.667. The uvArea then keeps the middle 66.7% vertically, from 0.167. With
            // orthographicSize 384, height is 768 and width is 1536, so the scale is 1536/1024 =
            // 1.5.
            if(cameraAspect > backgroundAspect)
            {   // сужаем текстуру
                var a = backgroundAspect / cameraAspect;
                background.uvArea = new Rect(0.0f, 0.5f * (1.0f - a), 1.0f, a);
                var scale = width / backgroundSize.x;
                backgroundItems.localScale = new Vector3(scale, scale, 1.0f);
            }
            else
            {   // растягиваем текстуру
                // The camera is narrower than the background, so the middle horizontal slice of
                // width a is kept instead, and the scale fits the height.
                var a = cameraAspect / backgroundAspect;
                background.uvArea = new Rect(0.5f * (1.0f - a), 0.0f, a, 1.0f);
                var scale = height / backgroundSize.y;
                backgroundItems.localScale = new Vector3(scale, scale, 1.0f);
            }
            background.backgroundSize = new Vector2(width, height);
            background.enabled = true;

            settingsButton.Tap = OnSettingsTap;
        }

        private void OnSettingsTap(PPButtonBase button)
        {
            Instantiate(settingsPopup, new Vector3(0.0f, 0.0f, 10.0f), Quaternion.identity);
        }
    } // MainMenuScreen
} // Braveland.Book3
