/*
 * Loads the current chapter's map scene asynchronously and holds activation until a percentage
 * counter, advanced one step per frame, reaches 100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    private string _sceneName;

    private AsyncOperation _async;
    private int _nowProcess = 0;

    // Start is called before the first frame update
    void Start()
    {
        _sceneName = ChapterManager.share.GetCurrentChapter().map;
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        _async = SceneManager.LoadSceneAsync(_sceneName);
        // With activation held, progress stops at 0.9, which is why Update treats 0.9 as complete.
        _async.allowSceneActivation = false;
        yield return _async;
    }

    // Update is called once per frame
    void Update()
    {
        if (_async == null)
            return;

        uint process;
        if (_async.progress < 0.9f)
        {
            process = (uint) (_async.progress * 100f);
        }
        else
        {
            process = 100;
        }

        if (_nowProcess < process)
        {
            // Rises by at most one per frame toward the real value, e.g. progress 0.45 lets it
            // climb to 45 and wait, so activation takes at least 100 frames.
            _nowProcess++;
        }

        if (_nowProcess == 100)
        {
            _async.allowSceneActivation = true;
        }
    }
}
