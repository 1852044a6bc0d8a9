using UnityEngine;

/// <summary>
/// Shows or hides the object it sits on.
/// </summary>
public class GameObjectVisualManager : MonoBehaviour
{
    public void ShowObject()
    {
        gameObject.SetActive(true);
    }

    public void HideObject()
    {
        gameObject.SetActive(false);
    }
}
