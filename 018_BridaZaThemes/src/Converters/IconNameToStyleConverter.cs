/*
 * Maps an icon name to a Style for a tab image container. It first looks for a ready-made style
 * keyed by the name with a fixed prefix, for example "Application.WindowsTab.ImageContainer.Save"
 * for "Save". Failing that, it builds a Rectangle style based on the default icon template and
 * fills it with a DrawingBrush resource keyed by the bare icon name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BridaZa.Themes.Converters;

internal class IconNameToStyleConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string iconName && !string.IsNullOrEmpty(iconName))
        {
            string resourceKeyApp = "Application.WindowsTab.ImageContainer." + iconName;
            Style? resourceStyle = (Style)Application.Current.TryFindResource(resourceKeyApp);
            if (resourceStyle == null)
            {
                if (Application.Current.TryFindResource("Application.WindowsTab.ImageContainer.IconDefaultTemplate") is Style resourceDefaultIconStyle)
                {
                    resourceStyle = new Style(typeof(Rectangle));
                    resourceStyle.BasedOn = resourceDefaultIconStyle;

                    // Without a matching brush, the style keeps only the default template's look;
                    // without that template, the method returns null.
                    if (Application.Current.TryFindResource(iconName) is DrawingBrush resourceIconDrawing)
                    {
                        resourceStyle.Setters.Add(new Setter(Shape.FillProperty, resourceIconDrawing));
                    }
                }
            }
            return resourceStyle;
        }

        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
