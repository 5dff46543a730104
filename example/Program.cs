/*
 * Runs one definition file from the command line and reports what the CobraPrint components did.
 * Main parses the file, prints the assembly info, records the output folder's files and solves the
 * three components in order. It then prints each component's header and messages, the settings
 * output, the preview's drawn meshes grouped by kind and colour, and the files that are new or
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;

namespace CobraPrint.Example
{
    /// <summary>Runs one definition file as Grasshopper would and prints what the plug-in shows.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono CobraPrint.Example.exe DEFINITION");
                return 2;
            }
            Definition definition = Definition.Parse(File.ReadAllText(args[0]));
            var info = new LabCompInfo();
            Console.WriteLine(info.Name + ": " + info.Description);
            Console.WriteLine("Authors: " + info.AuthorName + " (" + info.AuthorContact + ")");

            string location;
            // Without a File location line, the folder comes from the default of CobraCore's first
            // input; Directory.Exists is false for null, so Files then gives an empty map.
            if (!definition.Values.TryGetValue("File location", out location)) { location = (string)definition.Core.Inputs[0].Default; }
            Dictionary<string, DateTime> before = Files(location);
            definition.Solve();

            foreach (GH_Component component in definition.Components)
            {
                Bitmap icon = component.Icon_24x24;
                Console.WriteLine();
                Console.WriteLine(component.Name + " (" + component.Category + " > " + component.SubCategory + "), icon " + (icon == null ? "none" : icon.Width + "x" + icon.Height));
                Console.WriteLine("  Message: " + component.Message);
                foreach (KeyValuePair<GH_RuntimeMessageLevel, string> message in component.RuntimeMessages)
                {
                    Console.WriteLine("  " + message.Key + ": " + message.Value);
                }
            }

            Console.WriteLine();
            foreach (object settings in definition.Settings.Outputs[0].Data) { Console.WriteLine(settings); }

            Console.WriteLine("Preview drew:");
            foreach (var group in definition.PreviewArgs.Display.Drawn.GroupBy(d => (d.Shaded ? "meshes shaded " : "wires ") + d.Color.Name))
            {
                Console.WriteLine("  " + group.Count() + " " + group.Key);
            }

            Console.WriteLine("Files written:");
            // Contains compares the path and the write time together, so a file that was rewritten
            // counts as written, as a new file does.
            foreach (KeyValuePair<string, DateTime> file in Files(location).Where(f => !before.Contains(f)))
            {
                Console.WriteLine("  " + file.Key);
            }
            return 0;
        }

        /// <summary>
        /// Maps every file under the folder, searched recursively, to its UTC last-write time; a
        /// missing folder gives an empty map.
        /// </summary>
        static Dictionary<string, DateTime> Files(string folder)
        {
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).ToDictionary(f => f, File.GetLastWriteTimeUtc)
                : new Dictionary<string, DateTime>();
        }
    }
}
