// Stand-in for the Scion post-processing asset (rendering not rebuilt): only its enabled state.
using UnityEngine;

namespace ScionEngine
{
    public class ScionPostProcess : MonoBehaviour
    {
    }
}
