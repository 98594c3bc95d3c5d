/*
 * Drives the shop popup and the skill tree through the ShopSkillScene and MapScene helpers,
 * advancing the engine a frame or a run of frames after each tap. Each fact builds a fresh game
 * and then asserts on slot texts, opacities, the player's state and the game saved in slot 0.
 * Spawned.all is shared static state, and the tooltip and tutorial-message checks read the newest
 * living clone from it, so it is emptied before each fact.
 */
using System.Linq;
using Braveland.Book3;
using Braveland.Book3.UI;
using Braveland.GameData;
using UnityEngine;
using Xunit;
using static MapScene;
using static ShopSkillScene;
using Book3Player = Braveland.Book3.GameData.Player;

// W7 shops and W8 skill tree: the popups built as the engine loads them, opened, tapped and run.
public class ShopSkillTests {
  /// <summary>
  /// xUnit builds a new instance for each fact, so this runs before every test. Without clearing
  /// Spawned.all, clones from earlier tests would stay in the static list and be counted by the
  /// "none alive" checks.
  /// </summary>
  public ShopSkillTests() {
    EngineLoop.Reset();
    Spawned.all.Clear();
  }

  /// <summary>
  /// Each tap is followed by one frame, so the shop handles that sale before the next tap. The
  /// tap's result is ignored: a refused sale simply leaves the state unchanged, and the asserts
  /// then check that. With times 0 nothing is tapped.
  /// </summary>
  static void Buy(ShopPopup shop, ShopItem item, int times = 1) {
    for (int i = 0; i < times; i++) {
      Slot(shop, item).button.SimulateTap();
      EngineLoop.Frame();
    }
  }

  [Fact]
  public void W7_ShopEventSellsAUnitAndRunsTheStoryHook() {
    NewGame();
    var player = Book3Player.Current;
    player.AddCreatures(CreatureMetadata.Find("Pirate"), 1);
    // The extra 50 leadership leaves room in the army cap, so the single hire at 164 is not
    // refused.
    player.AttributeBonuses[PlayerAttribute.Leadership] += 50;
    Register<WorldMapScript_Belberen>("belberen", map => {
      var b = Node(map, "B", 100f, Node(map, "A", 0f));
      Pool(Event<ShopEvent>(b, "Tavern"), "Pirate", 3).onBuy = "ActionH2FirstHire";
      // The node starts disabled. Its enabling at 165 is the sign that the onBuy hook set at 154
      // has run.
      Node(map, "20_2_pistol", 200f, b, false);
    });
    var map = Enter("belberen", "A");
    map.shopPopupPrototype = ShopPrototype();
    Tap(map.FindNode("B"));
    Until(() => Popup.top is ShopPopup);
    var shop = (ShopPopup)Popup.top;
    var slot = Slot(shop, shop.items.Single());
    Assert.Equal(("3", "25"), (slot.amountText.text, slot.costText.text));
    slot.button.SimulateTap();
    Until(() => map.FindNode("20_2_pistol").isEnabled);
    // One pirate held plus one bought gives 2. The cost of 25 is taken once, and the stock drops
    // from 3 to 2.
    Assert.Equal((2, 75, "2"), (player.AvailableArmy.Single().Count, player.Gold, slot.amountText.text));
    // Slot 0 already holds the hire when this is checked, so the purchase is written to the save.
    Assert.Equal(2, Save.PeekSaveAtSlot(0).Player.AvailableArmy.Single().Count);
    Tap<ShopPopup>();

    // Back on the map: the shop keeps its stock, the start amount is not added again.
    map = Enter();
    map.shopPopupPrototype = ShopPrototype();
    Tap(map.FindNode("B"));
    Until(() => Popup.top is ShopPopup);
    shop = (ShopPopup)Popup.top;
    // Thirty frames let any reveal or count-up finish, so "2" is the settled stock, not a value
    // from the first frame.
    EngineLoop.Run(30);
    Assert.Equal("2", Slot(shop, shop.items.Single()).amountText.text);
  }

