using UnityEngine;
using GGUtil;

namespace GGPhys.Unity
{
	/// <summary>
	/// Adds a body to the world from this object's position and collider; the object follows it.
	/// </summary>
	public class GGRigidBody : MonoBehaviour
	{
		public PhysicsEntity entity;

		void Start()
		{
			entity = GGPhysics.AddEntity(transform.position.AsFloat2(), GetComponent<GGColliderBase>().GetColliderData());
		}

		void Update()
		{
			transform.position = (Vector2)GGPhysics.GetEntityState(entity).position;
		}
	}
}
