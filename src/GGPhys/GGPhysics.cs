using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Mathematics;

namespace GGPhys
{
	public struct PhysicsEntity
	{
		// One more than the entity's index, so that the default entity is invalid.
		public int id;

		public static readonly PhysicsEntity invalid = default;

		public bool IsValid() => id > 0;
	}

	// A horizontal capsule: a box between two end circles as wide as it is high.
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

	public struct RayCastHit
	{
		public PhysicsEntity entity;
		public float2 point, normal;
		public float distance;

		public static readonly RayCastHit invalid = default;

		public bool DidHit() => entity.IsValid();
	}

	public class PhysicsWorld
	{
		public readonly List<EntityState> entities = new();
		// Per layer, the layers it collides with.
		public readonly int[] layerCollisionMasks = Enumerable.Repeat(-1, 32).ToArray();
		// Per cell, the layers it collides on.
		public readonly Dictionary<int2, int> tiles = new();
		public float2 gridPosition;
	}

	// Bodies of unit mass without gravity. Velocity is damped; a body that stays slow for a while
	// falls asleep until a non-zero force wakes it.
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
				(state.isAsleep, state.stillTime) = (false, 0);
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
						(state.isAsleep, state.velocity) = (true, default);
				}
				state.force = default;
				world.entities[i] = state;
			}
		}

		// The point nearest to the given one on the segment between a body's end circles' centres.
		static float2 OnSegment(EntityState state, float2 point) =>
			new float2(Math.Clamp(point.x, state.position.x - state.collider.halfLength, state.position.x + state.collider.halfLength), state.position.y);

		// Pushes a body out of the cells its layer collides with, and stops its motion into them.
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

		public static RayCastHit RayCast(float2 origin, float2 direction, float length, int mask) => CircleCast(origin, direction, 0, length, mask);

		public static NativeList<RayCastHit> RayCastAll(float2 origin, float2 direction, float length, Allocator allocator, int mask) =>
			CircleCastAll(origin, direction, 0, length, allocator, mask);

		public static RayCastHit CircleCast(float2 origin, float2 direction, float radius, float length, int mask) =>
			Query(mask, state => Cast(state, origin, direction, radius, length)).OrderBy(hit => hit.distance).FirstOrDefault();

		public static NativeList<RayCastHit> CircleCastAll(float2 origin, float2 direction, float radius, float length, Allocator allocator, int mask) =>
			ToNativeList(Query(mask, state => Cast(state, origin, direction, radius, length)), allocator);

		public static PhysicsEntity OverlapPoint(float2 point, int mask) => OverlapCircle(point, 0, mask);

		public static NativeList<PhysicsEntity> OverlapPointAll(float2 point, Allocator allocator, int mask) => OverlapCircleAll(point, 0, allocator, mask);

		// A cast that goes nowhere finds what the circle overlaps.
		public static PhysicsEntity OverlapCircle(float2 point, float radius, int mask) => CircleCast(point, default, radius, 0, mask).entity;

		public static NativeList<PhysicsEntity> OverlapCircleAll(float2 point, float radius, Allocator allocator, int mask) =>
			ToNativeList(Query(mask, state => Cast(state, point, default, radius, 0)).Select(hit => hit.entity), allocator);

		public static PhysicsEntity OverlapBox(float2 point, float2 size, float angleDegrees, int mask) =>
			Query(mask, state => Box(state, point, size, angleDegrees)).FirstOrDefault().entity;

		public static NativeList<PhysicsEntity> OverlapBoxAll(float2 point, float2 size, float angleDegrees, Allocator allocator, int mask) =>
			ToNativeList(Query(mask, state => Box(state, point, size, angleDegrees)).Select(hit => hit.entity), allocator);

		// What the test finds of every entity on a layer in the mask.
		static IEnumerable<RayCastHit> Query(int mask, Func<EntityState, RayCastHit?> test)
		{
			for (int i = 0; i < world.entities.Count; i++)
			{
				var state = world.entities[i];
				if ((mask & 1 << state.collider.layer) != 0 && test(state) is RayCastHit hit)
				{
					hit.entity = new PhysicsEntity { id = i + 1 };
					yield return hit;
				}
			}
		}

		static NativeList<T> ToNativeList<T>(IEnumerable<T> items, Allocator allocator)
		{
			var list = new NativeList<T>(allocator);
			foreach (var item in items)
				list.Add(item);
			return list;
		}

		// Where a circle swept along a unit direction first touches a body's capsule within length.
		static RayCastHit? Cast(EntityState state, float2 origin, float2 direction, float radius, float length)
		{
			float reach = state.collider.radius + radius, halfLength = state.collider.halfLength;
			var distance = math.length(origin - OnSegment(state, origin)) <= reach ? 0 : float.PositiveInfinity;
			// Unless it starts there, it enters through an end circle or a flat side.
			foreach (var end in new[] { -halfLength, halfLength })
			{
				var offset = origin - state.position - new float2(end, 0);
				float b = math.dot(offset, direction), d = b * b - math.dot(offset, offset) + reach * reach;
				if (d >= 0 && -b - MathF.Sqrt(d) >= 0)
					distance = MathF.Min(distance, -b - MathF.Sqrt(d));
			}
			foreach (var side in new[] { -reach, reach })
			{
				var t = (state.position.y + side - origin.y) / direction.y;
				if (t >= 0 && Math.Abs(origin.x + direction.x * t - state.position.x) <= halfLength)
					distance = MathF.Min(distance, t);
			}
			if (distance > length)
				return null;
			var center = origin + direction * distance;
			var normal = distance == 0 ? -direction : (center - OnSegment(state, center)) / reach;
			return new RayCastHit { point = center - normal * radius, normal = normal, distance = distance };
		}

		// Whether a box turned anticlockwise about its centre comes within a body's radius of its
		// segment: the distance to the box is convex along it, and a ternary search finds its least.
		static RayCastHit? Box(EntityState state, float2 center, float2 size, float angleDegrees)
		{
			float angle = angleDegrees * MathF.PI / 180, cos = MathF.Cos(angle), sin = MathF.Sin(angle);
			float Distance(float x)
			{
				var p = state.position + new float2(x, 0) - center;
				var inBox = new float2(p.x * cos + p.y * sin, p.y * cos - p.x * sin);
				return math.length(inBox - new float2(Math.Clamp(inBox.x, -size.x / 2, size.x / 2), Math.Clamp(inBox.y, -size.y / 2, size.y / 2)));
			}
			float low = -state.collider.halfLength, high = state.collider.halfLength;
			for (int i = 0; i < 50; i++)
			{
				float third = (high - low) / 3;
				if (Distance(low + third) < Distance(high - third))
					high -= third;
				else
					low += third;
			}
			return Distance(low) <= state.collider.radius ? new RayCastHit() : null;
		}
	}
}
