/*
 * Extends IBadanieComm with reading the chosen KORP path and with tasks that activate the KORP or
 * KORP PRE path.
 */
using BridaZa.DataGov.KORP.Version;
using BridaZa.Stuff.Services.Documents;

namespace BridaZa.MainContentGov.Badania
{
    public interface IBadanieKOPRComm: IBadanieComm
    {
        BadanieKORPSciezka GetWybranaSciezka();
        void TaskUaktywnijSciezkeKORP();
        void TaskUaktywnijSciezkeKORP_PRE();
    }
}
