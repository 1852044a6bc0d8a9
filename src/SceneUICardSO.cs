/*
 * A UI card asset that adds a scene reference to the inherited title and image.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Scene Card", menuName = "UI/Scene UI Card SO")]
public class SceneUICardSO : UICardSO
{
    public SceneField Scene;
}
