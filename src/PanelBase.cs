using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class PanelBase : SerializedMonoBehaviour
{
    private float _timeScale;
    
    protected void OnEnable()
    {
        transform.SetAsLastSibling();
        // Remembers the running time scale and pauses play; OnDisable puts back the remembered
        // value.
        _timeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    protected void OnDisable()
    {
        Time.timeScale = _timeScale;
    }

    public void SetTimeScale(float scale)
    {
        // Takes effect when the panel closes, not now.
        _timeScale = scale;
    }
}
