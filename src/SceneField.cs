using UnityEngine;
using System;

/// <summary>
/// Holds a scene reference plus its name; only the name is read through this class.
/// </summary>
[Serializable]
public class SceneField
{
    [SerializeField]
    private UnityEngine.Object m_SceneAsset;

    [SerializeField]
    private string m_SceneName = "";
    public string SceneName
    {
        get { return m_SceneName; }
    }

    // makes it work with the existing Unity methods (LoadLevel/LoadScene)
    public static implicit operator string(SceneField sceneField)
    {
        return sceneField.SceneName;
    }
}
