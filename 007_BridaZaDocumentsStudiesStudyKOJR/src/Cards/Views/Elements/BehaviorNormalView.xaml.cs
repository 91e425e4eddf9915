/*
 * Shows one normal-type behavior by placing either a single-behavior view or a group view in its
 * content panel, depending on whether it has sub-behaviors.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BridaZa.Documents.Studies.StudyKOJR.Schema;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements
{
    /// <summary>
    /// Interaction logic for BehaviorNormalView.xaml
    /// </summary>
    public partial class BehaviorNormalView : UserControl
    {
        public Behavior Behavior { get; set; }
        public string No => Behavior.No;
        /// <summary>
        /// Exposes the behavior's IsSpacer flag as-is.
        /// </summary>
        public bool SpacerVisibility => Behavior.IsSpacer;

        public BehaviorNormalView(Behavior behavior, Region region)
        {
            Behavior = behavior;

            InitializeComponent();
            // A null or empty Behaviors collection selects the single view; otherwise the group
            // view is used, and both get the region.
            if (behavior.Behaviors == null || behavior.Behaviors.Count() == 0)
            {
                var behaviorNormalView = new SingleBehaviorNormalView(behavior, region);
                behaviorNormalContent.Children.Add(behaviorNormalView);
            }
            else
            {
                var groupBehaviorNormalView = new GroupBehaviorNormalView(behavior, region);
                behaviorNormalContent.Children.Add(groupBehaviorNormalView);
            }
        }
    }
}
