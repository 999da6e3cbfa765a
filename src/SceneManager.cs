using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Scene switching for the game: SwitchScene replaces the current scene, LoadScene adds one on top
/// (the menu UI, the in-race HUD, the stage) and AllScenesLoaded fires once no additive load is
/// pending. Loads run as coroutines on the persistent object handed to Initialize.
/// </summary>
public class SceneManager : SingletonClass<SceneManager>
{
    private MonoBehaviour m_runner;
    private int m_loadingCount = 0;

    public event EventHandler AllScenesLoaded;

    private SceneManager()
    {
    }

    public bool IsLoading { get { return m_loadingCount > 0; } }

    public void Initialize(GameObject owner)
    {
        m_runner = owner.GetComponent<MonoBehaviour>();
    }

    public void SwitchScene(string sceneName, string parent)
    {
        m_loadingCount = 0;
        Application.LoadLevel(sceneName);
    }

    public void LoadScene(string sceneName, string parent, ThreadPriority priority)
    {
        ++m_loadingCount;
        m_runner.StartCoroutine(LoadAdditive(sceneName));
    }

    private IEnumerator LoadAdditive(string sceneName)
    {
        yield return Application.LoadLevelAdditiveAsync(sceneName);
        --m_loadingCount;
        if (m_loadingCount == 0 && AllScenesLoaded != null)
        {
            AllScenesLoaded(this, EventArgs.Empty);
        }
    }
}
