/*
 * A sea node whose island is closed until its first step. The first OnIslandStep runs closedScript
 * with the island and records isOpened in the node config. Every step, including the first, then
 * runs the base step, which loads the island's level.
 */
using System.Collections;
using LitJson;
using UnityEngine;

namespace Braveland.Book3
{
  public class SeaNodeTanos : SeaNode
  {
    [PPSpriteProperty]
    public string closedSprite;

    [WorldMapEvent(typeof(SeaIsland))]
    public string closedScript;

    public bool isOpened
    {
      get { return config.Bool("isOpened"); }
      set { configW["isOpened"] = value; }
    }

    public override IEnumerator OnIslandStep(SeaIsland island)
    {
      if (!isOpened)
      {
        yield return map.script.StartCoroutine(closedScript, island);

        isOpened = true;
      }

      var e = base.OnIslandStep(island);

      // The base step returns null, so this check covers that case.
      if (e != null)
        while (e.MoveNext())
        {
          yield return e.Current;
        }
    }
  }
}
