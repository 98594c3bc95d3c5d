/*
 * Sets this book's product id and limits loadable languages to allowedLanguages, registering the
 * filter before the base loader screen's Awake runs.
 */
using Braveland.GameData;
using LitJson;
using RalteNex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Braveland.Book3
{
	public class LoaderBookScreen : global::LoaderBookScreen
	{
		public SystemLanguage[] allowedLanguages;

		protected override void Awake()
		{
			ProductsManager.CurrentProductId = 2;
			Localization.LoadLanguages += (sender, e) => {
				// Keys are copied to a list first, so entries can be removed without altering the
				// collection being enumerated.
				List<SystemLanguage> list = new List<SystemLanguage>(e.locales.Keys);
				for (int i = 0; i < list.Count; i++) {
					if (Array.IndexOf(allowedLanguages, list[i]) < 0) {
						e.locales.Remove(list[i]);
					}
				}
			};

			base.Awake();
		}
	}
}
