/*
 * A node event that passes every notification to SeaRandomEvents.ProcessNotification, with itself
 * as the event.
 */
using System.Collections;
using LitJson;

namespace Braveland.Book3
{
  public class SeaBattleUtilityEvent : NodeEvent
  {
    public override IEnumerator ProcessNotification(JValue notification)
    {
      return SeaRandomEvents.ProcessNotification(this, notification);
    }
  }
}
