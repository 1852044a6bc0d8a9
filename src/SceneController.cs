using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes and survives scene loads; the first instance wins and later copies destroy
/// themselves.
/// </summary>
public class SceneController : MonoBehaviour
{
    /// <summary>
    /// A page-address scene name and the scene it opens.
    /// </summary>
    [System.Serializable]
    public class SceneMapEntry
    {
        public string urlName;
        public SceneField scene;
    }

    public static SceneController Instance { get; private set; }

    [SerializeField] private SceneField _mainMenuScene;
    [SerializeField] private SceneMapEntry[] _sceneMap;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // Start runs once for the surviving instance, so the page address is applied once, on the
        // first scene.
        if (Instance == this)
        {
            StartCoroutine(ApplyURLValues());
        }
    }

    /// <summary>
    /// Waits a frame, as URLLoader clears an unknown scene in its own Start.
    /// </summary>
    private IEnumerator ApplyURLValues()
    {
        yield return null;

        URLLoader urlLoader = URLLoader.Instance;
        if (urlLoader == null)
        {
            yield break;
        }

        if (!string.IsNullOrEmpty(urlLoader.URLLanguage))
        {
            LocalisationSystem.CurrentLanguage = LocalisationSystem.GetLanguageWithCode(urlLoader.URLLanguage);
            FindObjectOfType<LanguageSelectionToggle>()?.UpdateButtonToggleState(false, false);
        }

        if (!string.IsNullOrEmpty(urlLoader.Scene))
        {
            ChangeToScene(urlLoader.Scene);
        }
    }

    /// <summary>
    /// A name from the scene map opens its scene; any other name is loaded as a scene name.
    /// </summary>
    public void ChangeToScene(string sceneName)
    {
        foreach (SceneMapEntry entry in _sceneMap)
        {
            if (entry.urlName == sceneName)
            {
                sceneName = entry.scene;
                break;
            }
        }

        SceneManager.LoadScene(sceneName);
    }

    public void RestartScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene(_mainMenuScene);
    }

    public bool SceneExistsInSceneMap(string sceneName)
    {
        foreach (SceneMapEntry entry in _sceneMap)
        {
            if (entry.urlName == sceneName)
            {
                return true;
            }
        }

        return false;
    }
}
