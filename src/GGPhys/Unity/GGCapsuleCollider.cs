using UnityEngine;
using Unity.Mathematics;

namespace GGPhys.Unity
{
	/// <summary>
	/// A horizontal capsule, size times the object's scale, on the object's layer.
	/// </summary>
	public class GGCapsuleCollider : GGColliderBase
	{
		public Vector2 size;

		public override ColliderData GetColliderData() => new ColliderData
		{
			layer = gameObject.layer,
			size = new float2(transform.lossyScale.x * size.x, transform.lossyScale.y * size.y)
		};
	}
}
