using UnityEngine;
using System.Collections;
using Braveland.GameData;

namespace Braveland.Book3
{
  /// <summary>
  /// Globalmap 'port' event.
  /// </summary>
  public class PortEvent : NodeEvent
  {
    /// <summary>
    /// The node on the globalmap where to load.
    /// </summary>
    public string globalNode;
    /// <summary>
    /// The function to call on enter.
    /// </summary>
    [WorldMapEvent(typeof(PortEvent))]
    public string onFire;

    private bool _cancel;

    /// <summary>
    /// Processes event logic.
    /// </summary>
    public override IEnumerator Fire()
    {
      // The onFire script may call Cancel; in that case the step is undone and the global map is
      // not loaded.
      var map = node.map;
      _cancel = false;

      // call event script
      if(!string.IsNullOrEmpty(onFire)) yield return map.script.StartCoroutine(onFire, this);

      if(_cancel)
      {
        // Stops the rest of the node's events and returns to the previous node.
        stopExecution = true;
        map.StepBack();

        yield break;
      }

      map.LoadScreen(WorldMap.ConfigureLevel("global", globalNode));

      // resave current save
      Save.Current.Store();
    }

    public override string GetSpotSprite()
    {
      return "spot_port";
    }

    /// <summary>
    /// Cancels the action.
    /// </summary>
    public void Cancel()
    {
      _cancel = true;
    }
  }
}
