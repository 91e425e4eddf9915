/*
 * Exposes text embedded in this assembly as static string properties, each of which reads one
 * named entry through a single shared ResourceManager. The ResourceManager getter builds that
 * manager on first use and caches it in a static field. Every string property then calls GetString
 * with its own literal key and with the culture held in the Culture property. Both the manager and
 * the culture are static, so a value assigned to Culture changes what every later property read
 * returns across the whole application domain. Each key is resolved only when its property is
 * read, so a wrong or absent key shows up at run time and not at build time.
 */
namespace BridaZa.Database.Properties {
    /// <summary>
    ///   Třída prostředku se silnými typy pro vyhledávání lokalizovaných řetězců atd.
    /// </summary>
    // Tato třída byla automaticky vygenerována třídou StronglyTypedResourceBuilder.
    // pomocí nástroje, například ResGen nebo Visual Studia.
    // Pro přidání nebo odebrání člena upravte soubor .ResX a pak znovu spusťte ResGen
    // s argumentem /str nebo znovu sestavte projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Cached manager shared by all string properties. It stays null until the ResourceManager
        /// getter first runs and is assigned only there. Once set, it is never cleared, so the base
        /// name and assembly it was built with hold for the rest of the application domain's life.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed to every GetString call in this class. It starts as null, and
        /// ResourceManager treats a null culture as the calling thread's CurrentUICulture. So
        /// unless Culture is set, each read follows whatever UI culture the reading thread has at
        /// the moment of the read.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The class keeps no per-instance state, because every other member is static. An instance
        /// therefore gives access to nothing that the static members don't already provide.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Vrací třídu ResourceManager použitou touto třídou.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy initialisation without a lock. If two threads make their first read at the
                // same time, each may build its own manager, and the later assignment replaces the
                // earlier one. Both managers are built from the same base name and the same
                // assembly, so either one resolves the same keys. Only the redundant construction
                // is lost.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the assembly's root namespace plus the .resx path
                    // ("BridaZa.Database.Properties.Resources"). If the .resx is moved or the
                    // namespace changes without this string changing, every getter below fails on
                    // first use. The failure happens when a script is read, not when the type
                    // loads.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BridaZa.Database.Properties.Resources", typeof(Resources).Assembly);
                    // Storing the manager in the static field lets later reads skip construction.
                    // It also lets those reads reuse the resource sets the manager has already
                    // loaded for each culture, instead of reopening the embedded resources on
                    // every property access.
                    resourceMan = temp;
                }
                // Code in this assembly can also pass any key straight to the returned manager.
                // Such a key resolves against the same base name and assembly as the properties
                // below, with whatever culture that code supplies instead of the Culture field.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Přepíše aktuální hodnotu CurrentUICulture myšlenky aktuálního vlákna pro všechny
        ///   vyhledávání prostředků pomocí této třídy prostředku se silnými typy.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns the override, or null when none has been assigned. Null here does not
                // mean the invariant culture: it means each lookup follows the current thread's UI
                // culture.
                return resourceCulture;
            }
            set {
                // The field is static, so assigning it affects all string properties at once and
                // on every thread. For example, if the assigned culture has no matching satellite
                // resources, GetString falls back through its parent cultures to the neutral
                // resources in this assembly. Assigning null restores the per-thread default.
                resourceCulture = value;
            }
        }

        internal static string structure_full_v70 {
            get {
                // The key literal, not the property name, decides the lookup. Renaming the
                // property keeps lookups working. Changing the quoted key to a name the .resx
                // doesn't contain makes this getter return null, and the compiler does not flag
                // it.
                return ResourceManager.GetString("structure_full_v70", resourceCulture);
            }
        }
        
        internal static string update_equalization_to_v70 {
            get {
                // Like structure_full_v70, this key ends at 70 and carries no starting number.
                // Neither getter attaches any condition to when it may be read; each is a plain
                // lookup like the step getters.
                return ResourceManager.GetString("update_equalization_to_v70", resourceCulture);
            }
        }
        
        internal static string update_v01_to_v02 {
            get {
                // From here on, each key has the form update_vA_to_vB, optionally followed by a
                // _partN suffix, and each property name repeats its key exactly. If a key and its
                // property name are edited apart, the name no longer tells which entry is read.
                return ResourceManager.GetString("update_v01_to_v02", resourceCulture);
            }
        }
        
        internal static string update_v03_to_v04 {
            get {
                // Each read calls GetString again and does not keep the result in this class. The
                // manager's cached resource set makes repeated reads cheap. A caller that needs
                // the same text several times can hold the returned string itself.
                return ResourceManager.GetString("update_v03_to_v04", resourceCulture);
            }
        }
        
        internal static string update_v04_to_v05 {
            get {
                return ResourceManager.GetString("update_v04_to_v05", resourceCulture);
            }
        }
        
        internal static string update_v05_to_v06 {
            get {
                return ResourceManager.GetString("update_v05_to_v06", resourceCulture);
            }
        }
        
        internal static string update_v06_to_v07 {
            get {
                return ResourceManager.GetString("update_v06_to_v07", resourceCulture);
            }
        }
        
        internal static string update_v07_to_v08 {
            get {
                return ResourceManager.GetString("update_v07_to_v08", resourceCulture);
            }
        }
        
        internal static string update_v08_to_v09 {
            get {
                return ResourceManager.GetString("update_v08_to_v09", resourceCulture);
            }
        }

        internal static string update_v09_to_v10 {
            get {
                // Numbers below 10 are zero-padded to two digits, as in v09. A key built from
                // integers with plain ToString would read "update_v9_to_v10", and no getter here
                // uses that text. The exact padded form is required.
                return ResourceManager.GetString("update_v09_to_v10", resourceCulture);
            }
        }

        internal static string update_v10_to_v15_part1 {
            get {
                // First of four getters for the 10-to-15 step, numbered part1 through part4. This
                // class neither joins nor orders the parts. Each one is an independent lookup, so
                // a caller that needs all four must read each key and apply them in the order it
                // requires.
                return ResourceManager.GetString("update_v10_to_v15_part1", resourceCulture);
            }
        }
        
        internal static string update_v10_to_v15_part2 {
            get {
                return ResourceManager.GetString("update_v10_to_v15_part2", resourceCulture);
            }
        }

        internal static string update_v10_to_v15_part3 {
            get {
                return ResourceManager.GetString("update_v10_to_v15_part3", resourceCulture);
            }
        }

        internal static string update_v10_to_v15_part4 {
            get {
                // Part4 closes the 10-to-15 group. That key name spans five version numbers in one
                // step, while most keys advance by one, such as 15 to 16 in the next getter.
                return ResourceManager.GetString("update_v10_to_v15_part4", resourceCulture);
            }
        }

        internal static string update_v15_to_v16 {
            get {
                return ResourceManager.GetString("update_v15_to_v16", resourceCulture);
            }
        }

        internal static string update_v16_to_v17_part1 {
            get {
                // If the embedded resources hold this key with a value that is not a string,
                // GetString throws InvalidOperationException instead of returning null. A mistyped
                // entry therefore fails loudly on read, whereas an absent key fails quietly with
                // null.
                return ResourceManager.GetString("update_v16_to_v17_part1", resourceCulture);
            }
        }

        internal static string update_v16_to_v17_part2 {
            get {
                return ResourceManager.GetString("update_v16_to_v17_part2", resourceCulture);
            }
        }
        
        internal static string update_v16_to_v17_part3 {
            get {
                return ResourceManager.GetString("update_v16_to_v17_part3", resourceCulture);
            }
        }

        internal static string update_v17_to_v18_part1 {
            get {
                return ResourceManager.GetString("update_v17_to_v18_part1", resourceCulture);
            }
        }

        internal static string update_v17_to_v18_part2 {
            get {
                return ResourceManager.GetString("update_v17_to_v18_part2", resourceCulture);
            }
        }
        
        internal static string update_v17_to_v18_part3 {
            get {
                return ResourceManager.GetString("update_v17_to_v18_part3", resourceCulture);
            }
        }

        internal static string update_v18_to_v19_part1 {
            get {
                return ResourceManager.GetString("update_v18_to_v19_part1", resourceCulture);
            }
        }

        internal static string update_v18_to_v19_part2 {
            get {
                return ResourceManager.GetString("update_v18_to_v19_part2", resourceCulture);
            }
        }

        internal static string update_v18_to_v19_part3 {
            get {
                return ResourceManager.GetString("update_v18_to_v19_part3", resourceCulture);
            }
        }
        
        internal static string update_v19_to_v20_part1 {
            get {
                return ResourceManager.GetString("update_v19_to_v20_part1", resourceCulture);
            }
        }
        
        internal static string update_v19_to_v20_part2 {
            get {
                return ResourceManager.GetString("update_v19_to_v20_part2", resourceCulture);
            }
        }
        
        internal static string update_v19_to_v20_part3 {
            get {
                return ResourceManager.GetString("update_v19_to_v20_part3", resourceCulture);
            }
        }
        
        internal static string update_v20_to_v21_part1 {
            get {
                return ResourceManager.GetString("update_v20_to_v21_part1", resourceCulture);
            }
        }
        
        internal static string update_v20_to_v21_part2 {
            get {
                return ResourceManager.GetString("update_v20_to_v21_part2", resourceCulture);
            }
        }
        
        internal static string update_v20_to_v21_part3 {
            get {
                return ResourceManager.GetString("update_v20_to_v21_part3", resourceCulture);
            }
        }
        
        internal static string update_v22_to_v23 {
            get {
                // Single-part steps like this one carry no _part suffix. A lookup of
                // "update_v22_to_v23_part1" would return null, because in this class the suffix
                // appears only on keys whose step is split into parts.
                return ResourceManager.GetString("update_v22_to_v23", resourceCulture);
            }
        }
        
        internal static string update_v23_to_v24_part1 {
            get {
                return ResourceManager.GetString("update_v23_to_v24_part1", resourceCulture);
            }
        }
        
        internal static string update_v23_to_v24_part2 {
            get {
                return ResourceManager.GetString("update_v23_to_v24_part2", resourceCulture);
            }
        }
        
        internal static string update_v24_to_v25_part1 {
            get {
                return ResourceManager.GetString("update_v24_to_v25_part1", resourceCulture);
            }
        }
        
        internal static string update_v24_to_v25_part2 {
            get {
                return ResourceManager.GetString("update_v24_to_v25_part2", resourceCulture);
            }
        }
        
        internal static string update_v24_to_v25_part3 {
            get {
                return ResourceManager.GetString("update_v24_to_v25_part3", resourceCulture);
            }
        }

        internal static string update_v25_to_v26 {
            get {
                return ResourceManager.GetString("update_v25_to_v26", resourceCulture);
            }
        }

        internal static string update_v26_to_v27 {
            get {
                return ResourceManager.GetString("update_v26_to_v27", resourceCulture);
            }
        }

        internal static string update_v27_to_v28 {
            get {
                return ResourceManager.GetString("update_v27_to_v28", resourceCulture);
            }
        }

        internal static string update_v29_to_v30 {
            get {
                // Reading any property needs no setup. The first read of any property, this one
                // included, creates the shared manager, so the order in which getters are first
                // read doesn't matter to the lookup.
                return ResourceManager.GetString("update_v29_to_v30", resourceCulture);
            }
        }
        
        internal static string update_v31_to_v32_part1 {
            get {
                return ResourceManager.GetString("update_v31_to_v32_part1", resourceCulture);
            }
        }

        internal static string update_v31_to_v32_part2 {
            get {
                return ResourceManager.GetString("update_v31_to_v32_part2", resourceCulture);
            }
        }

        internal static string update_v32_to_v33 {
            get {
                return ResourceManager.GetString("update_v32_to_v33", resourceCulture);
            }
        }

        internal static string update_v33_to_v34_part1 {
            get {
                return ResourceManager.GetString("update_v33_to_v34_part1", resourceCulture);
            }
        }

        internal static string update_v33_to_v34_part2 {
            get {
                return ResourceManager.GetString("update_v33_to_v34_part2", resourceCulture);
            }
        }
        
        internal static string update_v34_to_v35_part1 {
            get {
                return ResourceManager.GetString("update_v34_to_v35_part1", resourceCulture);
            }
        }

        internal static string update_v34_to_v35_part2 {
            get {
                return ResourceManager.GetString("update_v34_to_v35_part2", resourceCulture);
            }
        }
        
        internal static string update_v34_to_v35_part3 {
            get {
                return ResourceManager.GetString("update_v34_to_v35_part3", resourceCulture);
            }
        }
        
        internal static string update_v34_to_v35_part4 {
            get {
                return ResourceManager.GetString("update_v34_to_v35_part4", resourceCulture);
            }
        }
        
        internal static string update_v34_to_v35_part5 {
            get {
                // Part5 of the 34-to-35 step, which has five getters, part1 through part5. As with
                // the other split steps, reading part5 does not read or check the four earlier
                // parts.
                return ResourceManager.GetString("update_v34_to_v35_part5", resourceCulture);
            }
        }
        
        internal static string update_v35_to_v36_part1 {
            get {
                return ResourceManager.GetString("update_v35_to_v36_part1", resourceCulture);
            }
        }
        
        internal static string update_v35_to_v36_part2 {
            get {
                return ResourceManager.GetString("update_v35_to_v36_part2", resourceCulture);
            }
        }
        
        internal static string update_v36_to_v37 {
            get {
                return ResourceManager.GetString("update_v36_to_v37", resourceCulture);
            }
        }

        internal static string update_v37_to_v38 {
            get {
                return ResourceManager.GetString("update_v37_to_v38", resourceCulture);
            }
        }
        
        internal static string update_v38_to_v39_part1 {
            get {
                return ResourceManager.GetString("update_v38_to_v39_part1", resourceCulture);
            }
        }
        
        internal static string update_v38_to_v39_part2 {
            get {
                return ResourceManager.GetString("update_v38_to_v39_part2", resourceCulture);
            }
        }
        
        internal static string update_v38_to_v39_part3 {
            get {
                return ResourceManager.GetString("update_v38_to_v39_part3", resourceCulture);
            }
        }

        internal static string update_v39_to_v40 {
            get {
                return ResourceManager.GetString("update_v39_to_v40", resourceCulture);
            }
        }
        
        internal static string update_v40_to_v41_part1 {
            get {
                return ResourceManager.GetString("update_v40_to_v41_part1", resourceCulture);
            }
        }
        
        internal static string update_v40_to_v41_part2 {
            get {
                return ResourceManager.GetString("update_v40_to_v41_part2", resourceCulture);
            }
        }
        
        internal static string update_v40_to_v41_part3 {
            get {
                return ResourceManager.GetString("update_v40_to_v41_part3", resourceCulture);
            }
        }

        internal static string update_v41_to_v42 {
            get {
                return ResourceManager.GetString("update_v41_to_v42", resourceCulture);
            }
        }
        
        internal static string update_v42_to_v43_part1 {
            get {
                return ResourceManager.GetString("update_v42_to_v43_part1", resourceCulture);
            }
        }
        
        internal static string update_v42_to_v43_part2 {
            get {
                return ResourceManager.GetString("update_v42_to_v43_part2", resourceCulture);
            }
        }
        
        internal static string update_v42_to_v43_part3 {
            get {
                return ResourceManager.GetString("update_v42_to_v43_part3", resourceCulture);
            }
        }
        
        internal static string update_v43_to_v44 {
            get {
                return ResourceManager.GetString("update_v43_to_v44", resourceCulture);
            }
        }
        
        internal static string update_v44_to_v45_part1 {
            get {
                return ResourceManager.GetString("update_v44_to_v45_part1", resourceCulture);
            }
        }
        
        internal static string update_v44_to_v45_part2 {
            get {
                return ResourceManager.GetString("update_v44_to_v45_part2", resourceCulture);
            }
        }
        
        internal static string update_v44_to_v45_part3a {
            get {
                // Part3a and part3b come between part2 and part4 of the 44-to-45 step. The letter
                // is part of the key, so code that builds names as "part" plus a number would ask
                // for "update_v44_to_v45_part3", which no getter here reads.
                return ResourceManager.GetString("update_v44_to_v45_part3a", resourceCulture);
            }
        }
        
        internal static string update_v44_to_v45_part3b {
            get {
                // Second of the two lettered keys. The ordering of 3a before 3b is only implied by
                // the names; this getter returns part3b's text whether or not part3a was read
                // first.
                return ResourceManager.GetString("update_v44_to_v45_part3b", resourceCulture);
            }
        }
        
        internal static string update_v44_to_v45_part4 {
            get {
                return ResourceManager.GetString("update_v44_to_v45_part4", resourceCulture);
            }
        }
        
        internal static string update_v45_to_v46 {
            get {
                return ResourceManager.GetString("update_v45_to_v46", resourceCulture);
            }
        }
        
        internal static string update_v46_to_v47_part1 {
            get {
                return ResourceManager.GetString("update_v46_to_v47_part1", resourceCulture);
            }
        }
        
        internal static string update_v46_to_v47_part2 {
            get {
                return ResourceManager.GetString("update_v46_to_v47_part2", resourceCulture);
            }
        }
        
        internal static string update_v46_to_v47_part3 {
            get {
                return ResourceManager.GetString("update_v46_to_v47_part3", resourceCulture);
            }
        }
        
        internal static string update_v47_to_v48 {
            get {
                return ResourceManager.GetString("update_v47_to_v48", resourceCulture);
            }
        }
        
        internal static string update_v48_to_v49 {
            get {
                return ResourceManager.GetString("update_v48_to_v49", resourceCulture);
            }
        }

        internal static string update_v50_to_v51 {
            get {
                // The returned text depends on the culture at the moment of the read. With Culture
                // unset, two threads with different UI cultures can receive different text for
                // this same key if satellite resources for those cultures exist.
                return ResourceManager.GetString("update_v50_to_v51", resourceCulture);
            }
        }

        internal static string update_v52_to_v53 {
            get {
                return ResourceManager.GetString("update_v52_to_v53", resourceCulture);
            }
        }

        internal static string update_v53_to_v54 {
            get {
                return ResourceManager.GetString("update_v53_to_v54", resourceCulture);
            }
        }

        internal static string update_v56_to_v57 {
            get {
                return ResourceManager.GetString("update_v56_to_v57", resourceCulture);
            }
        }
        
        internal static string update_v58_to_v59 {
            get {
                return ResourceManager.GetString("update_v58_to_v59", resourceCulture);
            }
        }
        
        internal static string update_v59_to_v60_part1 {
            get {
                // First of three parts for the 59-to-60 step. The parts are read one at a time
                // with the culture current at each read. If Culture changes between reading part1
                // and part3, those two can be looked up under different cultures.
                return ResourceManager.GetString("update_v59_to_v60_part1", resourceCulture);
            }
        }
        
        internal static string update_v59_to_v60_part2 {
            get {
                return ResourceManager.GetString("update_v59_to_v60_part2", resourceCulture);
            }
        }
        
        internal static string update_v59_to_v60_part3 {
            get {
                return ResourceManager.GetString("update_v59_to_v60_part3", resourceCulture);
            }
        }
        
        internal static string update_v60_to_v61 {
            get {
                return ResourceManager.GetString("update_v60_to_v61", resourceCulture);
            }
        }
        
        internal static string update_v61_to_v62_part1 {
            get {
                return ResourceManager.GetString("update_v61_to_v62_part1", resourceCulture);
            }
        }
        
        internal static string update_v61_to_v62_part2 {
            get {
                return ResourceManager.GetString("update_v61_to_v62_part2", resourceCulture);
            }
        }

        internal static string update_v62_to_v63_part1 {
            get {
                return ResourceManager.GetString("update_v62_to_v63_part1", resourceCulture);
            }
        }

        internal static string update_v62_to_v63_part2 {
            get {
                return ResourceManager.GetString("update_v62_to_v63_part2", resourceCulture);
            }
        }

        internal static string update_v63_to_v64 {
            get {
                return ResourceManager.GetString("update_v63_to_v64", resourceCulture);
            }
        }

        internal static string update_v64_to_v65 {
            get {
                return ResourceManager.GetString("update_v64_to_v65", resourceCulture);
            }
        }

        internal static string update_v70_to_v71 {
            get {
                // First key whose starting number is 70, the same number that the
                // structure_full_v70 and update_equalization_to_v70 keys end at. The names meet at
                // 70, but this class does not link the three lookups in any way.
                return ResourceManager.GetString("update_v70_to_v71", resourceCulture);
            }
        }

        internal static string update_v71_to_v72 {
            get {
                return ResourceManager.GetString("update_v71_to_v72", resourceCulture);
            }
        }

        internal static string update_v73_to_v74 {
            get {
                return ResourceManager.GetString("update_v73_to_v74", resourceCulture);
            }
        }

        internal static string update_v74_to_v75_part1 {
            get {
                return ResourceManager.GetString("update_v74_to_v75_part1", resourceCulture);
            }
        }

        internal static string update_v74_to_v75_part2 {
            get {
                return ResourceManager.GetString("update_v74_to_v75_part2", resourceCulture);
            }
        }

        internal static string update_v75_to_v76_part1 {
            get {
                return ResourceManager.GetString("update_v75_to_v76_part1", resourceCulture);
            }
        }
        
        internal static string update_v75_to_v76_part2 {
            get {
                return ResourceManager.GetString("update_v75_to_v76_part2", resourceCulture);
            }
        }

        internal static string update_v76_to_v77 {
            get {
                return ResourceManager.GetString("update_v76_to_v77", resourceCulture);
            }
        }
        
        internal static string update_v77_to_v78 {
            get {
                return ResourceManager.GetString("update_v77_to_v78", resourceCulture);
            }
        }

        internal static string update_v78_to_v79 {
            get {
                return ResourceManager.GetString("update_v78_to_v79", resourceCulture);
            }
        }

        internal static string update_v79_to_v80 {
            get {
                return ResourceManager.GetString("update_v79_to_v80", resourceCulture);
            }
        }

        internal static string update_v80_to_v81 {
            get {
                return ResourceManager.GetString("update_v80_to_v81", resourceCulture);
            }
        }

        internal static string update_v81_to_v82 {
            get {
                return ResourceManager.GetString("update_v81_to_v82", resourceCulture);
            }
        }

        internal static string update_v82_to_v83 {
            get {
                return ResourceManager.GetString("update_v82_to_v83", resourceCulture);
            }
        }

        internal static string update_v83_to_v84 {
            get {
                return ResourceManager.GetString("update_v83_to_v84", resourceCulture);
            }
        }

        internal static string update_v84_to_v85 {
            get {
                return ResourceManager.GetString("update_v84_to_v85", resourceCulture);
            }
        }
        
        internal static string update_v85_to_v86_part1 {
            get {
                return ResourceManager.GetString("update_v85_to_v86_part1", resourceCulture);
            }
        }
        
        internal static string update_v85_to_v86_part2 {
            get {
                return ResourceManager.GetString("update_v85_to_v86_part2", resourceCulture);
            }
        }
        
        internal static string update_v86_to_v87 {
            get {
                return ResourceManager.GetString("update_v86_to_v87", resourceCulture);
            }
        }
        
        internal static string update_v87_to_v88 {
            get {
                return ResourceManager.GetString("update_v87_to_v88", resourceCulture);
            }
        }
        
        internal static string update_v88_to_v89 {
            get {
                return ResourceManager.GetString("update_v88_to_v89", resourceCulture);
            }
        }
        
        internal static string update_v90_to_v91 {
            get {
                return ResourceManager.GetString("update_v90_to_v91", resourceCulture);
            }
        }
        
        internal static string update_v91_to_v92 {
            get {
                return ResourceManager.GetString("update_v91_to_v92", resourceCulture);
            }
        }
        
        internal static string update_v92_to_v93 {
            get {
                return ResourceManager.GetString("update_v92_to_v93", resourceCulture);
            }
        }
        
        internal static string update_v93_to_v94_part1 {
            get {
                // GetString returns the stored entry unchanged: it does no trimming, splitting or
                // substitution. Any separators or line breaks inside the entry reach the caller
                // exactly as they were stored.
                return ResourceManager.GetString("update_v93_to_v94_part1", resourceCulture);
            }
        }
        
        internal static string update_v93_to_v94_part2 {
            get {
                return ResourceManager.GetString("update_v93_to_v94_part2", resourceCulture);
            }
        }
        
        internal static string update_v94_to_v95_part1 {
            get {
                return ResourceManager.GetString("update_v94_to_v95_part1", resourceCulture);
            }
        }
        
        internal static string update_v94_to_v95_part2 {
            get {
                return ResourceManager.GetString("update_v94_to_v95_part2", resourceCulture);
            }
        }
        
        internal static string update_v95_to_v96 {
            get {
                return ResourceManager.GetString("update_v95_to_v96", resourceCulture);
            }
        }
        
        internal static string update_v96_to_v97 {
            get {
                return ResourceManager.GetString("update_v96_to_v97", resourceCulture);
            }
        }
        
        internal static string update_v97_to_v98 {
            get {
                return ResourceManager.GetString("update_v97_to_v98", resourceCulture);
            }
        }
        
        internal static string update_v98_to_v99 {
            get {
                return ResourceManager.GetString("update_v98_to_v99", resourceCulture);
            }
        }
        
        internal static string update_v99_to_v100 {
            get {
                // Highest target number among the keys, at 100. Its target has three digits, while
                // the two-digit padding seen in earlier keys such as v03 stays on the starting
                // number. So the key reads v99_to_v100, and any code that formats numbers into
                // keys must produce that exact text.
                return ResourceManager.GetString("update_v99_to_v100", resourceCulture);
            }
        }
    }
}
