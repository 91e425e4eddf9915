using System;
using Prism.Mvvm;
using System.Resources;
using System.Reflection;
using System.Windows;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.Resources
{
    /// <summary>
    /// Builds pack URIs for files compiled as resources into this assembly.
    /// </summary>
    internal class Resource
    {
        public static Uri CreateLink(string link) {
            string assemblyShortName = typeof(Resource).Assembly.GetName().Name;
            return new Uri("pack://application:,,,/" + assemblyShortName + ";component/Resources/" + link, UriKind.Absolute);
        }
    }
}
