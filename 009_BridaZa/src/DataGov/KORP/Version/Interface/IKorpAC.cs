/*
 * Exposes two CardComments and the list of KorpAbility entries for a KORP AC card.
 */
using BridaZa.Documents.Views.Cards.Elements;
using BridaZa.DataGov.KORP.Version.Structure;
using System;
using System.Collections.Generic;

namespace BridaZa.DataGov.KORP.Version.Interface
{
    public interface IKorpAC
    {
        CardComments Comment1 { get; }
        CardComments Comment2 { get; }
        List<KorpAbility> Abilities { get; }

    }
}
