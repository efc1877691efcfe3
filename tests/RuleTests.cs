using GGPhys;
using Unity.Mathematics;
using Xunit;

/// <summary>
/// The physics rules that the jobs rest on, on a world of their own.
/// </summary>
public class RuleTests
{
	public RuleTests()
	{
		GGPhysics.world = new PhysicsWorld();
	}

	static PhysicsEntity Body(float x, float y, float width = 1, int layer = 0) =>
		GGPhysics.AddEntity(new float2(x, y), new ColliderData { layer = layer, size = new float2(width, 1) });

	static void Steps(int count)
	{
		for (; count > 0; count--)
			GGPhysics.Step(0.02f);
	}

	[Fact]
	public void OnlyANonZeroForceWakesASleepingBody()
	{
		var body = Body(0, 0);
		Steps(30);
		Assert.True(GGPhysics.GetEntityState(body).isAsleep);
		GGPhysics.AddForce(body, default);
		Steps(1);
		Assert.True(GGPhysics.GetEntityState(body).isAsleep);
		GGPhysics.AddForce(body, new float2(1, 0));
		Assert.False(GGPhysics.GetEntityState(body).isAsleep);
	}

	[Fact]
	public void ABodyMovingIntoATileStopsAtItsFace()
	{
		GGPhysics.SetTileCollision(new int2(3, 0), 0, true);
		var body = Body(2, 0.5f);
		for (int i = 0; i < 50; i++)
		{
			GGPhysics.AddForce(body, new float2(10, 0));
			Steps(1);
		}
		Assert.Equal(2.5f, GGPhysics.GetEntityState(body).position.x, 4);
		Assert.Equal(0, GGPhysics.GetEntityState(body).velocity.x);
	}

	[Fact]
	public void APointsCellIsCountedFromTheGridsPosition()
	{
		GGPhysics.world.gridPosition = new float2(10, 5);
		Assert.Equal(new int2(-1, 0), GGPhysics.LocalToCell(GGPhysics.WorldToLocal(new float2(9.5f, 5.5f))));
	}
}
