/*
 * Lays out a therapy-progress grid from a flat list of cells. SetTherapyData first rebuilds the
 * table's column definitions from the cells' positions and widths. It then maps each cell
 * view-model to a matching view, tags that view with its column, row, span and group, and hands
 * the non-null views to kTable as its source. GetKSectionElements exposes the children of
 * StackPanelWithAll one by one.
 */
using DalbeBex.Controls;
using BridaZa.DataGov.General.Sekcje.Study.KartaP;
using BridaZa.DataGov.General.Study.TherapyProgramAC.ProgressTherapy;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep;
using BridaZa.DataGov.TherapyProgram.KartaTerapiiPostep.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BridaZa.DataGov.General.Study.TherapyProgramAC.KSekcje
{
    public partial class KSekcja_ProgressTherapy : UserControl
    {

        public KSekcja_ProgressTherapy()
        {
            InitializeComponent();
        }
        public void SetTherapyData(List<ITherapyProgressCell> data)
        {
            // A null list clears the table. A non-null list must hold at least one cell, because
            // Max throws on an empty sequence.
            if (data == null)
            {
                kTable.Source = null;
                return;
            }
            kTable.ColumnDefinitions.Clear();
            // Column 0 is always a fixed 50 px. The grid columns after it are sized from the
            // cells.
            kTable.ColumnDefinitions.Add(new ColumnDefinition { Width=new GridLength(50)});
            // The grid needs enough columns to reach the right edge of the widest cell. For
            // example, a cell at column 3 spanning 2 gives 5, so columns 0 to 4 exist.
            var maxColumn = data.Max(x => x.Column + x.ColumnSpan);
            for (int i = 1; i < maxColumn; i++)
            {
                var list = data.Where(x => x.Column == i).ToList();
                // The width unit is the largest ColumnStar among cells starting in this column,
                // never below 1. A column where no cell starts gets 1.
                var columnStar = list?.Count==0? 1: Math.Max(1,list.Max(x => x.ColumnStar));
                // Min and max are both 28 px per star unit, which pins the width: a ColumnStar of
                // 2 gives exactly 56 px.
                kTable.ColumnDefinitions.Add(new ColumnDefinition { Width =new GridLength(columnStar, GridUnitType.Star), MaxWidth=28* columnStar, MinWidth=28* columnStar });
            }




            // The array runs parallel to data, so children[i] is the view for data[i].
            UIElement[] children = new UIElement[data.Count];

            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] is TherapyProgressCellTextVM text)
                {
                    if (text.IsRotate)
                    {
                        // Rotated text gets the corner element instead of a level label, and its
                        // Text is not passed on.
                        children[i] = new Card_Element_Corner { };
                    }
                    else
                    {
                        children[i] = new TherapyProgressLevel { Text = text.Text };
                    }
                }
                else if (data[i] is TherapyProgressCategoryVM cat)
                {
                    children[i] = new TherapyProgressCategoryView { DataContext = cat };
                }
                else if (data[i] is TherapyProgressTherapyProbeVM probe)
                {
                    children[i] = new TherapyProgressTherapyProbeView { DataContext = probe };
                }
                else if(data[i] is TherapyProgressCellPartVM)
                {
                    // An empty Control fills the cell so that the cell part still takes up its
                    // grid position.
                    children[i] = new Control();
                }






                // Any other cell type leaves a null slot, which gets no cell parameters and is
                // dropped below.
                if (children[i] != null)
                {
                    KTable.SetCellParameter(children[i], data[i].Column, data[i].Row, data[i].ColumnSpan);
                    KTable.SetGroupName(children[i], data[i].GroupName);
                }
            }






            // The Where is deferred, so the nulls are filtered each time kTable enumerates its
            // source.
            kTable.Source = children.Where(x => x!=null);




        }
        /// <summary>
        /// Lazily yields the panel's children. A child that is not a FrameworkElement throws
        /// InvalidCastException when it is reached.
        /// </summary>
        public IEnumerable<FrameworkElement> GetKSectionElements()
        {
            foreach (var item in StackPanelWithAll.Children)
                yield return (FrameworkElement)item;
        }

    }
}
