/*
 * Shared base for modal UI dialogs: it pauses the game while any dialog is open and plays an
 * optional Close animation before deactivating. A static counter across all subclasses tracks how
 * many dialogs are enabled. Disabling a dialog also tells DialogManager to release one blur
 * reference.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Action = System.Action;

public class DialogBase : MonoBehaviour
{
    private Animator _animator;
    private static float _timeScale;
    /// <summary>
    /// Static, so nested dialogs of any subclass share one saved time scale and one count.
    /// </summary>
    private static int _openDialogs;
    private Transform _dialog;

    protected void Awake()
    {
        _animator = GetComponent<Animator>();
        _dialog = transform.Find("Dialog");
    }

    protected void OnEnable()
    {
        // Drawn on top of its siblings. The game is paused; the first open dialog keeps the previous
        // time scale, and the last one to close restores it.
        transform.SetAsLastSibling();
        // With two dialogs opened at time scale 1, the first saves 1 and the count reaches 2. Only
        // the second close brings the count to 0 and restores 1.
        if (_openDialogs++ == 0)
        {
            _timeScale = Time.timeScale;
        }
        Time.timeScale = 0;
    }

    protected void OnDisable()
    {
        if (DialogManager.share != null)
        {
            DialogManager.share.CloseDialog();
        }
        if (--_openDialogs == 0)
        {
            Time.timeScale = _timeScale;
        }
        if (_dialog != null)
        {
            _dialog.localScale = Vector3.one;
        }
    }

    protected void Start()
    {
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localScale = Vector3.one;
        // A zero sizeDelta makes the rect exactly the size of its anchor area.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
    }

    protected void CloseDialog(Action callFunc = null)
    {
        // IsOpen is already false while a close is running, so a second close request is ignored.
        if (_animator != null && !_animator.GetBool("IsOpen")) return;
        if (_animator)
        {
            _animator.SetBool("IsOpen", false);
            StartCoroutine(DelayToClose(_animator, callFunc));
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator DelayToClose(Animator anim, Action callFunc)
    {
        bool wantToClose = true;
        // Without a Close state on layer 0 the dialog deactivates at once.
        if (anim.runtimeAnimatorController != null && anim.HasState(0, Animator.StringToHash("Close")))
        {
            while (true)
            {
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Close"))
                {
                    if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        break;
                    }
                }

                // Rechecked every frame: if IsOpen turns true again while Close plays, the dialog
                // stays active and the callback is skipped.
                wantToClose = !anim.GetBool("IsOpen");
                yield return new WaitForEndOfFrame();
            }
        }

        if (wantToClose)
        {
            callFunc?.Invoke();
            anim.gameObject.SetActive(false);
        }

        yield return 0;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void Close()
    {
        CloseDialog();
    }
}
