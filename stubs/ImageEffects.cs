// Stand-in for UnityStandardAssets.ImageEffects (Unity Standard Assets image effects): the blur is a
// component that is only switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
}
