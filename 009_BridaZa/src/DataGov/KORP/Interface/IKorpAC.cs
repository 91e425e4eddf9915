using System.Collections.Generic;

using BridaZa.DataGov.KORP.Structure;

namespace BridaZa.DataGov.KORP.Interface
{
    public interface IKorpAC
    {
        Elementy.CardComments Comment1 { get; }
        Elementy.CardComments Comment2 { get; }

        badanieDataSet.karta_korp_acRow ACRow { get; }

        List<KorpAbility> Abilities { get; }

        
    }
}
