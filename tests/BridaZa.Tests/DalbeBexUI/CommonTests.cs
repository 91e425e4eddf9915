/*
 * Checks Polish numeral agreement and that the multi-format serializer round-trips data in each
 * format it supports.
 */
using System.Collections.Generic;
using DalbeBex.Common.Xml;
using DalbeBex.Language.pl_PL;
using Xunit;

namespace BridaZa.Tests.DalbeBexUI;

public class CommonTests
{
    [Theory]
    [InlineData(1, "rok")]
    [InlineData(3, "lata")]
    [InlineData(12, "lat")]
    [InlineData(22, "lata")]
    [InlineData(25, "lat")]
    [InlineData(31, "lat")]
    [InlineData(112, "lat")]
    [InlineData(122, "lata")]
    public void PolishNumeralPicksTheForm(int value, string expected)
    {
        // The form follows the last digits: 1 takes the first form; 3, 22 and 122 take the second;
        // 12 and 112 take the third, as do 25 and 31.
        Assert.Equal(expected, Liczebniki.LiczebnikiOdmiana(value, "rok", "lata", "lat"));
    }

    [Theory]
    [InlineData(MultiDataContractSerializerType.Json)]
    [InlineData(MultiDataContractSerializerType.DataContractSerializer)]
    public void SerializerRoundTripsInTheFormatCallersName(MultiDataContractSerializerType type)
    {
        var data = new Dictionary<string, string> { ["opis"] = "zażółć" };
        var text = MultiDataContractSerializer.Serialize(data, type);
        // The dictionaries are compared by content, so the Polish characters must survive each
        // format unchanged.
        Assert.Equal(data, MultiDataContractSerializer.Deserialize<Dictionary<string, string>>(text, type));
    }
}
