/*
 * Adds or removes file references in the Options/References/ArrayOfString list of a Config.xml,
 * driven by the command line. Main reads the install folder from a per-user registry value, then
 * runs the add or remove path with the remaining arguments as reference file names. Adding first
 * strips entries with matching file names, appends full paths under bin\Custom and sets
 * SolraFen/ForceRecompile to true. Removing strips matching entries and saves. A cache helper
 * deletes cache files whose paths contain a given DLL base name, plus every file under
 * bin\Custom\Tmp.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AddNTConfigXmlRef
{
    class Program
    {
        static void Main(string[] args)
        {
            // If the registry lookup fails, path is empty and the program exits without output,
            // even without the usage text; no arguments also exits silently.
            var path = GetNTMainPath();
            // Add references to config file to compile each time.
            if (!String.IsNullOrEmpty(path) && args.Length > 0)
            {
                // Skip(1) passes the rest as names, so "-a Foo.dll Bar.dll" hands Foo.dll and
                // Bar.dll to the add path.
                switch (args[0])
                {
                    case "-a":
                        AddRefsToConfigFile(path, args.Skip(1));
                        break;
                    case "-r":
                        RemRefsToConfigFile(path, args.Skip(1));
                        break;
                    default:
                        Console.WriteLine("Usage: [-a to Add References | -r to Remove References] [List of References]");
                        break;
                }


            }
        }

        /// <summary>
        /// Any exception, such as a missing key (OpenSubKey returns null) or a missing value, is
        /// swallowed, and the empty string comes back.
        /// </summary>
        private static string GetNTMainPath()
        {
            const string key = @"Software\NinjaTrader\NinjaTrader 7\{B07E5801-C679-6BDF-3E7A-30D79EF461D7}";
            const string valueName = "_9FD5023DD8664787AF1497799D612FA6";

            var path = string.Empty;
            
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    RegistryKey currentUserKey = Registry.CurrentUser;
                    var myKey = currentUserKey.OpenSubKey(key);
                    path = myKey.GetValue(valueName).ToString();
                }
            }
            catch
            {
            }

            return path;
        }

        private static void RemRefsToConfigFile(string mainNTPath, IEnumerable<string> remLines)
        {
            Console.WriteLine("Removing references: " + string.Join(",", remLines.ToArray()) + " from the config.xml");
            var configFile = Path.Combine(mainNTPath, "Config.xml");

            // When Config.xml is absent this path does nothing, unlike the add path, which throws.
            if (File.Exists(configFile))
            {
                Console.WriteLine("Config.xml found here: " + configFile);

                var root = XElement.Load(configFile);
                RemoveRefrences(root, remLines);
                    
                root.Save(configFile);
            }
        }

        /// <summary>
        /// Matches on file name only, so "Foo.dll" removes an entry holding
        /// "C:\x\bin\Custom\Foo.dll"; returns ArrayOfString so the add path can append to it, and
        /// throws NullReferenceException if any of the three nested elements is missing.
        /// </summary>
        private static XElement RemoveRefrences(XElement xmlConfig, IEnumerable<string> removeLines)
        {
            var refsFolder = xmlConfig.Element("Options").Element("References").Element("ArrayOfString");
            // A snapshot list keeps Remove() inside the loop from disturbing the enumeration.
            var refFoldList = new List<XElement>(refsFolder.Elements());

            foreach (var elItem in refFoldList)
            {
                var sameItems = removeLines.Where(file => file == Path.GetFileName(elItem.Value));
                if (sameItems.Count() > 0)
                {
                    Console.WriteLine("Removing reference: " + elItem.Value);
                    elItem.Remove();
                }
            }

            return refsFolder;
        }

        private static void CleanNTDllCache(string mainNTPath, IEnumerable<string> refDlls)
        {
            try
            {
                var cacheFolder = Path.Combine(mainNTPath, @"cache\");
                var customFolder = Path.Combine(mainNTPath, @"bin\Custom\Tmp\");

                // Lazily maps names to base names, e.g. "Foo.dll" to "Foo".
                var dllNames = refDlls.Select(x => Path.GetFileNameWithoutExtension(x));

                Console.WriteLine("Cleaning temporary NinjaTrader files.");

                // Substring test on the whole path, so "Foo" also matches a file such as
                // "FooBar.tmp".
                Func<string, bool> isInDllNames = x =>
                {
                    foreach (var i in dllNames)
                    {
                        if (x.Contains(i))
                            return true;
                    }
                    return false;
                };

                if (dllNames != null)
                {
                    var files = Directory.GetFiles(cacheFolder).Where(x => isInDllNames(x));
                    if (files != null)
                        foreach (var file in files)
                        {
                            // Per-file failures, such as a locked file, are ignored so the
                            // remaining files are still tried.
                            try
                            {
                                Console.WriteLine("Removing file: " + file);
                                File.Delete(file);
                            }
                            catch { };
                        }
                }


                // Deletes everything under Tmp recursively regardless of refDlls; a missing folder
                // throws here and is caught by the outer handler.
                var dllFiles = Directory.GetFiles(customFolder, "*.*", SearchOption.AllDirectories);
                if (dllFiles != null)
                    foreach (var dllFile in dllFiles)
                    {
                        try
                        {
                            Console.WriteLine("Removing file: " + dllFile);
                            File.Delete(dllFile);
                        }
                        catch { };
                    }

            }
            catch
            { }
        }

        private static void AddRefsToConfigFile(string mainNTPath, IEnumerable<string> addLines)
        {
            var configFile = Path.Combine(mainNTPath, "Config.xml");

            if (File.Exists(configFile))
            {
                Console.WriteLine("Config.xml found here: " + configFile);

                var root = XElement.Load(configFile);
                // Removing the same names first replaces rather than duplicates: an existing
                // "...\Foo.dll" plus "-a Foo.dll" leaves one entry, <install>\bin\Custom\Foo.dll.
                var refFolder = RemoveRefrences(root, addLines);

                Console.WriteLine("Adding references: " + string.Join(",", addLines.ToArray()) + " to the config.xml");
                var binCustomDir = Path.Combine(mainNTPath, "bin", "Custom");

                foreach (var line in addLines)
                {
                    Console.WriteLine("Adding reference: " + line);
                    // Path.Combine returns the argument unchanged when it is already rooted, so
                    // absolute paths are stored as given.
                    refFolder.Add(new XElement("string", Path.Combine(binCustomDir, line)));
                }

                Console.WriteLine("Adding force recompile to the config.xml");

                // Creates SolraFen and ForceRecompile when absent; a new element serializes true
                // as "true", while an existing one is set to "True".
                XElement sharkFolder = root.Element("SolraFen");
                if (sharkFolder == null)
                {
                    sharkFolder = new XElement("SolraFen",
                        new XElement("ForceRecompile", true));
                    root.Add(sharkFolder);
                }
                else
                {
                    var forceRecomp = sharkFolder.Element("ForceRecompile");
                    if (forceRecomp == null)
                    {
                        sharkFolder.Add(new XElement("ForceRecompile", true));
                    }
                    else
                    {
                        forceRecomp.Value = "True";
                    }
                }

                root.Save(configFile);
            }
            else
            {
                Console.WriteLine("NinjaTrader Config.xml file is missing, looked here: " + configFile);
                // Config.xml missing makes the add path throw after printing where it looked,
                // ending the process with an unhandled exception.
                throw new InvalidProgramException("NinjaTrader Config.xml file is missing");
            }
        }

        private static void RenameCustomDll()
        {
        }

    }
}
