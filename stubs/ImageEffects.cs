// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects), camera effects of
// a renderer: each keeps only whether it is on and its settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour { }

    public class BloomOptimized : MonoBehaviour { }

    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize;
    }
}
