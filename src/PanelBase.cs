using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class PanelBase : SerializedMonoBehaviour
{
    private static float _timeScale;
    private static int _openPanels;
    
    protected void OnEnable()
    {
        transform.SetAsLastSibling();
        // The first open panel remembers the running time scale and pauses play; the last one to
        // close puts back the remembered value.
        if (_openPanels++ == 0)
        {
            _timeScale = Time.timeScale;
        }
        Time.timeScale = 0;
    }

    protected void OnDisable()
    {
        if (--_openPanels == 0)
        {
            Time.timeScale = _timeScale;
        }
    }

    public void SetTimeScale(float scale)
    {
        // Takes effect when the last open panel closes, not now.
        _timeScale = scale;
    }
}
