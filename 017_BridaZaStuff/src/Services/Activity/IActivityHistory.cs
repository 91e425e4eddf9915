/*
 * One activity history entry: its kind, its id, its data register and its list of field registers.
 */
using System.Collections.Generic;
namespace BridaZa.Stuff.Services.Activity
{
    public interface IActivityHistory
    {
        ActivityHistoryTypes Type { get; }
        int Id { get; }
        IActivityDataRegister DataRegister { get; }
        List<IActivityFieldRegister> FieldRegisters { get; }
    }
}
