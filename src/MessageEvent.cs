/*
 * Shows a text message and waits for it, then clears its own enabled flag unless stayEnabled,
 * enables the listed nodes and events, and finally runs the optional named coroutine.
 */
using UnityEngine;
using System.Collections;

public class MessageEvent : NodeEvent {
    public string text;
    [WorldMapEventAttribute( typeof(MessageEvent) )]
    public string onComplete;
    public bool stayEnabled = false;

    public Node[] enableNodes;
    public NodeEvent[] enableEvents;

    public override IEnumerator Fire() {
        yield return node.map.ShowMessage( text );
        if( !stayEnabled )
            isEnabled = false;

        if (enableNodes != null) {
            foreach (var n in enableNodes) {
                // Null array entries are skipped.
                if (n == null)
                    continue;
                n.isEnabled = true;
            }
        }

        if (enableEvents != null) {
            foreach (var e in enableEvents) {
                if (e == null)
                    continue;
                e.isEnabled = true;
            }
        }

        // onComplete is a method name started on WorldMap.current.script with this event as its
        // argument, and Fire waits for it to finish.
        if( !string.IsNullOrEmpty( onComplete ) )
            yield return WorldMap.current.script.StartCoroutine( onComplete, this );
    }
}
