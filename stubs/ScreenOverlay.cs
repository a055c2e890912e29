// Stand-in for Unity Standard Assets' ScreenOverlay camera image effect: enabled and intensity as plain state.
namespace UnityStandardAssets.ImageEffects
{
    public class ScreenOverlay : UnityEngine.MonoBehaviour
    {
        public float intensity = 1f;
    }
}
