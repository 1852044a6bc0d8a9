/*
 * Opens the controls menu first when no control scheme has been saved yet, otherwise the main
 * menu; without a preferences system, both menus are left as they are.
 */
using UnityEngine;

public class AsteroidsMenu : MonoBehaviour
{
    [SerializeField] private AsteroidsPreferencesSystem _preferencesSystem;

    [Space]
    [SerializeField] private RectTransform _mainMenu;
    [SerializeField] private RectTransform _controlsMenu;

    private void Start()
    {
        if (_preferencesSystem == null) return;

        if (_preferencesSystem.ControlSchemeAlreadyChosen())
        {
            _controlsMenu.gameObject.SetActive(false);
            _mainMenu.gameObject.SetActive(true);
        }
        else
        {
            _controlsMenu.gameObject.SetActive(true);
            _mainMenu.gameObject.SetActive(false);
        }
    }
}
