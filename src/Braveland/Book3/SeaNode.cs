using System.Collections;
using UnityEngine;

namespace Braveland.Book3
{
  public class SeaNode : Node
  {
    public SeaMidNode[] helperNodes;

    public override bool isEnabled
    {
      get { return base.isEnabled; }
      set
      {
        // Whenever the node goes from disabled to enabled, the helper nodes are enabled too;
        // disabling leaves them unchanged.
        if (!base.isEnabled && value && helperNodes != null && helperNodes.Length > 0)
          for (int i = 0; i < helperNodes.Length; i++)
          {
            if (helperNodes[i])
              helperNodes[i].isEnabled = true;
          }

        base.isEnabled = value;
      }
    }

    public virtual IEnumerator OnIslandStep(SeaIsland island)
    {
      // Loads the island's level at its start node and returns null.
      map.LoadScreen(WorldMap.ConfigureLevel(island.name, island.startNode));
      return null;
    }

    protected override string ResolveSpotSprite(NodeEvent e)
    {
      return _sprite.startSprite;
    }
  }
}
