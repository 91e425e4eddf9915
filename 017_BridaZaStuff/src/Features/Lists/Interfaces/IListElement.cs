/*
 * A basic list row: id, number, description, type and a default command to run.
 */
using System.Windows.Input;

namespace BridaZa.Stuff.Features.Lists.Interfaces
{
    public interface IListElement
    {
        public int Id { get; }
        public string Number { get; }
        public string Description { get; }
        public string Type { get; }
        public ICommand DefaultAction { get; }
   
    }
}
