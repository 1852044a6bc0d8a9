/// <summary>
/// One quiz question as stored in the area's questions file. RightAnswer is 1-based (1 is A) and
/// only the first NumberAnswers options are shown.
/// </summary>
[System.Serializable]
public class Question
{
    public string QuestionText;
    public string OptionA;
    public string OptionB;
    public string OptionC;
    public string OptionD;
    public int NumberAnswers;
    public int RightAnswer;
    /// <summary>
    /// File name in the area's quiz images folder; empty for none.
    /// </summary>
    public string Image;
    public string Feedback;

    public bool HasImage()
    {
        return !string.IsNullOrEmpty(Image);
    }

    public bool HasFeedback()
    {
        return !string.IsNullOrEmpty(Feedback);
    }
}
