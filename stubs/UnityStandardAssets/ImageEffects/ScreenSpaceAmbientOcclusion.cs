// Stand-in for Unity Standard Assets' ScreenSpaceAmbientOcclusion image effect (rendering not rebuilt): only its enabled state.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }
}
