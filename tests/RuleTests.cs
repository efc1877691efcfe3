/*
 * Tests GGPhysics directly, without GameObjects or PlayerLoop. xUnit constructs the class anew for
 * each test, so each test starts on an empty world with gridPosition at zero. Each test checks one
 * rule by hand-worked numbers: stopping at a tile, cell lookup, cast geometry, and query
 * filtering.
 */
using GGPhys;
using Unity.Mathematics;
using Xunit;

// The physics rules that the scripts rest on, on a world of their own.
public class RuleTests
{
	public RuleTests()
	{
		// The world is a static shared with ScriptTests, which is why the assembly turns off
		// parallel test runs.
		GGPhysics.world = new PhysicsWorld();
	}

	/// <summary>
	/// A height of 1 gives radius 0.5. The default width of 1 gives half length 0, which is a
	/// circle.
	/// </summary>
	static PhysicsEntity Body(float x, float y, float width = 1, int layer = 0) =>
		GGPhysics.AddEntity(new float2(x, y), new ColliderData { layer = layer, size = new float2(width, 1) });

	[Fact]
	public void ABodyMovingIntoATileStopsAtItsFace()
	{
		// With gridPosition at zero, cell (3, 0) spans x from 3 to 4, so the body's circle must
		// stop at x = 3 - 0.5 = 2.5.
		GGPhysics.SetTileCollision(new int2(3, 0), 0, true);
		var body = Body(2, 0.5f);
		// Fifty steps of 0.02 apply the force for one second, long enough to reach the face.
		for (int i = 0; i < 50; i++)
		{
			GGPhysics.AddForce(body, new float2(10, 0));
			GGPhysics.Step(0.02f);
		}
		Assert.Equal(2.5f, GGPhysics.GetEntityState(body).position.x, 4);
		// PushOutOfTiles removes the velocity component that points into the tile, so the x
		// velocity ends at exactly 0.
		Assert.Equal(0, GGPhysics.GetEntityState(body).velocity.x);
	}

	[Fact]
	public void APointsCellIsCountedFromTheGridsPosition()
	{
		GGPhysics.world.gridPosition = new float2(10, 5);
		// Here 9.5 - 10 = -0.5 floors to -1, and 5.5 - 5 = 0.5 floors to 0.
		Assert.Equal(new int2(-1, 0), GGPhysics.LocalToCell(GGPhysics.WorldToLocal(new float2(9.5f, 5.5f))));
	}

	static void AssertHit(RayCastHit hit, float2 point, float2 normal, float distance)
	{
		Assert.True(math.length(hit.point - point) < 1e-4f && math.length(hit.normal - normal) < 1e-4f);
		Assert.Equal(distance, hit.distance, 4);
	}

	[Fact]
	public void CastsMeetTheRoundEndAndTheFlatSideOfACapsule()
	{
		Body(0, 0, 3);
		var down = new float2(0, -1);
		// At x = 1.3, past the flat side's half length of 1, the ray meets the end circle centred
		// at (1, 0). The offset (0.3, 0.4) has length 0.5, giving normal (0.6, 0.8) and distance 5
		// - 0.4 = 4.6.
		AssertHit(GGPhysics.RayCast(new float2(1.3f, 5), down, 10, -1), new float2(1.3f, 0.4f), new float2(0.6f, 0.8f), 4.6f);
		// The reach is 0.5 + 1, so the circle's centre stops at y = 1.5, after 3.5. It touches the
		// capsule at y = 1.5 - 1 = 0.5.
		AssertHit(GGPhysics.CircleCast(new float2(0, 5), down, 1, 10, -1), new float2(0, 0.5f), new float2(0, 1), 3.5f);
	}

	[Fact]
	public void QueriesKeepToTheMaskTheBoxsAngleAndTheNearestBody()
	{
		var near = Body(3, 0);
		var far = Body(6, 0, 1, 3);
		var right = new float2(1, 0);
		// The nearest hit wins: near at distance 2.5 against far at 5.5.
		Assert.Equal(near, GGPhysics.RayCast(default, right, 10, -1).entity);
		Assert.Equal(far, GGPhysics.RayCast(default, right, 10, 1 << 3).entity);
		var all = GGPhysics.RayCastAll(default, right, 10, Unity.Collections.Allocator.Temp, -1);
		Assert.Equal(2, all.Length);
		all.Dispose();
		// Unturned, the box spans y from 1.4 to 1.6, more than 0.5 above both bodies.
		Assert.False(GGPhysics.OverlapBox(new float2(4.5f, 1.5f), new float2(4, 0.2f), 0, -1).IsValid());
		// Turned 45°, the box's long side reaches down to about (3.09, 0.09), inside near's
		// radius. Far lies about 2 units off that side.
		Assert.Equal(near, GGPhysics.OverlapBox(new float2(4.5f, 1.5f), new float2(4, 0.2f), 45, -1));
	}
}
