/*
 * Builds absolute WPF pack URIs rooted at the Resources folder of the assembly containing this
 * class, turning a relative resource name into a loadable link.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Resources;

namespace BridaZa.Documents.Studies.StudyKOZE.Resources
{
    class Resource
    {
        public static string GetPath()
        {
            var currentAssembly = typeof(Resource).Assembly;
            var assemblyName = currentAssembly.GetName().Name;   

            return "pack://application:,,,/" + assemblyName + ";component/Resources";
        }

        public static Uri CreateLink(string link)
        {
            return new Uri(Path.Combine(GetPath(), link), UriKind.Absolute);
        }
    }
}
