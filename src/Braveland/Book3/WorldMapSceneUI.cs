/*
 * Holds the world map's menu buttons and popup prototypes in one UI object. Assign copies all of
 * them into a map, so the map uses these objects instead of its own fields; WorldMapSceneBuilder
 * calls it in Awake after the base setup.
 */
using PPTech;
using LitJson;
using UnityEngine;

namespace Braveland.Book3
{
    public class WorldMapSceneUI : MonoBehaviour
    {
        public PPSpriteButton heroMenuButton;
        public PPSpriteButton settingsMenuButton;
        public RewardPopup rewardPopupPrototype;
        public ShopPopup shopPopupPrototype;
        public HeroPopup heroPopupPrototype;
        public ArmyPopup armyPopupPrototype;
        public Popup levelUpPopupPrototype;
        public BuyGamePopup buyGamePopupPrototype;
        
        public void Assign(global::WorldMap map)
        {
            map.heroMenuButton = heroMenuButton;
            map.settingsMenuButton = settingsMenuButton;
            map.rewardPopupPrototype = rewardPopupPrototype;
            map.shopPopupPrototype = shopPopupPrototype;
            map.heroPopupPrototype = heroPopupPrototype;
            map.armyPopupPrototype = armyPopupPrototype;
            map.levelUpPopupPrototype = levelUpPopupPrototype;
            map.buyGamePopupPrototype = buyGamePopupPrototype;
        }
    }
}
