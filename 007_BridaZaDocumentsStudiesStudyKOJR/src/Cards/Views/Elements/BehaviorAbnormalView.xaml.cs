/*
 * Shows one abnormal-type behavior by placing either a single-behavior view or a group view inside
 * its content panel, depending on whether the behavior has sub-behaviors.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Documents.Studies.StudyKOJR.Schema;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements
{
    /// <summary>
    /// Interaction logic for BehaviorAbnormalView.xaml
    /// </summary>
    public partial class BehaviorAbnormalView : UserControl
    {
        public Behavior Behavior { get; set; }
        public string No => Behavior.No;
        public BehaviorAbnormalView(Behavior behavior, Region region)
        {
            Behavior = behavior;
            
            InitializeComponent();
            // A null or empty Behaviors collection means a single behavior; any sub-behaviors
            // select the group view. Both views get the region as well.
            if (behavior.Behaviors == null || behavior.Behaviors.Count() == 0)
            {
                var behaviorNormalView = new SingleBehaviorAbnormalView(behavior, region);
                behaviorAbnormalContent.Children.Add(behaviorNormalView);
            }
            else
            {
                var groupBehaviorNormalView = new GroupBehaviorAbnormalView(behavior, region);
                behaviorAbnormalContent.Children.Add(groupBehaviorNormalView);
            }
        }
    }
}
