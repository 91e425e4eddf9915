/*
 * Raises OnShowQuestion with a question icon and returns the answer the handler writes back.
 */
using System;
using System.Windows;

namespace KDictionaries.Services
{
    public class ShowQuestionService : IShowQuestionService
    {
        public event EventHandler<ShowMessageEventArgs>? OnShowQuestion;
        public MessageBoxResult ShowQuestion(string messageBoxText, string caption, MessageBoxButton button)
        {
            var args = new ShowMessageEventArgs(messageBoxText, caption, button, MessageBoxImage.Question);
            OnShowQuestion.Invoke(this, args);
            // Read after the handlers return; if none sets it, the default None is returned.
            return args.Result;

        }
    }
}
