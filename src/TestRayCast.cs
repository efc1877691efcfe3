/*
 * Runs one selectable GGPhysics query per frame between two scene transforms and draws the result
 * as gizmos. Update first disposes any native lists from the previous frame and resets the single
 * results to invalid. It then fills _hit, _hits, _entity or _entities, depending on type.
 * OnDrawGizmos reads those fields in play mode: green means something was found, red means nothing
 * was, and cyan lines show hit normals. OnDestroy releases any lists still held.
 */
using UnityEngine;
using GGPhys;
using Unity.Collections;
using GGUtil;

public class TestRayCast : MonoBehaviour {

	/// <summary>
	/// Values come in pairs: a query returning one result and an All form returning a native list.
	/// </summary>
	public enum RayCastType { RayCast, RayCastAll, OverlapPoint,OverlapPointAll, OverlapCircle, OverlapCircleAll,
        OverlapBox, OverlapBoxAll, CircleCast, CircleCastAll };
	/// <summary>
	/// origin is where casts start; target is where casts end and is the centre of every overlap
	/// shape.
	/// </summary>
	public Transform origin, target;
	public RayCastType type;
	/// <summary>
	/// Passed as the layer filter to every query.
	/// </summary>
	public LayerMask mask;
	[Header("Circle")]
	[Range(0.0f, 10.0f)] public float radius;
	[Header("Box")]
	[Range(0.0f, 10.0f)] public float width, height;
	/// <summary>
	/// Box rotation about the z axis, in degrees.
	/// </summary>
	[Range(0.0f, 360.0f)] public float angleDegrees;

	/// <summary>
	/// Single results; Update resets both to invalid each frame, so a result from an earlier frame
	/// or query type is never drawn.
	/// </summary>
	RayCastHit _hit = RayCastHit.invalid;
	/// <summary>
	/// Lists owned by this component: the All queries allocate them with Allocator.TempJob, and
	/// each lives only until the next Update or OnDestroy.
	/// </summary>
	NativeList<RayCastHit> _hits;
	PhysicsEntity _entity;
	NativeList<PhysicsEntity> _entities;

	/// <summary>
	/// Frees whichever lists the last Update left allocated.
	/// </summary>
	void OnDestroy()
	{
		// IsCreated is false for lists never allocated, for example when only single-result
		// queries have run.
		if(_hits.IsCreated)
			_hits.Dispose();
		if(_entities.IsCreated)
			_entities.Dispose();
	}

	// Update is called once per frame
	void Update () {
		// The previous frame's lists are freed before the new query replaces the field; otherwise
		// the old allocation would be lost.
		if(_hits.IsCreated)
			_hits.Dispose();
		if(_entities.IsCreated)
			_entities.Dispose();

		_hit = RayCastHit.invalid;
		_entity = PhysicsEntity.invalid;

		if(type == RayCastType.RayCast)
		{
			// Direction and distance come from the origin-to-target offset. For example, an offset
			// of (3,4) gives length 5 and direction (0.6,0.8), so the cast stops at the target.
			var direction = (target.position - origin.position).AsFloat2();
			var length = Unity.Mathematics.math.length(direction);
			direction /= length;
			_hit = GGPhysics.RayCast(origin.position.AsFloat2(), direction, length, mask);
		}
		else if(type == RayCastType.RayCastAll)
		{
			var direction = (target.position - origin.position).AsFloat2();
			var length = Unity.Mathematics.math.length(direction);
			direction /= length;
			// The returned list belongs to this component and is disposed on the next Update.
			_hits = GGPhysics.RayCastAll(origin.position.AsFloat2(), direction, length, Allocator.TempJob, mask);
		}
		else if(type == RayCastType.OverlapPoint)
		{
			// Overlap queries ignore origin and test only at the target.
			_entity = GGPhysics.OverlapPoint(target.position.AsFloat2(), mask);
		}
		else if(type == RayCastType.OverlapPointAll)
		{
			_entities = GGPhysics.OverlapPointAll(target.position.AsFloat2(), Allocator.TempJob, mask);
		}
		else if(type == RayCastType.OverlapCircle)
		{
			_entity = GGPhysics.OverlapCircle(target.position.AsFloat2(), radius, mask);
		}
		else if(type == RayCastType.OverlapCircleAll)
		{
			_entities = GGPhysics.OverlapCircleAll(target.position.AsFloat2(), radius, Allocator.TempJob, mask);
		}
		else if(type == RayCastType.OverlapBox)
		{
			// The rotation is passed in degrees, as set in the inspector.
			_entity = GGPhysics.OverlapBox(target.position.AsFloat2(), new Unity.Mathematics.float2(width, height), angleDegrees, mask);
		}
		else if(type == RayCastType.OverlapBoxAll)
		{
			_entities = GGPhysics.OverlapBoxAll(target.position.AsFloat2(), new Unity.Mathematics.float2(width, height), angleDegrees, Allocator.TempJob, mask);
		}
		else if(type == RayCastType.CircleCast)
		{
			var direction = (target.position - origin.position).AsFloat2();
			var length = Unity.Mathematics.math.length(direction);
			direction /= length;
			// Here radius comes before the cast length in the argument list.
			_hit = GGPhysics.CircleCast(origin.position.AsFloat2(), direction, radius, length, mask);
		}
		else if(type == RayCastType.CircleCastAll)
		{
			var direction = (target.position - origin.position).AsFloat2();
			var length = Unity.Mathematics.math.length(direction);
			direction /= length;
			_hits = GGPhysics.CircleCastAll(origin.position.AsFloat2(), direction, radius, length, Allocator.TempJob, mask);
		}
	}

