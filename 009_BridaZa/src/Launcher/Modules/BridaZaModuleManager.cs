/*
 * Finds assemblies whose names begin with BridaZa, creates an instance of each concrete type
 * implementing IBridaZaModuleDefinitions, and collects the modules and settings each one reports.
 * Load walks three sources in order: the executing assembly, its referenced BridaZa assemblies,
 * then BridaZa.*.dll files in the entry assembly's folder. A shared list of simple names keeps any
 * name from being loaded twice. Every source feeds AssemblyAnalyse, which initializes each
 * definition with the window given to the constructor and appends its output to Modules and
 * Settings. Unload later calls Uninitialize on the stored definitions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DalbeBex.Diagnostic;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Configs;
using BridaZa.Stuff.Services.Modules;
using BridaZa.Stuff.Services.Modules.Interfaces;

using System.Diagnostics;

namespace BridaZa.Launcher.Modules
{
    /// <summary>
    /// Discovers BridaZa assemblies, instantiates every concrete IBridaZaModuleDefinitions in
    /// them and gathers their modules and settings.
    /// </summary>
    internal class BridaZaModuleManager : IBridaZaModuleManager
    {
        /// <summary>
        /// Handed to every definition's Initialize, so it must be set before Load runs; the
        /// constructor is the only place it is assigned.
        /// </summary>
        private IBridaZaWindow _bridaZaWindow;

        /// <summary>
        /// Holds each definition instance in creation order; Unload uses it to reach every
        /// definition that was created.
        /// </summary>
        public List<IBridaZaModuleDefinitions> MainModules = new List<IBridaZaModuleDefinitions>();
        public BridaZaModuleCollection Modules { get; } = new BridaZaModuleCollection();

        public BridaZaSettingsCollection Settings { get; } = new BridaZaSettingsCollection();
        
        public BridaZaModuleManager(IBridaZaWindow window) 
        {
            _bridaZaWindow = window;
        }

        /// <summary>
        /// Referenced BridaZa assemblies load first; then BridaZa.*.dll files next to the entry
        /// assembly are loaded, skipping any name already loaded so no assembly is analysed twice.
        /// </summary>
        public void Load()
        {

            // The folder scanned for extra dll files comes from the entry assembly, which need not
            // be the executing one.
            string path = Assembly.GetEntryAssembly().Location;
            var dir = System.IO.Path.GetDirectoryName(path);
            var extension = System.IO.Path.GetExtension(path);
            Assembly targetAss = Assembly.GetExecutingAssembly();

            List<string> loaded = new List<string>();
            // Every part of the program is built into this assembly, so its own definitions come first.
            loaded.Add(targetAss.GetName().Name);
            LogFile.WriteAndReport(TraceEventType.Start, 0, $"BridaZa: Loading module: {targetAss.GetName().Name}");
            LoadAssembly(targetAss.GetName());
            // The filter uses the FullName prefix, which starts with the simple name, so a display
            // name like BridaZa.Database, Version=... passes while System.Xml does not; here no
            // dot is required after BridaZa.
            foreach (var item in targetAss.GetReferencedAssemblies().Where(x => x.FullName.StartsWith("BridaZa") && !loaded.Contains(x.Name)))
            {
                loaded.Add(item.Name);
                LogFile.WriteAndReport(TraceEventType.Start, 0, $"BridaZa: Loading module: {item.Name}");
                LoadAssembly(item);
            }

            //Ładowanie plików z katalogu z aplikacją.
            foreach (var item in Directory.GetFiles(dir))
            {
                // Example: BridaZa.Reports.dll passes; BridaZa.Reports.exe fails EndsWith;
                // BridaZaTools.dll fails because the dot is required; both checks are case
                // sensitive. The name without extension is compared with the simple names already
                // stored, so an assembly loaded by reference is skipped.
                if (System.IO.Path.GetFileNameWithoutExtension(item).StartsWith("BridaZa.") && System.IO.Path.GetFileName(item).EndsWith(".dll")
                    && loaded.Contains(System.IO.Path.GetFileNameWithoutExtension(item)) == false)
                {
                    loaded.Add(System.IO.Path.GetFileNameWithoutExtension(item));
                    LogFile.WriteAndReport(TraceEventType.Start, 0, $"BridaZa: Loading module: {item}");
                    LoadAssembly(item);
                }
            }
        }
        /// <summary>
        /// Loads by path. Any failure, including one from analysis, is logged and swallowed, so one
        /// bad assembly does not stop the scan; its name stays in the loaded list either way.
        /// </summary>
        private void LoadAssembly(string fileName)
        {
            try
            {
                var assembly = Assembly.LoadFile(fileName);
                AssemblyAnalyse(assembly);
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
            }
        }

        /// <summary>
        /// Same as the path overload, but resolves the assembly by its name.
        /// </summary>
        private void LoadAssembly(AssemblyName an)
        {
            try
            {
                var assembly = Assembly.Load(an);
                AssemblyAnalyse(assembly);
            }
            catch (Exception ex)
            {
                LogFile.Report(TraceEventType.Error, ex);
            }
        }
        private void AssemblyAnalyse(Assembly assembly)
        {
            // If GetTypes throws, the caller's catch logs it and no definition from that assembly
            // is created.
            var targetType = assembly.GetTypes()?.ToList()?.Where(x => typeof(IBridaZaModuleDefinitions).IsAssignableFrom(x));
            foreach (var type in targetType)
            {
                // Only concrete types can be created. Activator needs a public parameterless
                // constructor, and an exception here ends analysis of the remaining types of that
                // assembly.
                if (!type.IsAbstract && !type.IsInterface)
                {
                    // create an instance of each type  
                    IBridaZaModuleDefinitions tmp = (IBridaZaModuleDefinitions)Activator.CreateInstance(type);

                    if (tmp == null)
                    {
                        continue;
                    }
                    // The definition is stored, then initialized with the window, and only then
                    // asked for its modules and settings.
                    MainModules.Add(tmp);
                    tmp.Initialize(_bridaZaWindow); 
                    foreach (var module in tmp.GetAvaliableModules())
                    {
                        this.Modules.Add(module);
                    }
                    foreach (var sett in tmp.GetAvaliableSettings())
                    {
                        Settings.Add(sett);
                    }
                }
            }
        }

        /// <summary>
        /// Uninitializes definitions in creation order; Modules and Settings are not cleared.
        /// </summary>
        public void Unload()
        {
            foreach (IBridaZaModuleDefinitions module in MainModules)
            {
                module.Uninitialize();
            }
        }
    }
}