  [Fact]
  public void W7_PoolSalesStopAtTheLeadershipCapNoGoldSoldOutOrLocked() {
    NewGame();
    var player = Book3Player.Current;
    player.AddCreatures(CreatureMetadata.Find("Pirate"), 1);
    // The bonus is set to whatever brings total leadership to exactly 30, whatever the base value
    // is.
    player.AttributeBonuses[PlayerAttribute.Leadership] += 30 - player.GetAttributeValue(PlayerAttribute.Leadership);
    player.AddGold(900);
    var items = new GameObject("Shop");
    var pirates = Pool(items.transform, "Pirate", 6);
    var cooks = Pool(items.transform, "Cook", 2);
    var shop = OpenShop(pirates, cooks);
    Assert.Equal("<color=#fff>1</color>/3", Slot(shop, pirates).commentText.text);

    // 30 leadership over 10 a pirate: 3 at most.
    Buy(shop, pirates, 3);
    // The pirate already held counts against the cap of 3, so only two of the three taps sell.
    // That gives 1 + 2 = 3 pirates, a stock of 6 − 2 = 4, and two costs of 25 taken.
    Assert.Equal((3, 950, "4"), (player.AvailableArmy[0].Count, player.Gold, Slot(shop, pirates).amountText.text));
    Assert.Equal("<color=#6f6>3</color>/3", Slot(shop, pirates).commentText.text);

    // Leadership 130 lifts the cap to 13. With 24 gold, one short of 25, the next tap fails.
    player.AttributeBonuses[PlayerAttribute.Leadership] += 100;
    player.SetGold(24);
    Buy(shop, pirates);
    player.AddGold(1000);
    Buy(shop, pirates, 5);
    // After 1000 is added the player has 1024. The stock of 4 sells out after four of the five
    // taps: 3 + 4 = 7 pirates, 1024 − 100 = 924 gold, stock "0".
    Assert.Equal((7, 924, "0"), (player.AvailableArmy[0].Count, player.Gold, Slot(shop, pirates).amountText.text));

    // No cook in the army: the cooks stay locked, with no sale and no info.
    Buy(shop, cooks);
    Slot(shop, cooks).hintButton.SimulateTap();
    // The army still has a single entry and the gold is unchanged, so the locked buy did nothing.
    // The shop staying on top shows the locked hint opened no alert.
    Assert.Equal((1, 924), (player.AvailableArmy.Count, player.Gold));
    Assert.Same(shop, Popup.top);
    Slot(shop, pirates).hintButton.SimulateTap();
    Assert.Equal("Pirate: HP 22, defence 2/0, speed 3, initiative 5, leadership 10, cost 25", Tap<AlertPopup>().text);
  }

  [Fact]
  public void W7_GeneratedItemSoldOnceAndNotToItsOwner() {
    NewGame();
    var player = Book3Player.Current;
    // FilledSlot names a slot that holds a generated item. Its item is read back so the icon, cost
    // and ownership can be compared.
    var slot = FilledSlot("shop_belberen");
    var item = Braveland.Book3.GameData.Progress.Current.GetGeneratedItem(slot);
    player.AddGold(item.cost * 2);
    var gold = player.Gold;
    var items = new GameObject("Shop");
    var entry = Child<RandomPlayerItemShopItem>(items.transform, "Item");
    entry.slot = slot;
    entry.startAmount = 1;
    var empty = Child<RandomPlayerItemShopItem>(items.transform, "Empty");
    empty.slot = "nothing";
    var shop = OpenShop(entry, empty);
    // The slot named "nothing" gets no slot built, so only the real entry shows.
    Assert.Single(shop.GetComponentsInChildren<Braveland.Book3.ShopPopupItemSlot>());
    Assert.Equal(item.iconSprite, Slot(shop, entry).icon.currentSprite);

    // There are two taps but the start amount is 1, so one copy is bought and its cost is taken
    // once.
    Buy(shop, entry, 2);
    var bought = player.Items.Single();
    Assert.Equal((item, true, true, gold - item.cost), (bought.Item, bought.IsNew, player.NotifyHero, player.Gold));
    Assert.Contains(AchievementManager.reports, r => r.id == "shopping");

    // Another shop with the same item in stock: the owner cannot buy it again.
    var again = Child<RandomPlayerItemShopItem>(items.transform, "Again");
    again.slot = slot;
    again.startAmount = 1;
    // The new entry has its own stock of 1, but the player already owns the item, so the sale is
    // refused and the count and gold stay the same.
    Buy(OpenShop(again), again);
    Assert.Equal((1, gold - item.cost), (player.Items.Count, player.Gold));
  }

