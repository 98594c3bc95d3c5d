/*
 * Makes sure the map and the scene UI are live instances before the base builder runs, then hands
 * the UI's references to the map.
 */
using UnityEngine;

namespace Braveland.Book3
{
    public class WorldMapSceneBuilder : global::WorldMapSceneBuilder
    {
        public WorldMapSceneUI ui;

        protected override void Awake()
        {
            // A map reference that is not active in the hierarchy is treated as a prefab and
            // instantiated at the origin before base.Awake uses it.
            if (!map.gameObject.activeInHierarchy)
            {
                map = (Braveland.Book3.WorldMap)Object.Instantiate(map, Vector3.zero, Quaternion.identity);
            }
            base.Awake();

            if (ui)
            {
                if (!ui.gameObject.activeInHierarchy)
                {
                    // The UI is instantiated 10 units lower on z than the map when it is not
                    // already in the scene.
                    ui = (WorldMapSceneUI) 
                        Object.Instantiate(ui, new Vector3(0f, 0f, -10f), Quaternion.identity);
                }
                ui.Assign(map);
            }
        }
    }
}
