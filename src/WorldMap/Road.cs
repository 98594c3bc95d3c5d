using UnityEngine;

/// <summary>
/// A road between two nodes, baked into points relative to the start node's position. It may be
/// walked in either direction.
/// </summary>
[System.Serializable]
public class Road
{
	public Node from;
	public Node to;
	public Vector2[] bakedPath;
	public float bakedLength;
}
