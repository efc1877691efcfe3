using UnityEngine;
using GGUtil;

namespace GGPhys.Unity
{
	/// <summary>
	/// Creates the physics world, its tile grid placed at this object's position, and steps it
	/// every fixed update.
	/// </summary>
	public class GGWorld : MonoBehaviour
	{
		void Awake()
		{
			GGPhysics.world = new PhysicsWorld { gridPosition = transform.position.AsFloat2() };
		}

		void FixedUpdate()
		{
			GGPhysics.Step(Time.fixedDeltaTime);
		}

		void OnDestroy()
		{
			GGPhysics.world = null;
		}
	}
}
