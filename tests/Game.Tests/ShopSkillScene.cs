using System.Collections.Generic;
using System.Linq;
using Braveland.Book3;
using Braveland.Book3.UI;
using UnityEngine;
using Xunit;
using static MapScene;

// Marks a prefab so that each clone of it can be found once it is shown.
internal class Spawned : MonoBehaviour {
  public static readonly List<Spawned> all = new List<Spawned>();
  void Awake() { all.Add(this); }
  public static T Last<T>() where T : Component { return all.Where(s => s).Select(s => s.GetComponent<T>()).Last(); }
}

// Builds the shop and skill-tree prefabs in code as the engine loads them, and opens them.
internal static class ShopSkillScene {
  // The shop prefab with the chapter's slot (icon, cost, amount, comment, cover, buy and hint buttons).
  public static ShopPopup ShopPrototype() {
    var shop = Prototype<ShopPopup>();
    var slot = Prototype<Braveland.Book3.ShopPopupItemSlot>();
    slot.opacityController = slot.gameObject.AddComponent<PPOpacityController>();
    slot.icon = Child<PPSprite>(slot, "Icon");
    slot.cover = Child<PPSprite>(slot, "Cover");
    slot.amountUnit = Child<PPSprite>(slot, "Unit");
    slot.amountText = Child<PPTextMesh>(slot, "Amount");
    slot.costText = Child<PPTextMesh>(slot, "Cost");
    slot.commentText = Child<PPTextMesh>(slot, "Comment");
    slot.button = Child<PPButton>(slot, "Buy");
    slot.hintButton = Child<PPButton>(slot, "Hint");
    shop.slotPrototype = slot;
    return shop;
  }

  // A shop entry for creature's pool under parent.
  public static CreaturePoolShopItem Pool(Component parent, string creature, int startAmount) {
    var item = Child<CreaturePoolShopItem>(parent, creature);
    item.creature = CreatureMetadata.Find(creature);
    item.startAmount = startAmount;
    return item;
  }

  // Opens a shop with items as the shop event does, and runs its first frame.
  public static ShopPopup OpenShop(params ShopItem[] items) {
    var shop = Object.Instantiate(ShopPrototype());
    shop.items = items;
    shop.gameObject.SetActive(true);
    EngineLoop.Frame();
    return shop;
  }

  public static Braveland.Book3.ShopPopupItemSlot Slot(ShopPopup shop, ShopItem item) {
    return shop.GetComponentsInChildren<Braveland.Book3.ShopPopupItemSlot>().Single(s => s.item == item);
  }

  // The skill-tree prefab: an anchor per skill id, ropes between anchors, the slot, tooltip and
  // unlock prefabs, the header buttons (army and hero popups) and one tutorial arrow.
  public static SkillsPopup SkillsPrototype(string[] ids, params (string from, string to)[] ropes) {
    var popup = Prototype<SkillsPopup>();
    popup.opacityController = popup.gameObject.AddComponent<PPOpacityController>();
    popup.touchLayer = popup.gameObject.AddComponent<PPTouchLayer>();
    popup.slotsContainer = Child<PPOpacityController>(popup, "Slots").transform;
    foreach (var id in ids) Child<PPOpacityController>(popup.slotsContainer, id);
    popup.ropesContainer = Child<PPOpacityController>(popup, "Ropes").transform;
    foreach (var (from, to) in ropes) {
      var rope = Child<SkillsPopupRope>(popup.ropesContainer, from + "-" + to);
      rope.gameObject.AddComponent<PPSprite>();
      rope.from = popup.slotsContainer.Find(from).gameObject;
      rope.to = popup.slotsContainer.Find(to).gameObject;
    }
    var slot = popup.slotPrototype = Prototype<SkillsPopupSlot>();
    slot.icon = Child<PPSprite>(slot, "Icon");
    slot.button = Child<PPSpriteButton>(slot, "Button");
    slot.button.ComponentReference = slot;
    slot.opacityController = slot.gameObject.AddComponent<PPOpacityController>();
    slot.cost = Child<PPOpacityController>(slot, "Cost");
    slot.costText = slot.cost.gameObject.AddComponent<PPTextMesh>();
    popup.tooltipPrototype = Prototype<SkillTooltip>();
    popup.tooltipPrototype.gameObject.AddComponent<Spawned>();
    popup.tooltipPrototype.button = Child<PPButton>(popup.tooltipPrototype, "Learn");
    popup.learnEffectPrototype = new GameObject("LearnEffect");
    popup.learnEffectPrototype.SetActive(false);
    popup.unlockAnimationPrototype = Prototype<Animator>();
    popup.unlockAnimationPrototype.gameObject.AddComponent<PPOpacityController>();
    popup.okButton = Child<PPButton>(popup, "Ok");
    popup.armyButton = Child<PPButton>(popup, "Army");
    popup.armyButton.ComponentReference = Prototype<ArmyPopup>();
    popup.heroButton = Child<PPButton>(popup, "Hero");
    popup.heroButton.ComponentReference = HeroPrototype();
    popup.starsText = Child<PPTextMesh>(popup, "Stars");
    popup.tutorialArrows = new[] { Child<PPOpacityController>(popup, "Arrow") };
    popup.tutorialArrows[0].gameObject.SetActive(false);
    popup.burnMaterial = new Material("burn");
    return popup;
  }

  // Opens a skill tree as a player does, on the map (a plain one unless entered before): its hero
  // button, then the hero popup's skills tab; the hero popup closes once the tree shows.
  public static SkillsPopup OpenSkills(string[] ids, params (string from, string to)[] ropes) {
    if (!WorldMap.current) {
      Register<WorldMapScript>("pogo", map => Node(map, "A", 0f));
      Enter("pogo", "A");
    }
    WorldMap.current.heroPopupPrototype = HeroPrototype(SkillsPrototype(ids, ropes));
    Until(() => WorldMap.current.mapControlsEnabled);
    Assert.True(WorldMap.current.heroMenuButton.SimulateTap());
    Tap<HeroPopup>("Skills");
    Until(() => Popup.top is SkillsPopup && Popup.popupsCount == 1);
    return (SkillsPopup)Popup.top;
  }

  public static SkillsPopupSlot Skill(SkillsPopup popup, string id) {
    return popup.slotsContainer.Find(id).GetComponentInChildren<SkillsPopupSlot>();
  }

  public static SkillsPopupRope Rope(SkillsPopup popup, string name) {
    return popup.ropesContainer.Find(name).GetComponent<SkillsPopupRope>();
  }
}
