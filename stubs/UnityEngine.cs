// A stand-in for the Unity engine, not Unity: only the members that the scripts call, and
// PlayerLoop, which plays the scene as Unity would. Whoever plays it sets Input's fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// This stub destroys at once and sends OnDestroy right away, whereas Unity delays
		/// destruction until the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject gameObject && PlayerLoop.objects.Remove(gameObject))
				gameObject.components.ToList().ForEach(Destroy);
			else if (obj is Component component && component.gameObject.components.Remove(component))
				PlayerLoop.Send(component, "OnDestroy");
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new();
		public int layer;
		public Transform transform;

		public GameObject()
		{
			transform = AddComponent<Transform>();
			PlayerLoop.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity calls Awake during AddComponent on an active object; this stub waits for the
			// next Frame to call it.
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() =>
			PlayerLoop.objects.Where(o => o.transform.Ancestors().Contains(transform)).SelectMany(o => o.components.OfType<T>()).ToArray();
	}

	public class MonoBehaviour : Component
	{
		// 0 until Awake, 1 until Start, then 2.
		internal int stage;
	}

	// Plays the scene: Awake on all new components, then Start, then FixedUpdate, Update, LateUpdate.
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new();

		static MonoBehaviour[] Behaviours => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();

		/// <summary>
		/// Unity runs FixedUpdate as many times as whole fixed steps fit in the time elapsed, which
		/// can be zero. This stub runs it exactly once per Frame, so each Frame is one physics step
		/// of fixedDeltaTime.
		/// </summary>
		public static void Frame()
		{
			for (int stage = 0; stage < 2; stage++)
				foreach (var behaviour in Behaviours.Where(b => b.stage == stage))
				{
					behaviour.stage++;
					Send(behaviour, stage == 0 ? "Awake" : "Start");
				}
			foreach (var message in new[] { "FixedUpdate", "Update", "LateUpdate" })
				foreach (var behaviour in Behaviours)
					Send(behaviour, message);
			Input.buttonsDown.Clear();
		}

		public static void DrawGizmos() => Array.ForEach(Behaviours, behaviour => Send(behaviour, "OnDrawGizmos"));

		public static void Clear() => objects.ToList().ForEach(Object.Destroy);

		// Unity calls its messages by name, private ones too.
		internal static void Send(Component component, string message) =>
			component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	// Moves and scales with its parent; there is no rotation.
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = new(1, 1, 1);

		Vector3 ParentScale => parent?.lossyScale ?? new Vector3(1, 1, 1);
		Vector3 ParentPosition => parent?.position ?? default;

		public Vector3 lossyScale => Vector3.Scale(ParentScale, localScale);

		public Vector3 position
		{
			get => ParentPosition + Vector3.Scale(ParentScale, localPosition);
			set
			{
				Vector3 offset = value - ParentPosition, scale = ParentScale;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		// This transform, its parent, and so on up.
		internal IEnumerable<Transform> Ancestors()
		{
			for (var transform = this; transform != null; transform = transform.parent)
				yield return transform;
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public record struct Vector2(float x, float y)
	{
		public Vector2 normalized => ((Vector3)this).normalized;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
		public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public record struct Vector3(float x, float y, float z = 0)
	{
		public static Vector3 left => new(-1, 0);
		public static Vector3 right => new(1, 0);
		public static Vector3 forward => new(0, 0, 1);

		public Vector3 normalized => MathF.Sqrt(x * x + y * y + z * z) is var magnitude && magnitude > 1e-5f ? this / magnitude : default;

		internal static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public record struct Vector3Int(int x, int y, int z);

	public struct BoundsInt
	{
		public Vector3Int min, max;
	}

	public record struct Color(float r, float g, float b, float a = 1)
	{
		public static Color green => new(0, 1, 0);
		public static Color red => new(1, 0, 0);
		public static Color cyan => new(0, 1, 1);
		public static Color white => new(1, 1, 1);

		public static Color operator *(float d, Color c) => new(c.r * d, c.g * d, c.b * d, c.a * d);

		public static Color HSVToRGB(float H, float S, float V)
		{
			float Channel(float n)
			{
				var k = (n + H * 6) % 6;
				return V - V * S * Math.Clamp(MathF.Min(k, 4 - k), 0, 1);
			}
			return new Color(Channel(5), Channel(3), Channel(1));
		}

		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Quaternion
	{
		internal N.Quaternion value;

		public static Quaternion AngleAxis(float angle, Vector3 axis) =>
			new() { value = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(new(axis.x, axis.y, axis.z)), angle * MathF.PI / 180) };
	}

	// Unity maps column vectors, System.Numerics row vectors: Unity's a * b is b * a here.
	public struct Matrix4x4
	{
		internal N.Matrix4x4 value;

		public static Matrix4x4 identity => new() { value = N.Matrix4x4.Identity };
		public static Matrix4x4 Translate(Vector3 v) => new() { value = N.Matrix4x4.CreateTranslation(v.x, v.y, v.z) };
		public static Matrix4x4 Rotate(Quaternion q) => new() { value = N.Matrix4x4.CreateFromQuaternion(q.value) };
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new() { value = b.value * a.value };

		internal Vector2 MultiplyPoint(Vector3 p)
		{
			var v = N.Vector3.Transform(new(p.x, p.y, p.z), value);
			return new Vector2(v.X, v.Y);
		}
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new() { value = value };
	}

	public enum KeyCode { A, D, S, W }

	public static class Input
	{
		public static HashSet<KeyCode> keys = new();
		// Pressed this frame: PlayerLoop clears them after it.
		public static HashSet<int> buttonsDown = new();
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Application
	{
		/// <summary>
		/// This is always true in this stub; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying = true;
	}

	// A screen point is the same world point.
	public class Camera
	{
		public static Camera main = new();
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	public static class Physics2D
	{
		static readonly int[] _layerCollisionMasks = Enumerable.Repeat(-1, 32).ToArray();

		public static int GetLayerCollisionMask(int layer) => _layerCollisionMasks[layer];
		public static void SetLayerCollisionMask(int layer, int layerMask) => _layerCollisionMasks[layer] = layerMask;
	}

	// Prints each drawing in the plane, the matrix applied.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		static void Print(string shape, Vector3 at, string rest) =>
			Console.WriteLine($"gizmo {color} {shape} {matrix.MultiplyPoint(at)} {rest}");

		public static void DrawLine(Vector3 from, Vector3 to) => Print("line", from, $"to {matrix.MultiplyPoint(to)}");
		public static void DrawSphere(Vector3 center, float radius) => Print("sphere", center, $"radius {radius:F2}");
		public static void DrawWireSphere(Vector3 center, float radius) => Print("wire sphere", center, $"radius {radius:F2}");

		public static void DrawWireCube(Vector3 center, Vector3 size) =>
			Print("wire cube", center, "corners " + string.Join(" ",
				new[] { (1, 1), (-1, 1), (-1, -1), (1, -1) }.Select(c => matrix.MultiplyPoint(center + new Vector3(c.Item1 * size.x, c.Item2 * size.y) / 2))));
	}

	/// <summary>
	/// This stub's attribute adds nothing, whereas Unity adds the required component when the
	/// script is added.
	/// </summary>
	public class RequireComponent(Type requiredComponent) : Attribute { }

	public class ExecuteInEditMode : Attribute { }

	public class SpaceAttribute : Attribute { }

	public class HeaderAttribute(string header) : Attribute { }

	public class RangeAttribute(float min, float max) : Attribute { }
}
