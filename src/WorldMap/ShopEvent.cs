using System.Collections;
using UnityEngine;

/// <summary>
/// A shop on a node: after its story method, opens the map's shop with the ShopItems under the
/// event, each keeping its state in the event's config under its name. Shops stay enabled.
/// </summary>
public class ShopEvent : NodeEvent
{
	public override IEnumerator Fire()
	{
		yield return base.Fire();
		var shop = Instantiate(node.map.shopPopupPrototype, new Vector3(0f, 0f, 20f), Quaternion.identity);
		shop.items = GetComponentsInChildren<ShopItem>();
		foreach (var item in shop.items)
			item.config = WorldMapElement.Child(configW, item.name);
		shop.gameObject.SetActive(true);
		while (shop)
			yield return null;
	}
}
