/*
 * Drops z, giving the plane point the physics works in.
 */
using UnityEngine;
using Unity.Mathematics;

namespace GGUtil
{
	public static class MathExtensions
	{
		public static float2 AsFloat2(this Vector3 v) => new float2(v.x, v.y);
	}
}
