/*
 * Wraps one tree-node button: its label comes from the tree language dictionary by button type,
 * and its command runs the given action only while CanExecute is true, which starts false until
 * the tree sets it.
 */
using System;
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Stuff.Services.Documents;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Documents.Features.Documents.Actions
{
    /// <summary>One button of a document tree's node; its tree turns it on and off (CanExecute).</summary>
    public class DocumentAction : BindableBase
    {
        private bool canExecute;

        public DocumentActionButtonType Type { get; }
        public string Text => LanguageDict.GetTextPath(Resource.Language.Dic.LANGUAGE_PREFIX_TREE, Type.ToString());
        public DelegateCommand Command { get; }

        public bool CanExecute
        {
            get => canExecute;
            set
            {
                // Only a real change re-queries the command, so bound buttons turn on or off at
                // once.
                if (SetProperty(ref canExecute, value))
                    Command.RaiseCanExecuteChanged();
            }
        }

        public DocumentAction(DocumentActionButtonType type, Action execute)
        {
            Type = type;
            Command = new DelegateCommand(execute, () => CanExecute);
        }
    }
}
