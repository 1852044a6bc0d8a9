/*
 * Styles one quiz button, either an answer option or a normal button depending on isAnswerOption,
 * by recoloring its inside container and texts and setting its Button's interactable flag. The
 * four public ChangeTo methods each pick a fill and text color pair and pass it to ChangeStyle,
 * and only the default style leaves the button clickable. ChangeText writes the label, split by
 * the same flag.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuizButtonStyler : MonoBehaviour
{
    [SerializeField] private bool isAnswerOption = true;

    [SerializeField] private Image insideContainer;

    [Header("Normal Button Only")]
    [SerializeField] private List<TextMeshProUGUI> textComponentList;

    [Header("Answer Option Only")]
    [SerializeField] private Image separationLine;
    [SerializeField] private TextMeshProUGUI answerText;
    [SerializeField] private TextMeshProUGUI optionText;

    [Header("Colors")]
    [SerializeField] private Color defaultColor;
    [SerializeField] private Color disabledColor;
    [SerializeField] private Color wrongAnswerColor;
    [SerializeField] private Color correctAnswerColor;
    [SerializeField] private Color textDefaultColor;
    [SerializeField] private Color textSecondaryColor;
    [SerializeField] private Color textDisabledColor;

    /// <summary>
    /// Fetched in Awake from the same GameObject, so ChangeStyle needs Awake to have run first.
    /// </summary>
    private Button buttonComponent;

    private void Awake()
    {
        buttonComponent = GetComponent<Button>();
    }

    public void ChangeText(string text)
    {
        // Answer options change only answerText; optionText keeps its content.
        if (isAnswerOption)
        {
            answerText.text = text;
            return;
        }
        foreach (TextMeshProUGUI textComponent in textComponentList)
        {
            textComponent.text = text;
        }
    }

    public void ChangeToDefaultStyle()
    {
        ChangeStyle(defaultColor, textDefaultColor, true);
    }

    public void ChangeToDisabledStyle()
    {
        ChangeStyle(disabledColor, textDisabledColor, false);
    }

    public void ChangeToCorrectAnswerStyle()
    {
        ChangeStyle(correctAnswerColor, textSecondaryColor, false);
    }

    public void ChangeToWrongAnswerStyle()
    {
        ChangeStyle(wrongAnswerColor, textSecondaryColor, false);
    }

    /// <summary>
    /// In the answer-option branch the separation line takes the text color rather than a color of
    /// its own, so it dims or highlights along with the text.
    /// </summary>
    private void ChangeStyle(Color insideColor, Color textColor, bool interactable)
    {
        insideContainer.color = insideColor;
        if (isAnswerOption)
        {
            optionText.color = textColor;
            answerText.color = textColor;
            separationLine.color = textColor;
        }
        else
        {
            foreach (TextMeshProUGUI textComponent in textComponentList)
            {
                textComponent.color = textColor;
            }
        }
        buttonComponent.interactable = interactable;
    }
}
