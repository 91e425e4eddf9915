/*
 * Describes a pickup point with a settable, nullable PointId and a read-only, non-nullable
 * SubiektPrefix.
 */
namespace DalbeBex.Insert.GT.Data.Zamowienia.PickupPoints
{
    public interface IPickupPoint
    {
        string? PointId { get; set; }
        string SubiektPrefix { get; }
    }
}
