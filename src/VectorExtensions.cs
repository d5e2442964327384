using UnityEngine;

/// <summary>
/// Distances on the ground plane: height differences are ignored.
/// </summary>
public static class VectorExtensions
{
	public static float SqrDistanceXZ(this Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return dx * dx + dz * dz;
	}
}
