/*
 * Keeps a capsule's three sprites, a middle box and two end circles, sized to the
 * GGCapsuleCollider on the same object and tinted one colour. Awake applies the colour once.
 * LateUpdate reapplies the colour only outside play mode, then recomputes sizes and positions
 * every frame, in the editor as well.
 */
using UnityEngine;
using GGPhys.Unity;

namespace GGPhys.Examples
{
    [ExecuteInEditMode]
    class SetCapsuleVisuals : MonoBehaviour
	{
		public SpriteRenderer boxVisual;
		public SpriteRenderer circleVisualLeft;
		public SpriteRenderer circleVisualRight;

		[Space]
		public Color color;

		void Awake()
		{
			if (boxVisual == null || circleVisualLeft == null || circleVisualRight == null)
				return;

			boxVisual.color = color;
			circleVisualLeft.color = color;
			circleVisualRight.color = color;
		}

		void LateUpdate()
		{
			if (boxVisual == null || circleVisualLeft == null || circleVisualRight == null)
				return;
			
			// In play mode the colour is left alone after Awake, so other scripts can change it at
			// run time.
			if (!Application.isPlaying)
			{
				boxVisual.color = color;
				circleVisualLeft.color = color;
				circleVisualRight.color = color;
			}
			
			var collider = GetComponent<GGCapsuleCollider>();
			
			// World-space extents of the capsule: the collider size multiplied by the object's
			// world scale.
			float width = transform.lossyScale.x * collider.size.x;
			float height = transform.lossyScale.y * collider.size.y;

			// Dividing by the lossy scale cancels the object's scale on the children. For example
			// width 3 and height 1 give a middle box 2 wide, with end circles 1 across and centred
			// 1 unit from the middle.
			boxVisual.transform.localScale = new Vector3((width - height) / transform.lossyScale.x, height / transform.lossyScale.y, 1f);
			circleVisualLeft.transform.localPosition = Vector3.left * (width - height) / 2f / transform.lossyScale.x;
			circleVisualRight.transform.localPosition = Vector3.right * (width - height) / 2f / transform.lossyScale.x;
			circleVisualLeft.transform.localScale = new Vector3(height / transform.lossyScale.x, height / transform.lossyScale.y, 1f);
			circleVisualRight.transform.localScale = new Vector3(height / transform.lossyScale.x, height / transform.lossyScale.y, 1f);
		}
	}
}
