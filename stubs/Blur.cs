// Stand-in for Unity's Standard Assets image effect Blur (UnityStandardAssets.ImageEffects): a plain behaviour, nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Blurs the camera's picture in the game; here it only exists and can be enabled or disabled.</summary>
    public class Blur : UnityEngine.MonoBehaviour { }
}
