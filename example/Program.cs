// The start: plays the scene from commands typed one a line, as a player would, and prints what
// each script did.
using System;
using System.Globalization;
using System.Linq;
using Unity.Mathematics;
using GGPhys;
using GGPhys.Unity;
using UnityEngine;

var scene = new Scene();
PlayerLoop.Frame();
var visuals = scene.visuals;
Console.WriteLine($"capsule {scene.player.GetComponent<GGCapsuleCollider>().size}: box scale {visuals.boxVisual.transform.localScale}, "
	+ $"circles scale {visuals.circleVisualLeft.transform.localScale} at {visuals.circleVisualLeft.transform.localPosition} and {visuals.circleVisualRight.transform.localPosition}");
Console.WriteLine($"layer {scene.coloured.layer}: hue {scene.coloured.layer / 32f}, colour {scene.coloured.GetComponent<SpriteRenderer>().color}");

for (string line; (line = Console.ReadLine()) != null;)
{
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
	try
	{
		switch (words.FirstOrDefault())
		{
			case "keys" when words.Length == 3:
				Input.keys = words[1].Trim('-').Select(c => Enum.Parse<KeyCode>(c.ToString(), true)).ToHashSet();
				for (int i = int.Parse(words[2]); i > 0; i--)
					PlayerLoop.Frame();
				Input.keys.Clear();
				var state = GGPhysics.GetEntityState(scene.player.GetComponent<GGRigidBody>().entity);
				Console.WriteLine($"player at {scene.player.transform.position}, {(state.isAsleep ? "asleep" : "awake")}, "
					+ $"colours {string.Join(" ", scene.player.transform.GetComponentsInChildren<SpriteRenderer>().Select(s => s.color))}");
				continue;
			case "click" when words.Length == 3:
				Input.mousePosition = new Vector3(Number(1), Number(2));
				Input.buttonsDown.Add(0);
				PlayerLoop.Frame();
				var cell = GGPhysics.LocalToCell(GGPhysics.WorldToLocal(new float2(Number(1), Number(2))));
				Console.WriteLine($"cell ({cell.x}, {cell.y}): collision on layer 0 {GGPhysics.GetTileCollision(cell, 0)}, "
					+ $"tile {scene.map.GetTile(scene.map.WorldToCell(Input.mousePosition)) != null}");
				continue;
			case "layers" when words.Length == 4 && words[3] is "on" or "off":
				int a = int.Parse(words[1]), b = int.Parse(words[2]);
				Physics2D.SetLayerCollisionMask(a, words[3] == "on" ? Physics2D.GetLayerCollisionMask(a) | 1 << b : Physics2D.GetLayerCollisionMask(a) & ~(1 << b));
				Physics2D.SetLayerCollisionMask(b, words[3] == "on" ? Physics2D.GetLayerCollisionMask(b) | 1 << a : Physics2D.GetLayerCollisionMask(b) & ~(1 << a));
				PlayerLoop.Frame();
				Console.WriteLine($"layers {a} and {b} collide: {(GGPhysics.world.layerCollisionMasks[a] & 1 << b) != 0}");
				continue;
		}
	}
	catch (Exception e) when (e is FormatException or ArgumentException) { }
	Console.WriteLine("commands: keys KEYS N | click X Y | layers A B on|off");
}
