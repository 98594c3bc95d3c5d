/*
 * Limits localization to Russian and then opens the main menu: Awake initializes products, drops
 * every non-Russian locale whenever languages load and selects Russian; Start finishes main
 * loading, waits one frame, then loads "mainmenu".
 */
using UnityEngine;
using System.Collections;
using RalteNex;
using Braveland.GameData;
using System.Collections.Generic;

namespace Braveland.Book3 {
    public class LoaderPreviewScreen : MonoBehaviour {
        void Awake() {
            ProductsManager.Initialize();
            Localization.LoadLanguages += delegate (object sender, LoadLocalesEventArgs e) {
                // The keys are copied to a list first, because removing dictionary entries while
                // enumerating its keys would throw.
                List<SystemLanguage> locales = new List<SystemLanguage>(e.locales.Keys);
                for(int i = 0; i < locales.Count; i++) {
                    if(locales[i] != SystemLanguage.Russian)
                        e.locales.Remove(locales[i]);
                }
            };
            Localization.currentLocale = SystemLanguage.Russian;
        }
        
        IEnumerator Start () {
            Loader.FinishLoadingMain();
            yield return null;
            ProductsManager.LoadLevel ("mainmenu");
        }
    }
}
