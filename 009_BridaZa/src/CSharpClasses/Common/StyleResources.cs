/*
 * Builds WPF resource dictionaries for combinations of style flags and caches one per flag value.
 * GetResource looks the value up in the cache and, on a miss, has CreateResourceDictionaty merge
 * MainStyle.xaml with one XAML file per set flag. GetPath builds each file path under the style
 * folder given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;

namespace CSharpClasses.Common
{
    public class StyleResources
    {
        /// <summary>
        /// Keyed by the whole flag value, so each distinct combination is built once. The entry
        /// stays cached even when building failed and the dictionary is partial or empty.
        /// </summary>
        private Dictionary<StyleResourcesType,ResourceDictionary> globalResource = new Dictionary<StyleResourcesType,ResourceDictionary>();
        private string _pathToStyle = "";
        public StyleResources(string pathToStyle)
        {
            _pathToStyle = pathToStyle;
        }

        public ResourceDictionary GetResource(StyleResourcesType type)
        {
            if(!globalResource.ContainsKey(type))
            {
                globalResource.Add(type, CreateResourceDictionaty(type));
            }
            return globalResource[type];
        }

        private ResourceDictionary CreateResourceDictionaty(StyleResourcesType type)
        {
            var listDict = new List<String>();
            // All bits of EditPreview must be set for this branch. Only when it fails can any
            // Preview bit select the plain read-only file, so at most one of the two files is
            // added.
            if ((type & StyleResourcesType.EditPreview) == StyleResourcesType.EditPreview)
            {
                listDict.Add(GetPath("Primitive", "PrimitiveDefinitionEditReadOnly.xaml"));
            }
            else if ((type & StyleResourcesType.Preview) != 0)
            {
                listDict.Add(GetPath("Primitive", "PrimitiveDefinitionReadOnly.xaml"));
            }
            if ((type & StyleResourcesType.Print) != 0)
            {
                listDict.Add(GetPath("Primitive", "PrimitiveDefinitionPrint.xaml"));
            }
            if ((type & StyleResourcesType.Bold) != 0)
            {
                listDict.Add(GetPath("Primitive", "PrimitiveDefinitionPrintBold.xaml"));
            }
            if ((type & StyleResourcesType.Greyscale) != 0)
            {
                listDict.Add(GetPath("Colors", "Greyscale.xaml"));
            }
            if ((type & StyleResourcesType.Clear) != 0)
            {
                listDict.Add(GetPath("Primitive", "PrimitiveDefinitionClear.xaml"));
            }
            if ((type & StyleResourcesType.BlockResult) != 0)
            {
                listDict.Add(GetPath("Primitive", "PrimitiveDefinitionBlockResult.xaml"));
            }
            var finalDict = new ResourceDictionary(); 
            try
            {
            
            // The main style is merged first, so the flag files added after it win for any key
            // they redefine, because WPF searches merged dictionaries from last to first.
            var mainStyleDict = new ResourceDictionary() { Source = new Uri(Path.Combine(_pathToStyle, "MainStyle.xaml")) };
            finalDict.MergedDictionaries.Add(mainStyleDict);
            foreach (String dict in listDict)
            {
                var d = new ResourceDictionary() { Source = new Uri(dict) };
                finalDict.MergedDictionaries.Add(d);
            }
            }
            catch(Exception ex)
            {
                // The error is only shown, not rethrown, so the caller still gets and caches
                // whatever dictionaries were merged before the failure.
                MessageBox.Show("Wystąpił błąd przy generowaniu styli.\n" + ex);
            }

            return finalDict;
        }

        private string GetPath(string folder, string filename)
        {
            return Path.Combine(_pathToStyle, folder, filename);
        }
    }
}
