// The start: plays the scene from commands typed one a line, as a player would, and prints what
// each script did.
using System;
using System.Globalization;
using System.Linq;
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
		}
	}
	catch (Exception e) when (e is FormatException or ArgumentException) { }
	Console.WriteLine("commands: keys KEYS N");
}
