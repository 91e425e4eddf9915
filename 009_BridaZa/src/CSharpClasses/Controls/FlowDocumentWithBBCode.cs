/*
 * Builds a FlowDocument from BBCode text in which "[li]" starts a list item. Text before the first
 * marker becomes a leading paragraph, and each later piece becomes a bulleted list item; every
 * piece goes through BBCode.ConvertBBCodeToInline.
 */
namespace CSharpClasses.Controls
{
    using System.Windows;
    using System.Windows.Documents;

    public class FlowDocumentWithBBCode
    {
        public static System.Windows.Documents.FlowDocument GenerateFlowDocument(string value)
        {
            System.Windows.Documents.FlowDocument doc = new System.Windows.Documents.FlowDocument();
            // Example: "Intro[li]one[li][li]two" splits into "Intro", "one", "" and "two"; the
            // empty piece is skipped later, giving a paragraph and two items. The match is
            // case-sensitive, so "[LI]" does not split.
            string[] items = value.Split(new string[] { "[li]" }, System.StringSplitOptions.None);

            // A lead piece that is empty or only whitespace adds no paragraph.
            if (items[0].Trim().Length > 0)
            {
                System.Windows.Documents.Paragraph pStart = new System.Windows.Documents.Paragraph();

                BBCode.ConvertBBCodeToInline(pStart.Inlines, items[0]);
                pStart.Margin = new Thickness(0, 0, 0, 0);

                doc.Blocks.Add(pStart);
            }

            System.Windows.Documents.List lists = new System.Windows.Documents.List
            {
                Padding = new System.Windows.Thickness(2, 0, 0, 0),
                Margin = new System.Windows.Thickness(5, 0, 0, 0),
                MarkerOffset = 5,
                MarkerStyle = System.Windows.TextMarkerStyle.Disc
            };
            for (int i = 1; i < items.Length; i++)
            {
                string item = items[i];
                if (item.Trim().Length == 0)
                {
                    continue;
                }
                System.Windows.Documents.Paragraph p = new System.Windows.Documents.Paragraph();
                BBCode.ConvertBBCodeToInline(p.Inlines, item);

                System.Windows.Documents.ListItem itemList = new System.Windows.Documents.ListItem(p);
                lists.ListItems.Add(itemList);
            }

            // The list is added even when it has no items.
            doc.Blocks.Add(lists);
            doc.LineStackingStrategy = System.Windows.LineStackingStrategy.MaxHeight;

            return doc;
        }
    }
}
