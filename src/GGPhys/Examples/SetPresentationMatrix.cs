/*
 * Declares an edit-mode component with no members.
 */
using UnityEngine;

namespace GGPhys.Examples {
	[ExecuteInEditMode]
    public class SetPresentationMatrix : MonoBehaviour {
    }
}
