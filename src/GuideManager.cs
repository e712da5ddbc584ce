using UnityEngine;

/// <summary>
/// Guide steps are saved once done; the hint of the first step not done is the one shown.
/// </summary>
public class GuideManager : MonoBehaviour
{
    public static GuideManager inst;

    //每一步的提示，下标为步骤
    public GameObject[] guides;

    private void Awake()
    {
        inst = this;
    }

    public bool IsFinished(int step)
    {
        return PlayerPrefs.GetInt("Guide_" + step, 0) == 1;
    }

    public void FinishGuide(int step)
    {
        PlayerPrefs.SetInt("Guide_" + step, 1);
        Guide();
    }

    public void Guide()
    {
        var shown = false;
        for (var i = 0; i < guides.Length; i++)
        {
            // Steps without a hint are skipped.
            if (guides[i] == null)
            {
                continue;
            }

            var show = !shown && !IsFinished(i);
            guides[i].SetActive(show);
            shown |= show;
        }
    }
}
