using GGPhys.Examples;
using GGPhys.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// The scene that the start plays, made of the example scripts: the world, a player capsule and a
/// body coloured by its layer, a floor painted on a tilemap.
/// </summary>
class Scene
{
	public readonly GameObject world, player, coloured;
	public readonly SetCapsuleVisuals visuals;
	public readonly Tilemap map;

	static GameObject Make(float x, float y, int layer = 0, Transform parent = null)
	{
		var gameObject = new GameObject { layer = layer };
		gameObject.transform.parent = parent;
		gameObject.transform.localPosition = new Vector3(x, y);
		return gameObject;
	}

	public Scene()
	{
		world = Make(0, 0);
		world.AddComponent<GGWorld>();
		world.AddComponent<SetLayersFromPhysics2D>();

		player = Make(0, 0, 8);
		player.AddComponent<GGCapsuleCollider>().size = new Vector2(3, 1);
		player.AddComponent<GGRigidBody>();
		player.AddComponent<MoveGGPhysObj>().force = 10;
		player.AddComponent<PhysChangeColorIfAsleep>();
		visuals = player.AddComponent<SetCapsuleVisuals>();
		visuals.color = new Color(0.2f, 0.6f, 1);
		visuals.boxVisual = Make(0, 0, 8, player.transform).AddComponent<SpriteRenderer>();
		visuals.circleVisualLeft = Make(0, 0, 8, player.transform).AddComponent<SpriteRenderer>();
		visuals.circleVisualRight = Make(0, 0, 8, player.transform).AddComponent<SpriteRenderer>();

		coloured = Make(6, 0, 8);
		coloured.AddComponent<GGCapsuleCollider>().size = new Vector2(1, 1);
		coloured.AddComponent<GGRigidBody>();
		coloured.AddComponent<SpriteRenderer>();
		coloured.AddComponent<SetColorForLayer>();

		map = Make(0, 0).AddComponent<Tilemap>();
		var collisionMap = map.gameObject.AddComponent<TestCollisionMap>();
		collisionMap.visualMap = map;
		collisionMap.tile = new TileBase();
		for (int x = -10; x < 10; x++)
			map.SetTile(new Vector3Int(x, -2, 0), collisionMap.tile);
	}
}
