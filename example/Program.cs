// The start: plays the scene from commands typed one a line and prints what each script did.
using System;
using System.Globalization;
using System.Linq;
using Unity.Mathematics;
using GGPhys;
using UnityEngine;

// The constructor only wires components; nothing has run yet.
var scene = new Scene();
// The first frame runs every Awake, then every Start, then one fixed update, so the world and
// bodies exist before the lines below print.
PlayerLoop.Frame();
var (box, left, right) = (scene.visuals.boxVisual.transform, scene.visuals.circleVisualLeft.transform, scene.visuals.circleVisualRight.transform);
Console.WriteLine($"3 by 1 capsule: box {box.localScale}, circles {left.localScale} at {left.localPosition} and {right.localPosition}");
// The layer over 32 is printed as the hue, so layer 8 gives 0.25.
Console.WriteLine($"layer {scene.coloured.layer}: hue {scene.coloured.layer / 32f}, colour {scene.coloured.GetComponent<SpriteRenderer>().color}");

for (string line; (line = Console.ReadLine()) != null;)
{
	// RemoveEmptyEntries keeps repeated spaces from making empty words.
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	// The invariant culture makes "1.5" parse with a dot on any machine locale.
	float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
	try
	{
		// A blank line gives null, which matches no case and falls through to the usage line.
		switch (words.FirstOrDefault())
		{
			case "keys" when words.Length == 3:
				// Trim lets "-" stand for no keys: "keys - 5" holds nothing for five frames.
				scene.Hold(words[1].Trim('-'), int.Parse(words[2]));
				Console.WriteLine($"player at {scene.player.transform.position}, {(scene.playerState.isAsleep ? "asleep" : "awake")}, "
					+ $"colours {string.Join(" ", scene.player.transform.GetComponentsInChildren<SpriteRenderer>().Select(s => s.color))}");
				continue;
			case "click" when words.Length == 3:
				scene.Click(Number(1), Number(2));
				// The same point, turned into a physics cell relative to the grid's position.
				var cell = GGPhysics.LocalToCell(GGPhysics.WorldToLocal(new float2(Number(1), Number(2))));
				// The tile lookup reuses Input.mousePosition, which Click has just set to this
				// point.
				Console.WriteLine($"cell ({cell.x}, {cell.y}): collision on layer 0 {GGPhysics.GetTileCollision(cell, 0)}, "
					+ $"tile {scene.map.GetTile(scene.map.WorldToCell(Input.mousePosition)) != null}");
				continue;
			case "layers" when words.Length == 4 && words[3] is "on" or "off":
				int a = int.Parse(words[1]), b = int.Parse(words[2]);
				// Each layer keeps its own mask, so both directions are set. For example, "layers
				// 8 0 off" clears bit 0 of layer 8's mask and bit 8 of layer 0's mask.
				foreach (var (x, y) in new[] { (a, b), (b, a) })
					Physics2D.SetLayerCollisionMask(x, Physics2D.GetLayerCollisionMask(x) & ~(1 << y) | (words[3] == "on" ? 1 << y : 0));
				// Physics2D's table and the world's layerCollisionMasks are separate arrays, so a
				// frame is played before the world's copy is read.
				PlayerLoop.Frame();
				Console.WriteLine($"layers {a} and {b} collide: {(GGPhysics.world.layerCollisionMasks[a] & 1 << b) != 0}");
				continue;
			case "query" when words.Length == 10:
				// This is a reference to the scene's component, so the fields set below change
				// what it draws next.
				var query = scene.rayCast;
				// An unknown type name throws ArgumentException, which the catch turns into the
				// usage line.
				query.type = Enum.Parse<TestRayCast.RayCastType>(words[1]);
				query.origin.position = new Vector3(Number(2), Number(3));
				query.target.position = new Vector3(Number(4), Number(5));
				(query.radius, query.width, query.height, query.angleDegrees) = (Number(6), Number(7), Number(8), Number(9));
				PlayerLoop.Frame();
				// DrawGizmos sends OnDrawGizmos to every behaviour, and Gizmos prints each shape
				// to the console.
				PlayerLoop.DrawGizmos();
				continue;
		}
	}
	catch (Exception e) when (e is FormatException or ArgumentException) { }
	// This line is reached by an unknown command, a wrong word count, or a parse error caught
	// above.
	Console.WriteLine("commands: keys KEYS N | click X Y | layers A B on|off | query TYPE OX OY TX TY RADIUS WIDTH HEIGHT ANGLE");
}
