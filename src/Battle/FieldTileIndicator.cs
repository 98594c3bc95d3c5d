using UnityEngine;

/// <summary>
/// A floating indicator above a tile (prefab "Indicators/CoinsIndicator").
/// </summary>
public class FieldTileIndicator : MonoBehaviour
{
}
