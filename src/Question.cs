/*
 * Serializable data for one quiz question: type, subject field, text, answer strings, the index of
 * the right answer and a shown flag.
 */
using UnityEngine;

[System.Serializable]
public class Question
{
    public enum QuestionType { multiple_choice, true_false };
    public enum EduField { history, technology, relegion, arabic_language, english_lang};
    public QuestionType type;
    public EduField educationField;
    [TextArea(3, 10)]
    public string questionText = string.Empty;
    public string[] answers;
    public int correctIndex;
    public bool shown;
}
