/*
 * Groups print-job parameters into layer geometry and mesh counts, extended options and a
 * material, and produces one report that combines them with print speed and print statistics.
 * CobraSettingsAll builds that report by calling each part's indented or "** "-prefixed formatter
 * with an indent of 3. The print statistics are plain fields that the caller must fill in before
 * formatting, because only the print speed comes through a constructor. WritePrintTime turns a
 * duration in seconds into an hours-minutes-seconds string for both reports.
 */
using System;

namespace BrivaTix
{
    /// <summary>
    /// Both report methods dereference Settings, SettingsExt and Material, so each of the three
    /// must be assigned, or a NullReferenceException follows.
    /// </summary>
    public class CobraSettingsAll
    {
        public CobraSettings Settings;
        public CobraSettingsExt SettingsExt;
        public CobraMaterial Material;
        public double PrintSpeed;
        /// <summary>
        /// WritePrintTime reads PrintTime as seconds. PrintTime and the volume and mass fields
        /// below are not set by any constructor and stay 0 until assigned.
        /// </summary>
        public double PrintTime;
        public double PrintVolumeM;
        public double PrintVolumeL;
        public double PrintMass;

        #region constructors
        public CobraSettingsAll()
        {
        }

        public CobraSettingsAll(CobraSettings settings, CobraSettingsExt settingsExt, CobraMaterial material, double printSpeed)
        {
            Settings = settings;
            SettingsExt = settingsExt;
            Material = material;
            PrintSpeed = printSpeed;
        }
        #endregion

        #region methods
        public override string ToString()
        {
            // Sections are separated by blank lines and values are indented by 3 spaces. Print
            // volume is shown twice, from PrintVolumeM in m³ and from PrintVolumeL in l, with no
            // conversion between them here.
            string text = "Settings:\n\n" + Settings.ToStringWithIndent(3) + "\n\nSettings Extended: \n\n" + SettingsExt.ToStringWithIndent(3) + "\n\nMaterial: \n\n" + Material.ToStringWithIndent(3) + "\n\nPrint speed: \n\n" + 
                                Indent(3) + PrintSpeed + " mm/s \n\nPrint stats: \n\n" + Indent(3) + "Print time: " + WritePrintTime(PrintTime) + "\n" + Indent(3) + "Print volume: " + PrintVolumeM +
                                " m³\n" + Indent(3) + "Print volume: " + PrintVolumeL + " l\n" + Indent(3) + "Print mass: " + PrintMass + " kg\n"; 

            return text;
        }

        public string ToStringForInput()
        {
            // Uses the same layout as ToString, but every line, including the blank separators,
            // starts with "** ", and the text ends after the mass without a trailing newline.
            string text = "** Settings:\n** \n" + Settings.ToStringForInput(3) + "\n** \n** Settings Extended: \n** \n" + SettingsExt.ToStringForInput(3) + "\n** \n** Material: \n** \n" 
                       + Material.ToStringForInput(3) + "\n** \n** Print speed: \n** \n** " + Indent(3) + PrintSpeed + " mm/s \n** \n** Print stats: \n** \n** " + Indent(3) + 
                       "Print time: " + WritePrintTime(PrintTime) + "\n** " + Indent(3) + "Print volume: " + PrintVolumeM + " m³\n** " + Indent(3) + "Print volume: " + PrintVolumeL + " l\n** " + Indent(3) + "Print mass: " + PrintMass + " kg";

            return text;
        }

        public string WritePrintTime(double time)
        {
            string text = "";

            double seconds = 0;
            double minutes = 0;
            double hours = 0;
            // Rounds to whole seconds first. Math.Round uses banker's rounding, so 89.5 and 90.5
            // both become 90. A value of 59.6 becomes 60, falls into the minutes branch and prints
            // "1m 0s".
            time = Math.Round(time, 0);

            // Example: 3725.4 rounds to 3725, so seconds = 3725 % 60 = 5, minutes = (3720 % 3600)
            // / 60 = 2 and hours = (3725 - 120 - 5) / 3600 = 1, giving "1h 2m 5s". Hours are not
            // capped, so 90000 gives "25h 0m 0s".
            if (time >= 3600)
            {

                seconds = time % 60;
                minutes = ((time - seconds) % 3600) / 60;
                hours = (time - minutes * 60 - seconds) / 3600;

                text = Math.Round(hours, 0) + "h " + Math.Round(minutes, 0) + "m " + Math.Round(seconds, 0) + "s";
            }
            else if (time < 3600 && time >= 60)
            {
                seconds = time % 60;
                // Below an hour the % 3600 leaves the value unchanged; 754 gives seconds 34 and
                // minutes 720 / 60 = 12, printed as "12m 34s".
                minutes = ((time - seconds) % 3600) / 60;

                text = Math.Round(minutes, 0) + "m " + Math.Round(seconds, 0) + "s";
            }
            else if (time < 60)
            {
                seconds = time;
                text = Math.Round(seconds, 0) + "s";
            }

            return text;
        }

        public string Indent(int count)
        {
            return "".PadLeft(count);
        }
        #endregion

    }

    public class CobraSettings
    {
        public double LayerHeight;
        public double BeadWidth;
        public double ElementLength;

        /// <summary>
        /// The six-argument constructor sets these three counts along with the three lengths.
        /// TotalLength and NumberOfCurves are left at 0 until assigned.
        /// </summary>
        public int ElementsInWidth;
        public int ElementsInHeight;
        public int NumberOfSegments;
        public double TotalLength;         // Total length of the printing path
        public int NumberOfCurves;         // Number of curves in the printing path

