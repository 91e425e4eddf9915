/*
 * Exposes read-only access to two CardComments objects, a karta_korp_acRow from badanieDataSet and
 * a list of KorpAbility entries.
 */
using System.Collections.Generic;

using BridaZa.Documents;
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.DataGov.KORP.Structure;

namespace BridaZa.DataGov.KORP.Interface
{
    public interface IKorpAC
    {
        CardComments Comment1 { get; }
        CardComments Comment2 { get; }

        badanieDataSet.karta_korp_acRow ACRow { get; }

        List<KorpAbility> Abilities { get; }

        
    }
}