	/// <summary>
	/// Draws whatever the last Update stored, choosing the same branch as type.
	/// </summary>
	private void OnDrawGizmos()
	{
		// Drawing needs live query results and a world to read entity states from, so nothing is
		// drawn in the editor or before the world exists.
		if(!Application.isPlaying || GGPhysics.world == null)
			return;

		if(type == RayCastType.RayCast) {
			if(_hit.DidHit()) {
				Gizmos.color = Color.green;
				Gizmos.DrawLine(origin.position, target.position);
				// Results are float2 values, cast to Vector2 for Gizmos. The hit point is a small
				// dot, and the normal is a cyan line from it.
				Gizmos.DrawSphere((Vector2)_hit.point, 0.05f);
            	Gizmos.color = Color.cyan;
           		Gizmos.DrawLine((Vector2)_hit.point, (Vector2)(_hit.point + _hit.normal));
			}
			else {
				Gizmos.color = Color.red;
				Gizmos.DrawLine(origin.position, target.position);
			}
		}
		else if(type == RayCastType.RayCastAll) {
			// A list can be created yet empty; an empty list is drawn as a miss.
			if(_hits.IsCreated && _hits.Length > 0) {
				Gizmos.color = Color.green;
				Gizmos.DrawLine(origin.position, target.position);
				for(int i=0; i<_hits.Length; i++)
				{
					var hit = _hits[i];
					Gizmos.color = Color.green;
					Gizmos.DrawSphere((Vector2)hit.point, 0.05f);
            		Gizmos.color = Color.cyan;
            		Gizmos.DrawLine((Vector2)hit.point, (Vector2)(hit.point + hit.normal));
				}
			}
			else {
				Gizmos.color = Color.red;
				Gizmos.DrawLine(origin.position, target.position);
			}
		}
		else if(type == RayCastType.OverlapPoint) {
			if(_entity.IsValid())
			{
				// The dot marks the found entity's position, which can differ from the queried
				// point; the wire sphere marks the query point itself.
				var state = GGPhysics.GetEntityState(_entity);
				Gizmos.color = Color.green;
				Gizmos.DrawSphere((Vector2)state.position, 0.05f);
				Gizmos.DrawWireSphere(target.position, 0.05f);
			}
			else
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(target.position, 0.05f);
			}
		}
		else if(type == RayCastType.OverlapPointAll) {
			if(_entities.IsCreated && _entities.Length > 0) {
				Gizmos.color = Color.green;
				for(int i=0; i<_entities.Length; i++)
				{
					var entity = _entities[i];
					var state = GGPhysics.GetEntityState(entity);
					Gizmos.DrawSphere((Vector2)state.position, 0.05f);
				}
				// The query point is outlined once after all found entities are marked.
				Gizmos.DrawWireSphere(target.position, 0.05f);
			}
			else {
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere(target.position, 0.05f);
			}
		}
		else if(type == RayCastType.OverlapCircle) {
			if(_entity.IsValid())
			{
				var state = GGPhysics.GetEntityState(_entity);
				Gizmos.color = Color.green;
				Gizmos.DrawSphere((Vector2)state.position, 0.05f);
				Gizmos.DrawWireSphere(target.position, radius);
			}
			else
			{
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere(target.position, radius);
			}
		}
		else if(type == RayCastType.OverlapCircleAll) {
			if(_entities.IsCreated && _entities.Length > 0) {
				Gizmos.color = Color.green;
				for(int i=0; i<_entities.Length; i++)
				{
					var entity = _entities[i];
					var state = GGPhysics.GetEntityState(entity);
					Gizmos.DrawSphere((Vector2)state.position, 0.05f);
				}
				Gizmos.DrawWireSphere(target.position, radius);
			}
			else {
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere(target.position, radius);
			}
		}
		else if(type == RayCastType.OverlapBox) {
			if(_entity.IsValid())
			{
				var state = GGPhysics.GetEntityState(_entity);
				Gizmos.color = Color.green;
				Gizmos.DrawSphere((Vector2)state.position, 0.05f);
				// Gizmos cannot draw a rotated cube directly. Read right to left, this matrix
				// moves target to the world origin, rotates by angleDegrees about z, then moves it
				// back, so the cube turns about its own centre.
				Gizmos.matrix = Matrix4x4.Translate(target.position) * Matrix4x4.Rotate(Quaternion.AngleAxis(angleDegrees, Vector3.forward)) * Matrix4x4.Translate(-target.position);
				Gizmos.DrawWireCube(target.position, new Vector3(width, height, 1.0f));
				// Reset so gizmos drawn later are not rotated.
				Gizmos.matrix = Matrix4x4.identity;
			}
			else
			{
				Gizmos.color = Color.red;
				Gizmos.matrix = Matrix4x4.Translate(target.position) * Matrix4x4.Rotate(Quaternion.AngleAxis(angleDegrees, Vector3.forward)) * Matrix4x4.Translate(-target.position);
				Gizmos.DrawWireCube(target.position, new Vector3(width, height, 1.0f));
				Gizmos.matrix = Matrix4x4.identity;
			}
		}
		else if(type == RayCastType.OverlapBoxAll) {
			if(_entities.IsCreated && _entities.Length > 0) {
				Gizmos.color = Color.green;
				for(int i=0; i<_entities.Length; i++)
				{
					var entity = _entities[i];
					var state = GGPhysics.GetEntityState(entity);
					Gizmos.DrawSphere((Vector2)state.position, 0.05f);
				}
				Gizmos.matrix = Matrix4x4.Translate(target.position) * Matrix4x4.Rotate(Quaternion.AngleAxis(angleDegrees, Vector3.forward)) * Matrix4x4.Translate(-target.position);
				Gizmos.DrawWireCube(target.position, new Vector3(width, height, 1.0f));
				Gizmos.matrix = Matrix4x4.identity;
			}
			else {
				Gizmos.color = Color.red;
				Gizmos.matrix = Matrix4x4.Translate(target.position) * Matrix4x4.Rotate(Quaternion.AngleAxis(angleDegrees, Vector3.forward)) * Matrix4x4.Translate(-target.position);
				Gizmos.DrawWireCube(target.position, new Vector3(width, height, 1.0f));
				Gizmos.matrix = Matrix4x4.identity;
			}
		}

