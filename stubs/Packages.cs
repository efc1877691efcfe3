// A stand-in for Unity's Tilemaps, Collections and Mathematics packages, not those packages: only
// the members that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Tilemaps
{
	public class TileBase : Object { }

	// Cells one unit wide, the grid's origin at the tilemap's position.
	public class Tilemap : Component
	{
		readonly Dictionary<Vector3Int, TileBase> _tiles = new();

		/// <summary>
		/// This stub recomputes the bounds from the current tiles, so they shrink when tiles are
		/// removed; Unity keeps them until CompressBounds.
		/// </summary>
		public BoundsInt cellBounds => _tiles.Count == 0 ? default : new BoundsInt
		{
			min = new(_tiles.Keys.Min(c => c.x), _tiles.Keys.Min(c => c.y), 0),
			max = new(_tiles.Keys.Max(c => c.x) + 1, _tiles.Keys.Max(c => c.y) + 1, 1)
		};

		public TileBase GetTile(Vector3Int position) => _tiles.GetValueOrDefault(position);

		public void SetTile(Vector3Int position, TileBase tile)
		{
			if (tile == null)
				_tiles.Remove(position);
			else
				_tiles[position] = tile;
		}

		public Vector3Int WorldToCell(Vector3 worldPosition)
		{
			var local = worldPosition - transform.position;
			return new((int)MathF.Floor(local.x), (int)MathF.Floor(local.y), 0);
		}
	}
}

namespace Unity.Collections
{
	public enum Allocator { Temp, TempJob, Persistent }

	public struct NativeList<T>
	{
		List<T> _items;

		/// <summary>
		/// The allocator is ignored in this stub; Unity's NativeList allocates native memory of
		/// that kind.
		/// </summary>
		public NativeList(Allocator allocator) => _items = new();

		public bool IsCreated => _items != null;
		public int Length => _items.Count;
		public T this[int index] => _items[index];
		public void Add(T value) => _items.Add(value);
		public void Dispose() => _items = null;
	}
}

namespace Unity.Mathematics
{
	public record struct float2(float x, float y)
	{
		public static float2 operator +(float2 a, float2 b) => new(a.x + b.x, a.y + b.y);
		public static float2 operator -(float2 a, float2 b) => new(a.x - b.x, a.y - b.y);
		public static float2 operator -(float2 a) => new(-a.x, -a.y);
		public static float2 operator *(float2 a, float b) => new(a.x * b, a.y * b);
		public static float2 operator /(float2 a, float b) => new(a.x / b, a.y / b);
		public static implicit operator float2(Vector2 v) => new(v.x, v.y);
		public static implicit operator Vector2(float2 v) => new(v.x, v.y);
	}

	public record struct int2(int x, int y);

	public static class math
	{
		public static float dot(float2 x, float2 y) => x.x * y.x + x.y * y.y;
		public static float length(float2 x) => MathF.Sqrt(dot(x, x));
	}
}
