/*
 * GGRigidBody reads a body's layer and capsule size from this, once, in Start.
 */
using UnityEngine;

namespace GGPhys.Unity
{
	public abstract class GGColliderBase : MonoBehaviour
	{
		public abstract ColliderData GetColliderData();
	}
}
