/*
 * Describes the CobraPrint assembly to Grasshopper through fixed values returned from property
 * getters: its name, description, identifier and author fields.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace CobraPrint
{
    public class LabCompInfo : GH_AssemblyInfo
    {
        /// <summary>
        /// Component name
        /// </summary>
        public override string Name
        {
            get
            {
                return "CobraPrint";
            }
        }

        /// <summary>
        /// Returns the plugin's icon
        /// </summary>
        public override Bitmap Icon
        {
            get
            {
                // No assembly icon is supplied, so Grasshopper falls back to its default.
                return null;
            }
        }

        public override string Description
        {
            get
            {
                return "Grasshopper plug-in for the numerical simulation of 3D Concrete Printing";
            }
        }

        public override Guid Id
        {
            get
            {
                // Grasshopper identifies the assembly by this value, so it must stay the same from
                // build to build.
                return new Guid("2f0312a0-8dd8-4fd3-95ba-e3579eb30421");
            }
        }

        public override string AuthorName
        {
            get
            {
                return "Jane Doe | John Roe";
            }
        }

        public override string AuthorContact
        {
            get
            {
                return "jane.doe@university.example | john.roe@university.example";
            }
        }
    }
}
