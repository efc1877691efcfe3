/*
 * Copies Unity's 2D layer collision matrix into GGPhysics every frame for all 32 layers, once a
 * physics world exists.
 */
using UnityEngine;

namespace GGPhys.Examples {
    public class SetLayersFromPhysics2D : MonoBehaviour {
        void Update() {
            if(GGPhysics.world == null) return;
            for(int layer=0; layer<32; layer++)
            {
                int layerMask = Physics2D.GetLayerCollisionMask(layer);
                GGPhysics.SetLayerCollisionMask(layer, layerMask);
            }
        }
    }
}