		if(type == RayCastType.CircleCast) {
			if(_hit.DidHit()) {
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere(origin.position, radius);
				Gizmos.DrawWireSphere(target.position, radius);
				Gizmos.DrawLine(origin.position, target.position);
				Gizmos.DrawSphere((Vector2)_hit.point, 0.05f);
            	Gizmos.color = Color.cyan;
           		Gizmos.DrawLine((Vector2)_hit.point, (Vector2)(_hit.point + _hit.normal));
			}
			else {
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere(origin.position, radius);
				Gizmos.DrawWireSphere(target.position, radius);
				Gizmos.DrawLine(origin.position, target.position);
			}
		}
		else if(type == RayCastType.CircleCastAll) {
			// The sweep is outlined by two lines offset by radius along the perpendicular (-y, x).
			// For example, direction (1,0) gives normal (0,1), so the lines run at plus and minus
			// radius in y.
			var direction = (target.position - origin.position).normalized;
			var normal = new Vector3(-direction.y, direction.x);
			if(_hits.IsCreated && _hits.Length > 0) {
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere(origin.position, radius);
				Gizmos.DrawWireSphere(target.position, radius);
				Gizmos.DrawLine(origin.position + normal * radius, target.position + normal * radius);
				Gizmos.DrawLine(origin.position -normal * radius, target.position-normal * radius);
				for(int i=0; i<_hits.Length; i++)
				{
					var hit = _hits[i];
					Gizmos.color = Color.green;
					Gizmos.DrawSphere((Vector2)hit.point, 0.05f);
            		Gizmos.color = Color.cyan;
            		Gizmos.DrawLine((Vector2)hit.point, (Vector2)(hit.point + hit.normal));
					Gizmos.color = Color.white;
					// A white circle is drawn hit.distance along the sweep from origin for each
					// hit.
					Gizmos.DrawWireSphere(origin.position + direction * hit.distance, radius);
				}
			}
			else {
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere(origin.position, radius);
				Gizmos.DrawWireSphere(target.position, radius);
				Gizmos.DrawLine(origin.position + normal * radius, target.position + normal * radius);
				Gizmos.DrawLine(origin.position - normal * radius, target.position - normal * radius);
			}
		}
	}
}
