/*
 * Implements IPickupPoint with a settable point identifier, which starts as null, and a fixed
 * read-only "ID:" Subiekt prefix.
 */
using DalbeBex.Common;
using DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints;
using Newtonsoft.Json.Linq;

namespace DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints
{
    internal class Inpost : IPickupPoint
    {

        public string PointId { get; set; } = null!;

        public string SubiektPrefix
        {
            get => "ID:";
            
        }
    }
}