        #region constructors
        public CobraSettings()
        {
        }
        public CobraSettings(double layerHeight, double beadWidth, double elementLength, int elementsInWidth, int elementsInHeight, int numberOfSegments)
        {
            LayerHeight = layerHeight;
            BeadWidth = beadWidth;
            ElementLength = elementLength;
            ElementsInWidth = elementsInWidth;
            ElementsInHeight = elementsInHeight;
            NumberOfSegments = numberOfSegments;
        }
        #endregion

        #region methods
        public override string ToString()
        {
            // TotalLength is treated as millimetres: it is divided by 1000 and rounded to three
            // decimals for display in metres, so 12345.6 prints as 12.346 m. A blank line
            // separates the path totals from the mesh settings.
            string text = "Layer height: " + LayerHeight + " mm " + "\nBead width: " + BeadWidth + " mm " +
                "\nElement length: " + ElementLength + " mm \nElements in width: " + ElementsInWidth + " elements " +
                "\nElements in height: " + ElementsInHeight + " elements " + "\nNumber of segments: " + NumberOfSegments + " segments " +
                "\n\nTotal length of the print path: " + Math.Round(TotalLength/1000, 3) + " m " + "\nNumber of curves: " + NumberOfCurves + " curves" ;

            return text;
        }

        public string ToStringWithIndent(int count)
        {
            string text = Indent(count) + "Layer height: " + LayerHeight + " mm " + "\n" + Indent(count) + "Bead width: " + BeadWidth + " mm " +
                "\n" + Indent(count) + "Element length: " + ElementLength + " mm \n" + Indent(count) + "Elements in width: " + ElementsInWidth + " elements " +
                "\n" + Indent(count) + "Elements in height: " + ElementsInHeight + " elements " + "\n" + Indent(count) + "Number of segments: " + NumberOfSegments + " segments " +
                "\n\n" + Indent(count) + "Total length of the print path: " + Math.Round(TotalLength/1000, 3) + " m " + "\n" + Indent(count) + "Number of curves: " + NumberOfCurves + " curves";

            return text;
        }

        public string ToStringForInput(int count)
        {
            // Unlike the other two formatters, this one has no blank line before the total path
            // length, so every output line keeps the "** " prefix.
            string text = "** " + Indent(count) + "Layer height: " + LayerHeight + " mm " + "\n** " + Indent(count) + "Bead width: " + BeadWidth + " mm " +
                "\n** " + Indent(count) + "Element length: " + ElementLength + " mm \n** " + Indent(count) + "Elements in width: " + ElementsInWidth + " elements " +
                "\n** " + Indent(count) + "Elements in height: " + ElementsInHeight + " elements " + "\n** " + Indent(count) + "Number of segments: " + NumberOfSegments + " segments " +
                "\n** " + Indent(count) + "Total length of the print path: " + Math.Round(TotalLength/1000, 3) + " m " + "\n** " + Indent(count) + "Number of curves: " + NumberOfCurves + " curves";

            return text;
        }

        public string Indent(int count)
        {
            return "".PadLeft(count);
        }
        #endregion
    }

    public class CobraSettingsExt
    {
        public bool ReverseDirection;
        public double BeadWidthFactor;
        public int Roundness;
        /// <summary>
        /// The constructor stores the numeric InteractionType and ElementType, but these are not
        /// printed. The formatters print InteractionTypeString and ElementTypeString instead; no
        /// constructor sets them, so they appear empty unless assigned separately.
        /// </summary>
        public int InteractionType;
        public int ElementType;
        public int Processors;

        public string InteractionTypeString;
        public string ElementTypeString;
        #region constructors

        public CobraSettingsExt()
        {
        }

        public CobraSettingsExt(bool reverseDirection, double beadWidthFactor, int roundness, int interactionType, int elementType, int processors)
        {
            ReverseDirection = reverseDirection;
            BeadWidthFactor = beadWidthFactor;
            Roundness = roundness;
            InteractionType = interactionType;
            ElementType = elementType;
            Processors = processors;
        }
        #endregion

        #region methods
        public override string ToString()
        {
            // ReverseDirection prints as True or False through bool's ToString.
            string text = "Reverse print path: " + ReverseDirection + "\nBead width factor: " + BeadWidthFactor + "\nRoundness: " + Roundness + 
                 "\nInteractionType: " + InteractionTypeString + "\nElementType: " + ElementTypeString + "\nProcessors: " + Processors;

            return text;
        }

        public string ToStringWithIndent(int count)
        {
            string text = Indent(count) + "Reverse print path: " + ReverseDirection + "\n" + Indent(count) + "Bead width factor: " + BeadWidthFactor + "\n" + Indent(count) + "Roundness: " + Roundness + 
                "\n" + Indent(count) + "InteractionType: " + InteractionTypeString + "\n" + Indent(count) + "ElementType: " + ElementTypeString + "\n" + Indent(count) + "Processors: " + Processors;

            return text;
        }

        public string ToStringForInput(int count)
        {
            string text = "** " + Indent(count) + "Reverse print path: " + ReverseDirection + "\n** " + Indent(count) + "Bead width factor: " + BeadWidthFactor + "\n** " + Indent(count) + "Roundness: " + Roundness + 
                "\n** " + Indent(count) + "InteractionType: " + InteractionTypeString + "\n** " + Indent(count) + "ElementType: " + ElementTypeString + "\n** " + Indent(count) + "Processors: " + Processors;

            return text;
        }

        public string Indent(int count)
        {
            return "".PadLeft(count);
        }
        #endregion
    }
}
