/*
 * Abstracts asking a captioned question and returning the WPF MessageBoxResult.
 */
using System.Windows;

namespace KDictionaries.Services
{
    public interface IShowQuestionService
    {
        MessageBoxResult ShowQuestion(string questionText, string caption, MessageBoxButton button);
    }
}
