/*
 * Shows a region's behaviors, sorted into a normal panel and an abnormal panel by their Type
 * string, and then adds a comment-result view for the region. GetKSekcje turns the top-level
 * children of structs into document sections. It expands the two behavior panels so that the
 * content of each behavior view becomes its own section, which lets the document lay them out one
 * by one.
 */
using DalbeBex.Content.Documents;
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements
{
    /// <summary>
    /// Interaction logic for BehaviorsView.xaml
    /// </summary>
    public partial class BehaviorsView : UserControl
    {
        public Region Region { get; set; }
        public List<Behavior> Behaviors { get; set; }
        public BehaviorsView(List<Behavior> behaviors, Region region)
        {
            Region = region;
            Behaviors = behaviors;

            InitializeComponent();

            // Only the exact strings "Normal" and "Abnormal" are placed; behaviors of any other
            // type are not shown.
            foreach (var b in Behaviors)
            {
                if(b.Type == "Normal")
                {
                    var behaviorNormalView = new BehaviorNormalView(b, Region);
                    behaviorsNormal.Children.Add(behaviorNormalView);
                }
                else if(b.Type == "Abnormal")
                {
                    var behaviorAbnormalView = new BehaviorAbnormalView(b, region);
                    behaviorsAbnormal.Children.Add(behaviorAbnormalView);
                }
            }
            // One comment-result view per region, added after all behaviors.
            commentResult.Children.Add(new CommentResultView(Region));
        }

        public List<KSekcja> GetKSekcje()
        {
            List<KSekcja> listResult = new List<KSekcja>();
            // Children keep their order in structs. The two behavior panels are replaced by their
            // items, and every other child becomes one section as a whole.
            foreach(FrameworkElement item in structs.Children)
            {
                if(item.Name == "behaviorsAbnormal")
                {
                    foreach(FrameworkElement behavior in behaviorsAbnormal.Children)
                    {
                        // The section takes the inner Content of each behavior UserControl rather
                        // than the control itself.
                        listResult.Add(new KSekcja((FrameworkElement)((UserControl)behavior).Content, true));
                    }
                    continue;
                }
                else if(item.Name == "behaviorsNormal")
                {
                    foreach (FrameworkElement behavior in behaviorsNormal.Children)
                    {
                        listResult.Add(new KSekcja((FrameworkElement)((UserControl)behavior).Content, true));
                    }
                    continue;
                }
                listResult.Add(new KSekcja(item, true));
            }
            return listResult;
        }
    }
}
