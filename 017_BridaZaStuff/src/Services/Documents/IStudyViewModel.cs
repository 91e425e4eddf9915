/*
 * Exposes a TypBadaniaString text and a SexEnum value.
 */
using BridaZa.Stuff.General.Data;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IStudyViewModel
    {
        string TypBadaniaString { get; }
        SexEnum Sex { get; }
    }
}
