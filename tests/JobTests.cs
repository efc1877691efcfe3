using System;
using System.Linq;
using GGPhys;
using GGPhys.Unity;
using Unity.Mathematics;
using UnityEngine;
using Xunit;

// The scene, the physics world and Unity's stand-in are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job played in the start's scene.
/// </summary>
public class JobTests
{
	readonly Scene _scene;

	public JobTests()
	{
		PlayerLoop.Clear();
		_scene = new Scene();
		PlayerLoop.Frame();
	}

	EntityState Player => GGPhysics.GetEntityState(_scene.player.GetComponent<GGRigidBody>().entity);

	void Hold(string keys, int frames)
	{
		Input.keys = keys.Select(c => Enum.Parse<KeyCode>(c.ToString())).ToHashSet();
		for (; frames > 0; frames--)
			PlayerLoop.Frame();
		Input.keys.Clear();
	}

	[Fact]
	public void MoveGGPhysObjPushesDiagonallyWithNoMoreThanItsForce()
	{
		Hold("WA", 1);
		Hold("", 1);
		var dt = Time.fixedDeltaTime;
		Assert.Equal(-Player.velocity.x, Player.velocity.y, 5);
		Assert.Equal(10 * dt / (1 + GGPhysics.damping * dt), math.length(Player.velocity), 5);
	}

	[Fact]
	public void PhysChangeColorIfAsleepHalvesTheColoursWhileTheBodySleeps()
	{
		var sprites = _scene.player.transform.GetComponentsInChildren<SpriteRenderer>();
		Hold("", 30);
		Assert.True(Player.isAsleep);
		Assert.All(sprites, s => Assert.Equal(new Color(0.1f, 0.3f, 0.5f, 1), s.color));
		Hold("D", 1);
		Assert.All(sprites, s => Assert.Equal(new Color(0.2f, 0.6f, 1), s.color));
	}

	[Fact]
	public void SetCapsuleVisualsLaysOutABoxBetweenTwoCircles()
	{
		var visuals = _scene.visuals;
		Assert.Equal(new Vector3(2, 1, 1), visuals.boxVisual.transform.localScale);
		Assert.Equal(new Vector3(-1, 0), visuals.circleVisualLeft.transform.localPosition);
		Assert.Equal(new Vector3(1, 0), visuals.circleVisualRight.transform.localPosition);
		Assert.Equal(new Vector3(1, 1, 1), visuals.circleVisualRight.transform.localScale);
	}

	[Fact]
	public void TestCollisionMapMakesPaintedTilesCollideAndAClickTogglesTheCell()
	{
		void ClickAndCheck(bool collides)
		{
			Input.mousePosition = new Vector3(0.5f, -1.5f);
			Input.buttonsDown.Add(0);
			PlayerLoop.Frame();
			Assert.Equal(collides, GGPhysics.GetTileCollision(new int2(0, -2), 0));
			Assert.Equal(collides, _scene.map.GetTile(new Vector3Int(0, -2, 0)) != null);
		}
		Assert.True(GGPhysics.GetTileCollision(new int2(0, -2), 0));
		ClickAndCheck(false);
		ClickAndCheck(true);
	}

	[Fact]
	public void SetLayersFromPhysics2DLetsAnIgnoredLayerThroughTheFloor()
	{
		Hold("S", 60);
		Assert.Equal(-0.5f, Player.position.y, 3);
		Physics2D.SetLayerCollisionMask(8, ~1);
		Hold("S", 100);
		Physics2D.SetLayerCollisionMask(8, -1);
		Assert.True(Player.position.y < -2.5f);
	}

	[Fact]
	public void SetColorForLayerGivesLayer8AQuarterHue()
	{
		Assert.Equal(new Color(0.5f, 1, 0), _scene.coloured.GetComponent<SpriteRenderer>().color);
	}
}
