/*
 * An editor-creatable asset holding a card's localised title and sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New UI Card", menuName = "UI/UI Card SO")]
public class UICardSO : ScriptableObject
{
    public LocalisedString title;
    public Sprite image;
}
