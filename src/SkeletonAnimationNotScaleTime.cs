using UnityEngine;
#if UNITY_5_6_OR_NEWER
using UnityEngine.Profiling;
#endif
#if BUILT_IN_SPRITE_MASK_COMPONENT
using UnityEngine.Rendering;
#endif
using Spine;
using Spine.Unity;

[ExecuteInEditMode]
[AddComponentMenu("Spine/SkeletonAnimationNotScaleTime")]
public class SkeletonAnimationNotScaleTime : SkeletonAnimation
{
    public bool unscaledTime = false;

    /// <summary>
    /// Update the animation and skeleton state, and apply the animation state to the skeleton.
    /// This corresponds to Spine.Unity.SkeletonAnimation.Update(float)</summary>
    public void Update()
    {
        Update(unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
    }

}
