/*
 * Loads the world map scene named after the saved map, using "pogo" when no map is saved.
 */
using PPTech;
using LitJson;
using UnityEngine;

namespace Braveland.Book3
{
    public class WorldMapLoader : MonoBehaviour
    {
        private void Awake()
        {
            var id = Braveland.GameData.Save.Current.WorldMap.data.String("heroMap");
            Braveland.GameData.ProductsManager.LoadLevel("worldmap_" + (id ?? "pogo"));
        }
    }
}