  [Fact]
  public void W7_SlotsRevealUnlockedUnitsBeforeCountingUpNewStock() {
    NewGame();
    var player = Book3Player.Current;
    player.AddCreatures(CreatureMetadata.Find("Pirate"), 1);
    var items = new GameObject("Shop");
    var shop = OpenShop(Pool(items.transform, "Pirate", 3), Pool(items.transform, "Cook", 2));
    var pirate = Slot(shop, shop.items[0]);
    var cook = Slot(shop, shop.items[1]);
    // Both slots start hidden with their covers on.
    Assert.Equal((0f, 1f, 0f, 1f), (pirate.opacityController.opacity, pirate.cover.opacity, cook.opacityController.opacity, cook.cover.opacity));
    EngineLoop.Run(20);
    Assert.Equal((1f, 0f, 1f, "3"), (pirate.opacityController.opacity, pirate.cover.opacity, pirate.transform.localScale.x, pirate.amountText.text));
    // The cook stays hidden because no cook is in the army yet.
    Assert.Equal(0f, cook.opacityController.opacity);
    shop.Close(null);

    // Another shop adds stock and the cook joins: the reveal plays first, then 3 counts up to 5.
    player.AddCreatures(CreatureMetadata.Find("Cook"), 1);
    shop = OpenShop(Pool(items.transform, "Pirate", 2), Pool(items.transform, "Cook", 1));
    pirate = Slot(shop, shop.items[0]);
    cook = Slot(shop, shop.items[1]);
    // The added stock has not started counting yet: the pirate still shows 3 while the cook's
    // cover is on.
    Assert.Equal(("3", 1f), (pirate.amountText.text, cook.cover.opacity));
    Until(() => pirate.amountText.text == "4");
    // By the time the count reaches 4, the cook is already uncovered and at full scale, which
    // proves the reveal ran first.
    Assert.Equal((0f, 1f), (cook.cover.opacity, cook.transform.localScale.x));
    Until(() => pirate.amountText.color.Equals(Color.white) && pirate.amountText.text == "5");
    var items2 = shop.items;
    shop.Close(null);
    // Reopening with the same item objects shows 5, so the stock added earlier is not added a
    // second time.
    Assert.Equal("5", Slot(OpenShop(items2), items2[0]).amountText.text);
  }

  [Fact]
  public void W7_AChestItemEquippedInTheHeroPopupRaisesTheShopsLeadershipCap() {
    // Seed 12 puts the ring (leadership 10, two shipboys) in the first chest.
    NewGame(seed: 12);
    var slot = "chest1";
    var item = Braveland.Book3.GameData.Progress.Current.GetGeneratedItem(slot);
    var player = Book3Player.Current;
    player.AddCreatures(CreatureMetadata.Find("Shipboy"), 1);
    Register<WorldMapScript>("pogo", map => {
      var b = Node(map, "B", 100f, Node(map, "A", 0f));
      Event<ChestEvent>(b, "Chest").slot = slot;
      Pool(Event<ShopEvent>(Node(map, "C", 200f, b), "Tavern"), "Shipboy", 3);
    });
    var map = Enter("pogo", "A");
    map.shopPopupPrototype = ShopPrototype();
    Tap(map.FindNode("B"));
    Tap<RewardPopup>();
    // On the first pass the single Shipboy already fills the cap, so the buy is refused and the
    // sum stays 1. The ring is then equipped from the hero popup. On the second pass its
    // leadership lets the buy through, and the sum becomes 2.
    for (int equipped = 0; equipped < 2; equipped++) {
      Tap(map.FindNode("C"));
      Until(() => Popup.top is ShopPopup);
      var shop = (ShopPopup)Popup.top;
      Slot(shop, shop.items.Single()).button.SimulateTap();
      Assert.Equal(1 + equipped, player.AvailableArmy.Sum(a => a.Count));
      Tap<ShopPopup>();
      Until(() => map.mapControlsEnabled);
      Assert.True(map.heroMenuButton.SimulateTap());
      Tap<HeroPopup>(item.name);
      Tap<HeroPopup>();
    }
    Assert.Same(item, Save.PeekSaveAtSlot(0).Player.GetEquippedItem(item.slot));
  }

