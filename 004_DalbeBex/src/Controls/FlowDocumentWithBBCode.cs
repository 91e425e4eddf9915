/*
 * Builds a WPF FlowDocument from a string in which "[li]" separates list items. Text before the
 * first marker becomes a plain paragraph, and each later nonblank segment becomes a bulleted list
 * item, with BBCode.ConvertBBCodeToInline filling every paragraph.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace DalbeBex.Controls
{
    public class FlowDocumentWithBBCode
    {
        public static FlowDocument GenerateFlowDocument(string value)
        {
            var doc = new FlowDocument();
            // StringSplitOptions.None keeps empty entries, so index 0 is always the text before
            // any marker, even when value starts with "[li]". A null value throws here.
            var splittedList = value.Split(new string[] { "[li]" }, StringSplitOptions.None);
            if (splittedList[0].Trim().Length > 0)
            {
                var paragrah = new Paragraph();
                BBCode.ConvertBBCodeToInline(paragrah.Inlines, splittedList[0]);
                paragrah.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                doc.Blocks.Add(paragrah);
            }
            var list = new List
            {
                Padding = new System.Windows.Thickness(2, 0, 0, 0),
                Margin = new System.Windows.Thickness(5, 0, 0, 0),
                MarkerOffset = 5,
                MarkerStyle = System.Windows.TextMarkerStyle.Disc
            };
            for (int i = 1; i < splittedList.Length; ++i)
            {
                var el = splittedList[i];
                // Whitespace-only segments, such as the gap in "[li][li]", add no item.
                if (el.Trim().Length == 0) continue;
                var paragraph = new Paragraph();
                BBCode.ConvertBBCodeToInline(paragraph.Inlines, el);
                var listItem = new ListItem(paragraph);
                list.ListItems.Add(listItem);
            }
            // The list is added even when it has no items.
            doc.Blocks.Add(list);
            doc.LineStackingStrategy = System.Windows.LineStackingStrategy.MaxHeight;
            return doc;
        }
    }
}
