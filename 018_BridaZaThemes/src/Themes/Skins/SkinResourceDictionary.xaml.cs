/*
 * Resource dictionary that loads one of two source URIs according to its skin. Setting either URI
 * re-runs the selection, so the loaded source follows whichever URI matches the current skin.
 */
using System;

namespace BridaZa.Themes.Themes.Skins;

public enum Skin
{
    OldFashioned,
    Light
}

public class SkinResourceDictionary : System.Windows.ResourceDictionary
{
    private Skin _skin = Skin.Light;

    private System.Uri _oldFashionedSource;
    private System.Uri _lightSource;


    public System.Uri OldFashionedSource
    {
        get => _oldFashionedSource;
        set
        {
            if (_oldFashionedSource != value)
            {
                _oldFashionedSource = value;
                UpdateSource();
            }
        }
    }

    public System.Uri LightSource
    {
        get => _lightSource;
        set
        {
            if (value != _lightSource)
            {
                _lightSource = value;
                UpdateSource();
            }
        }
    }

    private void UpdateSource()
    {
        // Any skin other than OldFashioned falls back to LightSource.
        var source = _skin switch
        {
            Skin.OldFashioned => OldFashionedSource,
            _ => LightSource
        };

        // Comparing first avoids reassigning Source, which would load the dictionary again.
        if (this.Source != source)
        {
            this.Source = source;
        }
    }
}
