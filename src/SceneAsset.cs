using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

/// <summary>
/// A scene loaded beside the boot scene, bound through the T component on its root.
/// </summary>
public class SceneAsset<T> where T : MonoBehaviour
{
    private readonly string sceneName;

    public SceneAsset(string sceneName)
    {
        this.sceneName = sceneName;
    }

    /// <summary>
    /// The root's T; set once the load completes.
    /// </summary>
    public T Bind { get; private set; }

    public IObservable<Unit> GetLoadObservable()
    {
        return Observable.FromCoroutine(load);
    }

    /// <summary>
    /// Completes at once when the scene is not loaded.
    /// </summary>
    public IObservable<Unit> GetUnloadObservable()
    {
        return Observable.FromCoroutine(unload);
    }

    private IEnumerator load()
    {
        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        foreach (GameObject root in SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
        {
            Bind = root.GetComponent<T>();
            if (Bind != null)
                break;
        }
    }

    private IEnumerator unload()
    {
        if (SceneManager.GetSceneByName(sceneName).isLoaded)
            yield return SceneManager.UnloadSceneAsync(sceneName);

        Bind = null;
    }
}
