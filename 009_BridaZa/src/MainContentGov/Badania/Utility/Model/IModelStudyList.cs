/*
 * An IModel that also offers a WPF ICommand for selecting a study from its list.
 */
using DalbeBex.Common;
using BridaZa.Documents;
using BridaZa.Documents.General.Interface;
using BridaZa.MainContentGov.Badania.Utility;
using System.Windows.Input;

namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    public interface IModelStudyList:IModel
    {
        ICommand SelectStudyCommand { get; }
    }
}
