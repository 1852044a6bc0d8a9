/*
 * Rebuilds a list of advantage and disadvantage lines from prefab instances, advantages first,
 * destroying the previous set each time.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsDrawerContent : MonoBehaviour
{
    [SerializeField]
    private StatsText _statsTextPrefab;

    private List<StatsText> _statsTextInstances;

    private void Awake()
    {
        // Removes any children placed in the scene, so only lines created here remain and the list
        // tracks exactly those instances.
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }

        _statsTextInstances = new();
    }

    public void UpdateContent(LocalisedString[] advantagesStrings, LocalisedString[] disadvantagesStrings)
    {
        // A null array makes its loop throw after the old lines have already been cleared.
        ClearContent();

        foreach (var locString in advantagesStrings)
        {
            AddContent(locString, true);
        }

        foreach (var locString in disadvantagesStrings)
        {
            AddContent(locString, false);
        }
    }

    private void AddContent(LocalisedString locString, bool isAdvantage)
    {
        var textInstance = Instantiate(_statsTextPrefab, transform);
        textInstance.ChangeText(locString, isAdvantage);

        _statsTextInstances.Add(textInstance);
    }

    private void ClearContent()
    {
        foreach (var textInstance in _statsTextInstances)
        {
            Destroy(textInstance.gameObject);
        }

        _statsTextInstances.Clear();
    }
}