  /// <summary>
  /// Skill ids given to every tree. Ropes are passed separately by each test.
  /// </summary>
  static readonly string[] Tree = { "DefenseHealer", "DefensePureIncome", "DefenseWalls", "EnduranceStudy", "CourageRetreat", "CourageMentor" };

  [Fact]
  public void W8_LearningASkillSpendsPointsAndBurnsTheClosedRope() {
    NewGame();
    var player = Book3Player.Current;
    player.AvailableSkillPoints = 3;
    var popup = OpenSkills(Tree, ("DefenseHealer", "DefenseWalls"), ("DefensePureIncome", "DefenseWalls"));
    var healer = Skill(popup, "DefenseHealer");
    var rope = Rope(popup, "DefensePureIncome-DefenseWalls");
    // The tree shows 3 stars. Healer's cost is shown, while Walls' cost is hidden because it
    // cannot be learned yet.
    Assert.Equal(("3", 1f, 0f), (popup.starsText.text, healer.cost.opacity, Skill(popup, "DefenseWalls").cost.opacity));

    healer.button.SimulateTap();
    var tooltip = Spawned.Last<SkillTooltip>();
    Assert.Equal(("PirateSkills.DefenseHealer.Title", 1), (tooltip.title, tooltip.cost));
    tooltip.button.SimulateTap();
    EngineLoop.Frame();
    // A destroyed Unity object compares false, so the Learn tap closed the tooltip within one
    // frame.
    Assert.False(tooltip);
    Assert.Equal(("2", "frame_gold"), (popup.starsText.text, healer.icon.currentSprite));
    Assert.Contains("DefenseHealer", ((Book3Player)Save.PeekSaveAtSlot(0).Player).Skills);
    // Learning Healer starts the burn on the rope from its sibling PureIncome, with one material
    // pushed. The rope from Healer stays fully opaque.
    Assert.Equal((1, 1f), (rope.sprite.pushedMaterialCount, Rope(popup, "DefenseHealer-DefenseWalls").sprite.opacity));
    EngineLoop.Run(50);
    // After 50 frames the burn is over: the material is popped and the rope is gone.
    Assert.Equal((0, 0f), (rope.sprite.pushedMaterialCount, rope.sprite.opacity));
    Assert.Equal("zaglushka", Skill(popup, "DefensePureIncome").icon.currentSprite);
    // With Healer learned, Walls now shows its cost.
    Assert.Equal(1f, Skill(popup, "DefenseWalls").cost.opacity);
  }

