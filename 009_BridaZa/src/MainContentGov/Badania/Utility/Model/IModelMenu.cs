/*
 * Supplies top and bottom menus as dictionaries from a string key to an ICommand; keys are unique,
 * so each key maps to one command, and adding a duplicate key with Add throws.
 */
using DalbeBex.Common;
using BridaZa.Documents;
using BridaZa.Documents.General.Interface;
using BridaZa.MainContentGov.Badania.Utility;
using BridaZa.MainContentGov.Badania.Utility.Model.Manager;
using BridaZa.Stuff.Components;
using System.Collections.Generic;
using System.Windows.Input;

namespace BridaZa.MainContentGov.Badania.Utility.Model
{
    public interface IModelMenu
    {
        Dictionary<string, ICommand> TopMenu { get; }
        Dictionary<string, ICommand> BottomMenu { get; }
    }
}
