/*
 * Binding converter that shows the category title for a TherapyProgramCelSzczegolowy value,
 * matching its IdCat against CatId in the categories of the DocumentSchemaManager above it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using KDocuments.BridaZa.Schema.DocumentElements.CollectionManager;
using KDocuments.BridaZa.Schema.DocumentTherapy;

namespace KDocuments.BridaZa.Schema.DocumentConverter;

public class CelSzczToCategoryNameConverter : IValueConverter
{
    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any other value, a missing manager or no matching category yields null.
        if (value is TherapyProgramCelSzczegolowy celSzcz)
        {
            var category = celSzcz.FindParent<DocumentSchemaManager>()?.CategoryCollection?.Categories?.FirstOrDefault(x => x.CatId == celSzcz.IdCat);
            if (category != null)
                return category.TitleForPT;
        }
        return null;
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // One-way only; binding back throws.
        throw new NotSupportedException();
    }
}
