using GGPhys.Examples;
using GGPhys.Unity;
using UnityEngine;

/// <summary>
/// The scene that the start plays, made of the example scripts: the world, a player capsule and a
/// body coloured by its layer.
/// </summary>
class Scene
{
	public readonly GameObject world, player, coloured;
	public readonly SetCapsuleVisuals visuals;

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
	}
}
