/*
 * Extends ICard with an IsGenetated flag and a Reset that implementers define.
 */
using BridaZa.Documents;
using BridaZa.Documents.General.Interface;

namespace BridaZa.DataGov.General.Sekcje.Study
{
    interface ICardAfertTest : ICard
    {
        bool IsGenetated { get; }

        void Reset();
    }
}
