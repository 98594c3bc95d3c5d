using UnityEngine;

namespace Braveland.GameData
{
	/// <summary>
	/// The games of the series by id; product 2 is this chapter.
	/// </summary>
	public static class ProductsManager
	{
		static readonly ProductInfo[] Products = new ProductInfo[] {
			new ProductInfo { Id = 2, MusicTheme = "music_book3_theme", GameCompletedPrefsKey = "Book3Completed", },
		};

		public static int CurrentProductId { get; set; }

		/// <summary>
		/// The product with the current id, or null.
		/// </summary>
		public static ProductInfo CurrentProduct
		{
			get { return System.Array.Find(Products, x => x.Id == CurrentProductId); }
		}

		/// <summary>
		/// Picks the first product when the current id names none.
		/// </summary>
		public static void Initialize()
		{
			if (CurrentProduct == null) {
				CurrentProductId = Products[0].Id;
			}
		}

		public static void LoadLevel(string scene)
		{
			Application.LoadLevel(scene);
		}
	}

	public class ProductInfo
	{
		public int Id;
		public string MusicTheme;
		public string GameCompletedPrefsKey;
	}
}