  [Fact]
  public void W8_TooltipsTellWhyASkillCannotBeLearned() {
    NewGame();
    var player = Book3Player.Current;
    player.Skills.Add("DefenseHealer");
    var popup = OpenSkills(Tree);
    foreach (var (id, message) in new[] {
      ("DefenseHealer", "AlreadyLearned"), ("EnduranceStudy", "PreviousRequired"), ("DefenseWalls", "NotEnoughPoints") }) {
      Skill(popup, id).button.SimulateTap();
      var tooltip = Spawned.Last<SkillTooltip>();
      // A null Tap means the tooltip has no Learn action. Walls fails only for lack of points,
      // since none were given.
      Assert.Equal(("PirateSkills." + message, null), (tooltip.message, tooltip.button.Tap));
    }
    // Finally locked by a learned sibling, or waiting for the courage branch: no tooltip.
    Skill(popup, "DefensePureIncome").button.SimulateTap();
    Skill(popup, "CourageRetreat").button.SimulateTap();
    EngineLoop.Frame();
    Assert.DoesNotContain(Spawned.all, s => s);
    // A released touch closes the tooltip.
    Skill(popup, "DefenseHealer").button.SimulateTap();
    EngineLoop.Frame();
    Assert.Single(Spawned.all, s => s);
    // An Up touch on the popup's touch layer, run for two frames, stands for a released tap.
    popup.touchLayer.Touches.Add(new PPTouch(PPTouchState.Up));
    EngineLoop.Run(2);
    Assert.DoesNotContain(Spawned.all, s => s);
  }

  [Fact]
  public void W8_CourageBranchUnlockPlaysOnceBeforeInput() {
    NewGame();
    Book3Player.Current.AvailableSkillPoints = 5;
    Save.Current.Variables.Data["enableCourageBranch"] = true;
    var popup = OpenSkills(Tree);
    var retreat = Skill(popup, "CourageRetreat");
    // While the unlock plays, the Ok button has no action, so input is blocked.
    Assert.Equal(("zaglushka", 0f, null), (retreat.icon.currentSprite, retreat.cost.opacity, popup.okButton.Tap));
    Until(() => popup.okButton.Tap != null);
    // Retreat is unlocked and shows its cost. Mentor's cost is still hidden.
    Assert.Equal((null, 1f, 0f), (retreat.icon.currentSprite, retreat.cost.opacity, Skill(popup, "CourageMentor").cost.opacity));
    // This flag makes later openings skip the animation, which is why the Ok button works at once
    // at 373.
    Assert.True(Save.Current.Variables.Data.Bool(SkillsPopup.EnableCourageBranchAnimated));
    popup.okButton.SimulateTap();

    popup = OpenSkills(Tree);
    Assert.NotNull(popup.okButton.Tap);
    // The army tab opens the army popup; the tree closes once it shows.
    popup.armyButton.SimulateTap();
    // The tree destroys itself once the army popup shows.
    Until(() => !popup);
    Tap<ArmyPopup>();
  }

  [Fact]
  public void W8_TutorialWaitsForTheFirstSkillTap() {
    NewGame(tutorials: true);
    Book3Player.Current.AvailableSkillPoints = 1;
    Register<WorldMapScript>("pogo", map => {
      Node(map, "A", 0f);
      map.tutorialMessagePrototype = Child<BattleTutorialMessage>(map, "Message");
      map.tutorialMessagePrototype.gameObject.AddComponent<Spawned>();
    });
    Enter("pogo", "A");
    var popup = OpenSkills(Tree);
    var healer = Skill(popup, "DefenseHealer");
    var arrow = popup.transform.Find("Arrow");
    // The first message shows while Ok still takes no input.
    Assert.Equal((false, "Tutorial3.Skills.1"), (popup.okButton.ShouldReceiveInput, Spawned.Last<BattleTutorialMessage>().text));
    // Healer's button gets its action only when the second step starts.
    Until(() => healer.button.Tap != null);
    var message = Spawned.Last<BattleTutorialMessage>();
    // The arrow is reparented under the second message and shown.
    Assert.Equal(("Tutorial3.Skills.2", message.transform, true), (message.text, arrow.parent, arrow.gameObject.activeSelf));
    healer.button.SimulateTap();
    EngineLoop.Frame();
    Assert.False(message);
    Assert.True(popup.okButton.ShouldReceiveInput);
    // Tapping the skill ends the tutorial and records it as completed in the save.
    Assert.Contains(SkillsPopup.TutorialId, Save.PeekSaveAtSlot(0).Progress.completedTutorials);
  }
}
