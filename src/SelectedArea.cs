using UnityEngine;

/// <summary>
/// Remembers the chosen area across scene loads; the first instance wins and later copies destroy
/// themselves.
/// </summary>
public class SelectedArea : MonoBehaviour
{
    public static SelectedArea Instance { get; private set; }

    private AreaInformationSO _areaInformationSO;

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

    public void SelectArea(AreaInformationSO areaInformationSO)
    {
        _areaInformationSO = areaInformationSO;
    }

    public bool IsSelected()
    {
        return _areaInformationSO != null;
    }

    public AreaInformationSO GetAreaInformationSO()
    {
        return _areaInformationSO;
    }
}
