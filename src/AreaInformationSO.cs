using UnityEngine;

[CreateAssetMenu(fileName = "New Area", menuName = "UI/Area Information SO")]
public class AreaInformationSO : UICardSO
{
    /// <summary>
    /// Folder under Resources/QuizzesImages that holds the images the area's questions name.
    /// </summary>
    public string quizzImagesFolder;
    /// <summary>
    /// Resources path of the area's questions file, without extension, e.g. "Questions/space".
    /// </summary>
    public string questionsFile;
    public SceneUICardSO[] SceneUICardSOArray;
}
