/*
 * A shop entry selling the item generated for its slot in the current progress. The item is
 * fetched on first access and then cached. The entry is available only while such an item exists,
 * and can be bought only if the player does not already own it. Buying adds the item flagged as
 * new and sets NotifyHero before the base purchase runs.
 */
using System.Collections;
using Braveland.GameData;
using UnityEngine;

namespace Braveland.Book3
{
  public class RandomPlayerItemShopItem : ShopItem
  {
    [GameData.ItemGenerationSlot("shop")]
    public string slot;

    private Item _item;

    private Item item
    {
      get
      {
        // Only a found item is cached; a missing one is looked up again on every access.
        if (_item)
          return _item;
        else
          return _item = GameData.Progress.Current.GetGeneratedItem(slot);
      }
    }

    public override bool isAvailable
    {
      get { return item; }
    }

    public override ShopItemIconInfo GetIcon()
    {
      var result = base.GetIcon();

      result.position = ShopItemIconPosition.Center;
      result.sprite = item.iconSprite;
      result.bundle = item.iconBundle;

      return result;
    }

    public override int GetCost()
    {
      return item.cost;
    }

    public override bool CanBeBought()
    {
      return !Braveland.GameData.Save.Current.Player.Items.Exists(x => x != null && x.Item != null && x.Item == item);
    }

    public override IEnumerator Buy()
    {
      AchievementManager.ReportAchievement("shopping");

      var player = Braveland.GameData.Save.Current.Player;

      // Guards a Buy call made despite CanBeBought, finishing the base purchase without adding a
      // duplicate.
      if (player.Items.Exists(x => x != null && x.Item != null && x.Item == item))
        return base.Buy();

      player.Items.Add(new PlayerItem { Item = item, IsNew = true });

      player.NotifyHero = true;

      return base.Buy();
    }

    public override bool HasHint()
    {
      return true;
    }

    public override IEnumerator ShowHint()
    {
      var popup = WorldMap.current.MakeItemInfo(item);

      popup.transform.Translate(0, 0, -5);

      while (popup)
        yield return null;
    }
  }
}
