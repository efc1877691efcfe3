using System;
using System.Collections.Generic;
using Unity.Mathematics;

namespace GGPhys
{
	public struct PhysicsEntity
	{
		// One more than the entity's index in the world, so that the default entity is invalid.
		public int id;

		public static readonly PhysicsEntity invalid = default;

		public bool IsValid() => id > 0;
	}

	/// <summary>
	/// A horizontal capsule: a box between two end circles whose diameter is the height.
	/// </summary>
	public struct ColliderData
	{
		public int layer;
		public float2 size;

		public float radius => size.y / 2;
		public float halfLength => size.x / 2 - radius;
	}

	public struct EntityState
	{
		public float2 position, velocity, force;
		public bool isAsleep;
		public float stillTime;
		public ColliderData collider;
	}

	public class PhysicsWorld
	{
		public readonly List<EntityState> entities = new List<EntityState>();
	}

	/// <summary>
	/// Bodies of unit mass without gravity. Velocity is damped; a body that stays slow for a while
	/// falls asleep until a non-zero force wakes it.
	/// </summary>
	public static class GGPhysics
	{
		public const float damping = 5, sleepSpeed = 0.05f, timeToSleep = 0.5f;

		public static PhysicsWorld world;

		public static PhysicsEntity AddEntity(float2 position, ColliderData collider)
		{
			world.entities.Add(new EntityState { position = position, collider = collider });
			return new PhysicsEntity { id = world.entities.Count };
		}

		public static EntityState GetEntityState(PhysicsEntity entity) => world.entities[entity.id - 1];

		// The force acts for the next step only.
		public static void AddForce(PhysicsEntity entity, float2 force)
		{
			var state = GetEntityState(entity);
			state.force += force;
			if (force.x != 0 || force.y != 0)
			{
				state.isAsleep = false;
				state.stillTime = 0;
			}
			world.entities[entity.id - 1] = state;
		}

		public static void Step(float deltaTime)
		{
			for (int i = 0; i < world.entities.Count; i++)
			{
				var state = world.entities[i];
				if (!state.isAsleep)
				{
					state.velocity = (state.velocity + state.force * deltaTime) / (1 + damping * deltaTime);
					state.position += state.velocity * deltaTime;
					state.stillTime = math.length(state.velocity) < sleepSpeed ? state.stillTime + deltaTime : 0;
					if (state.stillTime >= timeToSleep)
					{
						state.isAsleep = true;
						state.velocity = default;
					}
				}
				state.force = default;
				world.entities[i] = state;
			}
		}
	}
}
