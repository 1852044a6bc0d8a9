/*
 * Shows a card's title and image from its assigned card data, and can be greyed out with an
 * overlay that also blocks its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICard : MonoBehaviour
{
    [SerializeField]
    private Image disabledOverlay;
    [SerializeField]
    private Button button;
    [SerializeField]
    private UICardSO cardSO;
    [SerializeField]
    private TextLocaliserUI cardTitle;
    [SerializeField]
    private TextLocaliserUI cardMaskedTitle;
    [SerializeField]
    private Image cardImage;

    private void Start()
    {
        InitializeCard();
    }

    /// <summary>
    /// Without card data, the texts and image are left as they are in the prefab.
    /// </summary>
    private void InitializeCard()
    {
        if (cardSO == null)
        {
            return;
        }

        // The same title goes to both text components, so the normal and masked titles always
        // match.
        cardTitle.UpdateText(cardSO.title);
        cardMaskedTitle.UpdateText(cardSO.title);
        cardImage.sprite = cardSO.image;
    }

    public void DisableCard()
    {
        button.interactable = false;
        disabledOverlay.gameObject.SetActive(true);
    }

    public void EnableCard()
    {
        button.interactable = true;
        disabledOverlay.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Initialising right away lets the data show when this is called just after Instantiate. Start
    /// then applies the same data a second time.
    /// </summary>
    public void ChangeUICardSO(UICardSO uiCardSO)
    {
        cardSO = uiCardSO;
        InitializeCard();
    }
}
