using System;
using System.IO;
using System.Linq;
using CobraPrint.Example;

namespace CobraPrint.Tests
{
    /// <summary>Solves a definition as the example does, on these inputs unless the definition sets them.</summary>
    static class Host
    {
        const string Inputs = @"
Layer height = 10
Bead width = 40
Element length = 25
Elements in width = 2
Elements in height = 2
Number of segments = 4
Reverse print path = false
Bead width factor = 0.1
Roundness = 2
InteractionType = 0
ElementType = 0
Processors = 4
Name = Concrete
Density = 2000 + 30*t
Young's Modulus = 0.08
Poisson's ratio = 0.3
Cohesion = 0.0026
Friction angle = 20
Dilation angle = 13
Print speed = 80
Write file = false
Check mesh = true
";

        public const string Square = "0,0,{0} 200,0,{0} 200,200,{0} 0,200,{0}";
        public const string Octagon = "60,0,{0} 140,0,{0} 200,60,{0} 200,140,{0} 140,200,{0} 60,200,{0} 0,140,{0} 0,60,{0}";

        public static Definition Solve(string definition)
        {
            Definition solved = Definition.Parse(Inputs + definition);
            solved.Solve();
            return solved;
        }

        /// <summary>Solves the definition with Write true into a new folder and gives the lines of its input file.</summary>
        public static string[] Write(string definition)
        {
            string folder = Folder();
            Solve(definition + "\nFile location = " + folder + "\nModel name = model\nWrite file = true");
            string[] input = File.ReadAllLines(folder + "model\\model.inp");
            Directory.Delete(folder, true);
            return input;
        }

        /// <summary>The node lines of each part, in part order.</summary>
        public static string[][] Nodes(string[] input)
        {
            return Enumerable.Range(0, input.Length).Where(i => input[i] == "*Node" && input[i - 1].StartsWith("*Part"))
                             .Select(i => input.Skip(i + 1).TakeWhile(l => !l.StartsWith("*")).ToArray()).ToArray();
        }

        /// <summary>The number of the node or element line before each line that is the header.</summary>
        public static string[] Before(string[] input, string header)
        {
            return Enumerable.Range(1, input.Length - 1).Where(i => input[i] == header).Select(i => input[i - 1].Split(',')[0]).ToArray();
        }

        /// <summary>A new empty folder, with the trailing separator that CobraCore's path needs.</summary>
        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "cobraprint-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
