using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the selected area's questions file (JSON with a "questions" array) and hands the questions
/// out one at a time.
/// </summary>
public class QuestionLoader : MonoBehaviour
{
    [System.Serializable]
    private class QuestionList
    {
        public Question[] questions;
    }

    public static QuestionLoader Instance { get; private set; }

    /// <summary>
    /// Used when no area has been selected, e.g. when the quiz scene is opened directly.
    /// </summary>
    [SerializeField] private AreaInformationSO _defaultArea;

    private Queue<Question> _questions = new Queue<Question>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Takes up to amount questions, in random order.
    /// </summary>
    public void PrepareQuestions(int amount)
    {
        AreaInformationSO area = _defaultArea;
        if (SelectedArea.Instance != null && SelectedArea.Instance.IsSelected())
        {
            area = SelectedArea.Instance.GetAreaInformationSO();
        }

        TextAsset questionsFile = Resources.Load<TextAsset>(area.questionsFile);
        List<Question> questions = new List<Question>(JsonUtility.FromJson<QuestionList>(questionsFile.text).questions);

        _questions.Clear();
        while (questions.Count > 0 && _questions.Count < amount)
        {
            int index = Random.Range(0, questions.Count);
            _questions.Enqueue(questions[index]);
            questions.RemoveAt(index);
        }
    }

    public bool HasNextQuestion()
    {
        return _questions.Count > 0;
    }

    public Question GetNextQuestion()
    {
        return _questions.Dequeue();
    }
}
