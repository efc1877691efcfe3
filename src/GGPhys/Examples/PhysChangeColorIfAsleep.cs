/*
 * Dims an object's sprites while its physics body is asleep and restores them once it wakes. Start
 * caches each child SpriteRenderer, its starting colour and the body, and Update polls the sleep
 * state every frame.
 */
using UnityEngine;
using GGPhys.Unity;

namespace GGPhys.Examples {
    [RequireComponent(typeof(GGRigidBody))]
    public class PhysChangeColorIfAsleep : MonoBehaviour {

        SpriteRenderer[] _renderers;
        GGRigidBody _body;
        Color[] _originalColors;

        // Start is called before the first frame update
        void Start() {
            _renderers = GetComponentsInChildren<SpriteRenderer>();
            // Colours are captured only once, so any colour set elsewhere after Start is
            // overwritten by the next Update.
            _originalColors = new Color[_renderers.Length];
            for(int i=0; i<_originalColors.Length; i++)
            {
                _originalColors[i] = _renderers[i].color;
            }
            _body = GetComponent<GGRigidBody>();
        }

        void Update() {
            bool isAsleep = GGPhysics.GetEntityState(_body.entity).isAsleep;
            if(isAsleep)
            {
                for(int i=0; i<_renderers.Length; i++)
                {
                    // Halving also halves alpha, so alpha is reset to 1; for example (1, 0.8, 0.4,
                    // 1) becomes (0.5, 0.4, 0.2, 1).
                    var newCol = 0.5f * _originalColors[i];
                    newCol.a = 1;
                    _renderers[i].color = newCol;
                }
            }
            else
            {
                for(int i=0; i<_renderers.Length; i++)
                {
                    _renderers[i].color = _originalColors[i];
                }
            }
        }
    }
}
