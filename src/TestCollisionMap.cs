/*
 * Mirrors a tilemap into GGPhysics tile collision on layer 0 and lets a left click toggle cells.
 * Start marks each cell holding the chosen tile as solid. Update flips the clicked cell's
 * collision, then sets or clears the visual tile to match the new state.
 */
using UnityEngine;
using GGPhys;
using UnityEngine.Tilemaps;

public class TestCollisionMap : MonoBehaviour {

	public Tilemap visualMap;
	public TileBase tile;

	// Start is called before the first frame update
	void Start() {
		// Bounds max is one past the last cell, so the < tests cover the bounds exactly; only the
		// z = 0 slice is read.
		for ( var x = visualMap.cellBounds.min.x; x < visualMap.cellBounds.max.x; x++)
		{
			for ( var y = visualMap.cellBounds.min.y; y < visualMap.cellBounds.max.y; y++)
			{
				if(visualMap.GetTile(new Vector3Int(x,y,0)) == tile)
					GGPhysics.SetTileCollision(new Unity.Mathematics.int2(x,y), 0, true);
			}
		}
	}

	// Update is called once per frame
	void Update() {
		if(Input.GetMouseButtonDown(0)) {
			var mouse = (Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition);
			var cell = GGPhysics.LocalToCell(GGPhysics.WorldToLocal(mouse));
			GGPhysics.SetTileCollision(cell, 0, !GGPhysics.GetTileCollision(cell, 0));
			// Collision is read back after the toggle, so the drawn tile always follows the
			// physics state.
			if(GGPhysics.GetTileCollision(cell, 0))
				visualMap.SetTile(visualMap.WorldToCell(mouse), tile);
			else
				visualMap.SetTile(visualMap.WorldToCell(mouse), null);
		}
	}
}
