/*
 * Element contract with a settable DataContext and the name of its main row.
 */
namespace BridaZa.DataGov.KOJD_AFA.KSekcje
{
    public interface IKSekcjaElement
    {
        object DataContext { set; get; }
        string RowMainName { get; set; }
    }
}
