/*
 * When enabled, builds one card per scene of the selected area and wires each card's button to
 * load its scene. When disabled, removes those cards again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneSelectionMenu : MonoBehaviour
{
    [SerializeField] private UICard _uiCardPrefab;

    private void OnEnable()
    {
        // With no area selected there is nothing to list, so the menu sends the player back to the
        // main menu.
        if(!SelectedArea.Instance.IsSelected())
        {
            SceneController.Instance.ReturnToMainMenu();
            return;
        }

        SceneUICardSO[] sceneUICardSOArray = SelectedArea.Instance.GetAreaInformationSO().SceneUICardSOArray;

        foreach (SceneUICardSO sceneCardSO in sceneUICardSOArray)
        {
            UICard card = Instantiate(_uiCardPrefab, transform);
            card.ChangeUICardSO(sceneCardSO);

            Button button;
            card.TryGetComponent(out button);
            // A card without a Button, or whose data has no scene, is still shown but does nothing
            // when clicked.
            if (button == null || sceneCardSO.Scene == null)
            {
                continue;
            }
            // Each loop iteration captures its own sceneCardSO, so every button loads its own
            // card's scene.
            button.onClick.AddListener(() =>
            {
                SceneController.Instance.ChangeToScene(sceneCardSO.Scene); 
            });
        }
    }
    
    private void OnDisable()
    {
        // The first child is kept and every later child is destroyed, so re-enabling the menu does
        // not stack duplicate cards.
        bool skippedFirstChild = false;
        foreach (Transform child in transform)
        {
            if(!skippedFirstChild)
            {
                skippedFirstChild = true;
                continue;
            }

            Destroy(child.gameObject);
        }
    }
}
