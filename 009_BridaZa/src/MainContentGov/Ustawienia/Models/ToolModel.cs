/*
 * Settings tool items form a tree, where each item keeps only a parent reference, and children are
 * found by scanning the shared list all items hold.
 */
using System.Linq;
using System.Windows.Input;
namespace BridaZa.MainContentGov.Ustawienia.Models
{
    public class ToolModel
    {
        public ToolModel(int id, System.Collections.Generic.IList<ToolModel> collection)
        {
            Id = id;
            this.collection = collection;
        }
        private System.Collections.Generic.IList<ToolModel> collection;
        public int Id { get; private set; }
        public ToolModel Parent { get; private set; }
        public System.Collections.Generic.IEnumerable<ToolModel> Children
        {
            get
            {
                // The list is scanned again on every read, selecting items whose Parent is this
                // exact instance.
                return collection.Where(x => x.Parent == this);
            }
        }
        public string Title { get; internal set; }
        public int Group { get; internal set; }
        public string Style { get; internal set; } = "Application.Settings.Button";
        public ICommand Command { get; internal set; }
        public object CommandParameter { get; internal set; }

        internal ToolModel SetParentId(int id)
        {
            // Parent becomes null when no item has this id, and SingleOrDefault throws if several
            // do; returning this allows chained setup calls.
            Parent = collection.SingleOrDefault(x => x.Id == id);
            return this;
        }
    }
}
