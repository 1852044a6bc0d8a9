/*
 * Collects every GameObjectVisualManager below this object once in Awake, then shows or hides all
 * of them together. Awake must run before either method, because both walk the list it fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComfortLevelManager : MonoBehaviour
{
    private List<GameObjectVisualManager> _comfortComponentVisualManagersList;

    private void Awake()
    {
        _comfortComponentVisualManagersList = new List<GameObjectVisualManager>();

        // Passing true also finds inactive children, so components that start hidden can still be
        // shown later.
        foreach (var comfortComponent in gameObject.GetComponentsInChildren<GameObjectVisualManager>(true))
        {
            _comfortComponentVisualManagersList.Add(comfortComponent);
        }
    }

    public void ShowComfortComponents()
    {
        foreach (var visual in _comfortComponentVisualManagersList)
        {
            visual.ShowObject();
        }
    }

    public void HideComfortComponents()
    {
        foreach (var visual in _comfortComponentVisualManagersList)
        {
            visual.HideObject();
        }
    }
}
