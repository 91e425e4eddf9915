/*
 * Exposes the current Badanie data row and a check that the data is correct.
 */
using System.Data;

using BridaZa.Stuff.Services.Activity;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.Stuff.Services.Documents
{
    public interface IBadanieComm
    {
        DataRow CurrentBadanieRow { get; }

        bool ValidateCorrectData();
    }
}
