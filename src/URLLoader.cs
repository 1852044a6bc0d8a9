/*
 * Persists one instance across scenes that reads a scene name and a language code from the page
 * address's query string when running in WebGL. Values that the localisation system or the scene
 * controller do not recognise are cleared. Other platforms leave both properties unset.
 */
using System.Linq;
using UnityEngine;

public class URLLoader : MonoBehaviour
{
    public static URLLoader Instance { get; private set; }

    public string URLLanguage { get; private set; }
    public string Scene { get; private set; }

    private void Awake()
    {
        if(Instance != null)
        {
            Destroy(gameObject);
            return;
       	}

        DontDestroyOnLoad(this);
        Instance = this;

        // Only a WebGL build has a page address to read, so on other platforms the properties stay
        // null.
        if(Application.platform != RuntimePlatform.WebGLPlayer)
        {
            return;
        }

        LoadURL();
        // An unrecognised language code is cleared to an empty string, so callers can fall back to
        // the default language.
        if(!string.IsNullOrEmpty(URLLanguage) && LocalisationSystem.GetLanguageWithCode(URLLanguage) == LocalisationSystem.Language.Unknown)
        {
            URLLanguage = "";
        }
    }

    private void Start()
    {
        // The scene check waits for Start, which runs after every Awake in the scene, so
        // SceneController.Instance can be used here.
        if(!string.IsNullOrEmpty(Scene) && !SceneController.Instance.SceneExistsInSceneMap(Scene))
        {
            Scene = "";
        }
    }

    private void LoadURL()
    {
        try 
        {
	   		string[] parameters = GetParameters();

	   		// The values come as name, value pairs, so the index steps by two. For
	   		// "?scene=Forest&lang=EN", Scene becomes "forest" and URLLanguage becomes "en". Names
	   		// are matched without regard to case, and unknown names are ignored.
	   		for (int i = 0; i < parameters.Length; i += 2)
            {
				switch(parameters[i].ToLower())
                {
                    case "scene":
                        Scene = parameters[i + 1].ToLower();
                        break;
                    case "lang":
                        URLLanguage = parameters[i + 1].ToLower();
                        break;
                }
	   		}
		} 
		catch
        {
			Debug.Log("can't get startup arguments");
		}
    }

    private string[] GetParameters()
    {
        // With no "?" in the address, IndexOf returns -1, so the whole address is split. Each
        // parameter gives a name and a value, an empty one when it has none.
        return Application.absoluteURL.Substring(Application.absoluteURL.IndexOf("?") + 1).Split('&')
            .SelectMany(parameter => (parameter + "=").Split('=').Take(2)).ToArray();
    }
}
