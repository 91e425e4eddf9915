/*
 * Holds a skill and the observable list of exercise forms that a search fills and bound views
 * watch.
 */
using System.Collections.ObjectModel;
using BridaZa.DataGov.PlanTerapii.Structure;

namespace BridaZa.DataGov.PlanTerapii.BadanieContent
{
    public class VmFindFormyCwiczen
    {
        public PlanTerapiiUmiejetnosc Umiejetnosc { get; set; }
        public ObservableCollection<PlanTerapiiFormaCwiczenia> Items { get; private set; } = new ObservableCollection<PlanTerapiiFormaCwiczenia>();
    }
}
