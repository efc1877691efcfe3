/*
 * Tints a sprite by its collider's layer, both in the editor and at run time, and repeats the
 * lookup every frame.
 */
using UnityEngine;
using GGPhys.Unity;

namespace GGPhys.Examples
{
	[ExecuteInEditMode]
	class SetColorForLayer : MonoBehaviour
	{
		void Awake()
		{
			var collider = GetComponent<GGColliderBase>();
			var renderer = GetComponent<SpriteRenderer>();
			if(collider != null  && renderer != null)
			{
				var data = collider.GetColliderData();
				// Hue is layer/32, so layers 0 to 31 spread around the colour wheel; for example,
				// layer 8 gives hue 0.25.
				renderer.color = Color.HSVToRGB(data.layer / 32f, 1f, 1f);
			}
		}
		
		void Update()
		{
			var collider = GetComponent<GGColliderBase>();
			var renderer = GetComponent<SpriteRenderer>();
			if(collider != null  && renderer != null)
			{
				var data = collider.GetColliderData();
				renderer.color = Color.HSVToRGB(data.layer / 32f, 1f, 1f);
			}
		}
	}
}
