using UnityEngine;

public class UILoading : MonoBehaviour
{
    [SerializeField]
    UILabel m_copyright;

    [SerializeField]
    UILabel m_version;

    private void Init()
    {
        m_copyright.text = SingletonClass<GameConfig>.Instance.versionInfo.copyright;
        m_version.text = SingletonClass<GameConfig>.Instance.versionInfo.projectName;
    }

    /// <summary>
    /// Runs on each enable, so the labels reread the config every time.
    /// </summary>
    private void OnEnable()
    {
        Init();
    }
}
