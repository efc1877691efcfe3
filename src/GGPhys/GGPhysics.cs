using System;
using System.Collections.Generic;
using System.Linq;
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
		// Per layer, the layers that it collides with.
		public readonly int[] layerCollisionMasks = Enumerable.Repeat(-1, 32).ToArray();
		// Per cell, the layers that it collides on.
		public readonly Dictionary<int2, int> tiles = new Dictionary<int2, int>();
		public float2 gridPosition;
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

		public static void SetLayerCollisionMask(int layer, int mask) => world.layerCollisionMasks[layer] = mask;

		public static void SetTileCollision(int2 cell, int layer, bool collides)
		{
			world.tiles.TryGetValue(cell, out var layers);
			world.tiles[cell] = collides ? layers | 1 << layer : layers & ~(1 << layer);
		}

		public static bool GetTileCollision(int2 cell, int layer) => world.tiles.TryGetValue(cell, out var layers) && (layers & 1 << layer) != 0;

		public static float2 WorldToLocal(float2 position) => position - world.gridPosition;

		// Cells are one unit wide.
		public static int2 LocalToCell(float2 local) => new int2((int)MathF.Floor(local.x), (int)MathF.Floor(local.y));

		public static void Step(float deltaTime)
		{
			for (int i = 0; i < world.entities.Count; i++)
			{
				var state = world.entities[i];
				if (!state.isAsleep)
				{
					state.velocity = (state.velocity + state.force * deltaTime) / (1 + damping * deltaTime);
					state.position += state.velocity * deltaTime;
					PushOutOfTiles(ref state);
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

		// The point of a body's capsule segment, between the centres of its end circles, nearest to
		// the given point.
		static float2 OnSegment(EntityState state, float2 point)
		{
			var halfLength = state.collider.halfLength;
			return new float2(Math.Clamp(point.x, state.position.x - halfLength, state.position.x + halfLength), state.position.y);
		}

		// Pushes a body out of the cells that its layer collides with, and takes away its velocity
		// into them.
		static void PushOutOfTiles(ref EntityState state)
		{
			var radius = state.collider.radius;
			var extent = new float2(state.collider.size.x / 2, radius);
			int2 min = LocalToCell(WorldToLocal(state.position - extent)), max = LocalToCell(WorldToLocal(state.position + extent));
			for (int x = min.x; x <= max.x; x++)
				for (int y = min.y; y <= max.y; y++)
				{
					if (!world.tiles.TryGetValue(new int2(x, y), out var layers) || (layers & world.layerCollisionMasks[state.collider.layer]) == 0)
						continue;
					var corner = world.gridPosition + new float2(x, y);
					var onSegment = OnSegment(state, corner + new float2(0.5f, 0.5f));
					var offset = onSegment - new float2(Math.Clamp(onSegment.x, corner.x, corner.x + 1), Math.Clamp(onSegment.y, corner.y, corner.y + 1));
					var distance = math.length(offset);
					if (distance > 0 && distance < radius)
					{
						var normal = offset / distance;
						state.position += normal * (radius - distance);
						state.velocity -= normal * MathF.Min(0, math.dot(state.velocity, normal));
					}
				}
		}
	}
}
