/*
 * Plays a Spine chest-opening animation and raises PopupEvent after a short real-time delay. Start
 * caches the SkeletonAnimation's AnimationState and hooks Spine events to a logging handler, so
 * Popup needs Start to have run first.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Event = Spine.Event;

public class Chest : MonoBehaviour
{
    public Image image;
    public System.Action PopupEvent;
    [SpineAnimation] public string openAnimationName;
    [SpineEvent(dataField: "skeletonAnimation", fallbackToTextField: true)] public string eventName;
    public float delay = 0.1f;
    private SkeletonAnimation _skeletonAnimation;
    private AnimationState _spineAnimationState;
    private Skeleton _skeleton;
    private Animator _animator;

    void Start()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
        _skeletonAnimation.timeScale = 1;

        _spineAnimationState = _skeletonAnimation.AnimationState;
        _spineAnimationState.Event += PopCardEvent;
        _skeleton = _skeletonAnimation.Skeleton;
    }

    public void Popup()
    {
        // Plays on track 0 without looping, replacing whatever track 0 was playing.
        _spineAnimationState.SetAnimation(0, openAnimationName, false);
        StartCoroutine(DoPopupRoutine());
    }

    IEnumerator DoPopupRoutine()
    {
        // Counts unscaled time, so the wait still ends while a dialog holds Time.timeScale at 0.
        // With a delay of 0 or less the loop never yields, and PopupEvent fires inside the
        // StartCoroutine call.
        for (float t = 0; t < delay; t += Time.unscaledDeltaTime)
        {
            yield return new WaitForEndOfFrame();
        }

        PopCardAnimEvent();
        yield return 0;
    }

    public void PopCardAnimEvent()
    {
        PopupEvent?.Invoke();
    }

    void PopCardEvent(TrackEntry trackEntry, Event e)
    {
        Debug.Log(e.Data.Name);
    }
}
