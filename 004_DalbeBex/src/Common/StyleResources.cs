/*
 * Builds and caches WPF ResourceDictionary objects for combinations of StyleResourcesType flags. A
 * dictionary is created on the first request for a flag value and reused afterwards. Each one
 * first merges MainStyle.xaml and DocumentStyle.xaml from the folder at index 1, then the
 * flag-selected files from the folder at index 0 in a fixed order. Among merged dictionaries,
 * later ones win for duplicate keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace DalbeBex.Common
{
    public class StyleResources
    {
        private readonly Dictionary<StyleResourcesType, ResourceDictionary> globalResource = new Dictionary<StyleResourcesType, ResourceDictionary>();
        /// <summary>
        /// Index 0 is the base folder for the Primitive and Colors files; index 1 is the folder
        /// holding MainStyle.xaml and DocumentStyle.xaml. At least two entries are required.
        /// </summary>
        private string[] _pathToStyle = new string[] { "", "" };        //default style, ustawione style = 1, mogą być kolejne...

        /// <summary>
        /// Keeps the caller's array itself, not a copy, so later changes to it affect dictionaries
        /// built afterwards.
        /// </summary>
        public StyleResources(string[] pathToStyle)
        {
            _pathToStyle = pathToStyle;
        }

        /// <summary>
        /// Index 0 is fixed to a pack URI folder inside the DalbeBex assembly; only the second
        /// folder comes from the caller.
        /// </summary>
        public StyleResources(string pathToStyle)
        {
            _pathToStyle[0] = "pack://application:,,,/DalbeBex;component/Resources/Style/Default/";
            _pathToStyle[1] = pathToStyle;
        }

        /// <summary>
        /// The cache key is the exact flag value, so Print and Print|Bold are built and stored
        /// separately.
        /// </summary>
        public ResourceDictionary GetResource(StyleResourcesType type)
        {
            if (!globalResource.ContainsKey(type))
                globalResource.Add(type, CreateResourceDictionaty(type));

            return globalResource[type];
        }

        private ResourceDictionary CreateResourceDictionaty(StyleResourcesType type)
        {
            List<string> styles = new List<string>();

            // When every bit of EditPreview is set, the edit read-only file replaces the plain
            // read-only one instead of being added next to it. The plain file needs only some
            // Preview bit.
            if((type & StyleResourcesType.EditPreview) == StyleResourcesType.EditPreview)
                styles.Add(GetPath("Primitive", "PrimitiveDefinitionEditReadOnly.xaml", 0));
            else if((type & StyleResourcesType.Preview) != 0)
                styles.Add(GetPath("Primitive", "PrimitiveDefinitionReadOnly.xaml", 0));

            if ((type & StyleResourcesType.Print) != 0)
                styles.Add(GetPath("Primitive", "PrimitiveDefinitionPrint.xaml", 0));

            if ((type & StyleResourcesType.Bold) != 0)
                styles.Add(GetPath("Primitive", "PrimitiveDefinitionPrintBold.xaml", 0));

            if ((type & StyleResourcesType.Greyscale) != 0)
                styles.Add(GetPath("Colors", "Greyscale.xaml", 0));

            if ((type & StyleResourcesType.Clear) != 0)
                styles.Add(GetPath("Primitive", "PrimitiveDefinitionClear.xaml", 0));

            if ((type & StyleResourcesType.BlockResult) != 0)
                styles.Add(GetPath("Primitive", "PrimitiveDefinitionBlockResult.xaml", 0));

            //ustawione style (nadpisuje poprzednie z poprzedniej listy)
            ResourceDictionary themeDictionary = new ResourceDictionary();
            // On any load failure a message box is shown and the dictionary holding whatever
            // merged before the failure is returned. GetResource still caches that partial result.
            try
            {
                ResourceDictionary mainStyle = new ResourceDictionary { Source = new Uri(Path.Combine(_pathToStyle[1], "MainStyle.xaml")) };
                themeDictionary.MergedDictionaries.Add(mainStyle);

                AddResourceDictionaryByFilename(themeDictionary, Path.Combine(_pathToStyle[1], "DocumentStyle.xaml"));

                foreach (var item in styles)
                {
                    AddResourceDictionaryByFilename(themeDictionary, item);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił błąd przy generowaniu styli.\n" + ex);
            }

            return themeDictionary;
        }

        private static void AddResourceDictionaryByFilename(ResourceDictionary themeDictionary, string file)
        {
            ResourceDictionary printStyle = new ResourceDictionary { Source = new Uri(file) };
            themeDictionary.MergedDictionaries.Add(printStyle);
        }

        private string GetPath(string folder, string filename, int index)
        {
            // The index selects the base folder; every call here passes 0.
            return Path.Combine(_pathToStyle[index], folder, filename);
        }
    }
}
