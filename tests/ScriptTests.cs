/*
 * Plays each example script in a fresh Scene and checks what it does: body state, sprite colours,
 * tile collision and the printed gizmos. The constructor destroys the previous test's objects,
 * builds the scene and plays one frame so the world and bodies exist. Each test then drives
 * Scene.Hold, Scene.Click, Physics2D's masks or the query's transforms, and reads the results
 * through GGPhysics and the components. Input, Physics2D, Console and GGPhysics.world are statics
 * that outlive each test, so the tests must not run in parallel.
 */
using System;
using System.IO;
using GGPhys;
using Unity.Mathematics;
using UnityEngine;
using Xunit;

// The tests share the scene's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each example script played in the start's scene.
public class ScriptTests
{
	readonly Scene _scene;

	public ScriptTests()
	{
		// Destroying the objects sends GGWorld's OnDestroy, which sets the world to null before
		// the new scene makes another.
		PlayerLoop.Clear();
		_scene = new Scene();
		PlayerLoop.Frame();
	}

	[Fact]
	public void MoveGGPhysObjPushesDiagonallyWithNoMoreThanItsForce()
	{
		// A force is spent by the next Step, so a second, keyless frame makes sure a step follows
		// the keyed one.
		_scene.Hold("WA", 1);
		_scene.Hold("", 1);
		var velocity = _scene.playerState.velocity;
		Assert.Equal(-velocity.x, velocity.y, 5);
		// From rest, one step with a force of magnitude 10 gives 10 × 0.02 / (1 + 5 × 0.02) ≈
		// 0.182.
		Assert.Equal(10 * Time.fixedDeltaTime / (1 + GGPhysics.damping * Time.fixedDeltaTime), math.length(velocity), 5);
	}

	[Fact]
	public void PhysChangeColorIfAsleepHalvesTheColoursWhileTheBodySleeps()
	{
		var sprites = _scene.player.transform.GetComponentsInChildren<SpriteRenderer>();
		// Asleep within half a second, it stays asleep under no keys' zero force; D's force wakes it.
		_scene.Hold("", 40);
		Assert.True(_scene.playerState.isAsleep);
		// The scene's colour (0.2, 0.6, 1) halved in each channel, with alpha left at 1.
		Assert.All(sprites, s => Assert.Equal(new Color(0.1f, 0.3f, 0.5f, 1), s.color));
		_scene.Hold("D", 1);
		Assert.All(sprites, s => Assert.Equal(new Color(0.2f, 0.6f, 1), s.color));
	}

	[Fact]
	public void SetCapsuleVisualsLaysOutABoxBetweenTwoCircles()
	{
		var visuals = _scene.visuals;
		// The box spans the 2 units between the circle centres, at x = -1 and x = 1, and is 1
		// high.
		Assert.Equal(new Vector3(2, 1, 1), visuals.boxVisual.transform.localScale);
		Assert.Equal(new Vector3(-1, 0), visuals.circleVisualLeft.transform.localPosition);
		Assert.Equal(new Vector3(1, 1, 1), visuals.circleVisualRight.transform.localScale);
	}

	[Fact]
	public void TestCollisionMapMakesPaintedTilesCollideAndAClickTogglesTheCell()
	{
		void ClickAndCheck(bool collides)
		{
			// The point (0.5, -1.5) floors to cell (0, -2), a cell of the painted floor row.
			_scene.Click(0.5f, -1.5f);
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
		_scene.Hold("S", 60);
		// Resting on the floor's top at y = -1, the player's centre sits at -1 + 0.5.
		Assert.Equal(-0.5f, _scene.playerState.position.y, 3);
		// Clearing bit 0 drops layer 0, on which the floor tiles collide, so the player sinks
		// below the row's bottom at y = -2.
		Physics2D.SetLayerCollisionMask(8, ~1);
		_scene.Hold("S", 100);
		// Physics2D's static table survives PlayerLoop.Clear, so the test restores the mask
		// itself.
		Physics2D.SetLayerCollisionMask(8, -1);
		Assert.True(_scene.playerState.position.y < -2.5f);
	}

	[Fact]
	public void SetColorForLayerGivesLayer8AQuarterHue()
	{
		// Hue 8 / 32 = 0.25 at full saturation and value gives red 0.5, green 1, blue 0.
		Assert.Equal(new Color(0.5f, 1, 0), _scene.coloured.GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void TestRayCastDrawsAHitGreenWithItsPointAndNormalAndAMissRed()
	{
		var output = new StringWriter();
		// Console output is captured because Gizmos prints each drawing.
		Console.SetOut(output);
		// With the target still at the origin, the ray goes straight down onto the player's top at
		// y = 0.5. The hit is drawn with normal (0, 1), as a line to (0, 1.5).
		_scene.rayCast.origin.position = new Vector3(0, 3);
		PlayerLoop.Frame();
		PlayerLoop.DrawGizmos();
		// A level ray at y = 3 meets no body, so the query draws its line in red.
		_scene.rayCast.target.position = new Vector3(5, 3);
		PlayerLoop.Frame();
		PlayerLoop.DrawGizmos();
		Assert.Contains("RGBA(0.000, 1.000, 0.000, 1.000) sphere (0.00, 0.50) radius 0.05\n"
			+ "gizmo RGBA(0.000, 1.000, 1.000, 1.000) line (0.00, 0.50) to (0.00, 1.50)", output.ToString());
		Assert.Contains("RGBA(1.000, 0.000, 0.000, 1.000) line (0.00, 3.00) to (5.00, 3.00)", output.ToString());
	}
}
