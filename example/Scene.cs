/*
 * Builds the scene the example scripts play in, from plain GameObjects whose components are added
 * but not yet woken. The world object comes first, and PlayerLoop runs every Awake before any
 * Start, so GGWorld's Awake makes GGPhysics.world before each GGRigidBody's Start adds its body.
 * The caller therefore plays one frame before reading playerState. Hold and Click then drive the
 * scene by setting Input's static fields and playing frames.
 */
using System;
using System.Linq;
using GGPhys;
using GGPhys.Examples;
using GGPhys.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;

// The start's scene of the example scripts: the world, a player capsule, a body coloured by its
// layer, a floor painted on a tilemap, and a query.
class Scene
{
	public readonly GameObject player, coloured;
	public readonly SetCapsuleVisuals visuals;
	public readonly Tilemap map;
	public readonly TestRayCast rayCast;

	/// <summary>
	/// This returns a copy of the struct, so changing it leaves the world as it was. Before the
	/// first frame the entity is default, with id 0, and the lookup at index -1 throws.
	/// </summary>
	public EntityState playerState => GGPhysics.GetEntityState(player.GetComponent<GGRigidBody>().entity);

	static GameObject Make(float x, float y, int layer = 0, Transform parent = null)
	{
		// Constructing a GameObject registers it with PlayerLoop, so every object made here takes
		// part in the following frames.
		var gameObject = new GameObject { layer = layer };
		gameObject.transform.parent = parent;
		gameObject.transform.localPosition = new Vector3(x, y);
		return gameObject;
	}

	// Holds the keys, letters from WASD, for some frames.
	public void Hold(string keys, int frames)
	{
		// Letters are parsed case-insensitively, and a repeated letter counts once. A letter
		// outside WASD throws ArgumentException before any frame is played.
		Input.keys = keys.Select(c => Enum.Parse<KeyCode>(c.ToString(), true)).ToHashSet();
		// A count of zero or less plays no frame, but the keys are still cleared.
		for (; frames > 0; frames--)
			PlayerLoop.Frame();
		Input.keys.Clear();
	}

	// One frame with a left click at a world point.
	public void Click(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y);
		// Button 0 is the left button. Frame clears buttonsDown at its end, so the click lasts
		// exactly one frame.
		Input.buttonsDown.Add(0);
		PlayerLoop.Frame();
	}

	public Scene()
	{
		var world = Make(0, 0);
		world.AddComponent<GGWorld>();
		world.AddComponent<SetLayersFromPhysics2D>();

		player = Make(0, 0, 8);
		// A 3 by 1 capsule at scale 1 has radius 0.5 and half length 1, so its end circles'
		// centres sit at x = -1 and x = 1.
		player.AddComponent<GGCapsuleCollider>().size = new Vector2(3, 1);
		player.AddComponent<GGRigidBody>();
		player.AddComponent<MoveGGPhysObj>().force = 10;
		player.AddComponent<PhysChangeColorIfAsleep>();
		visuals = player.AddComponent<SetCapsuleVisuals>();
		visuals.color = new Color(0.2f, 0.6f, 1);
		visuals.boxVisual = Make(0, 0, 8, player.transform).AddComponent<SpriteRenderer>();
		visuals.circleVisualLeft = Make(0, 0, 8, player.transform).AddComponent<SpriteRenderer>();
		visuals.circleVisualRight = Make(0, 0, 8, player.transform).AddComponent<SpriteRenderer>();

		// A 1 by 1 capsule has half length 0, so this body is a plain circle of radius 0.5, six
		// units to the right of the player.
		coloured = Make(6, 0, 8);
		coloured.AddComponent<GGCapsuleCollider>().size = new Vector2(1, 1);
		coloured.AddComponent<GGRigidBody>();
		coloured.AddComponent<SpriteRenderer>();
		coloured.AddComponent<SetColorForLayer>();

		// The tilemap sits at the origin, like the world object whose position becomes
		// gridPosition, so its cells line up with the physics cells.
		map = Make(0, 0).AddComponent<Tilemap>();
		var collisionMap = map.gameObject.AddComponent<TestCollisionMap>();
		collisionMap.visualMap = map;
		collisionMap.tile = new TileBase();
		// The floor is cell row -2, x from -10 to 9, covering world y from -2 to -1. The player's
		// radius of 0.5 therefore rests its centre at y = -0.5.
		for (int x = -10; x < 10; x++)
			map.SetTile(new Vector3Int(x, -2, 0), collisionMap.tile);

		rayCast = Make(0, 0).AddComponent<TestRayCast>();
		rayCast.origin = Make(0, 0).transform;
		rayCast.target = Make(0, 0).transform;
		// A mask of -1 sets every bit, so queries see all 32 layers.
		rayCast.mask = -1;
	}
}
