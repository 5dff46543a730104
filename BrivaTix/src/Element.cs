/*
 * Represents one mesh element as an element number plus eight integer node numbers and renders it
 * as a single comma-separated line.
 */
namespace BrivaTix
{
    #region Basic elements

    public class Element
    {
        public int ElementNumber;

        public int C1;
        public int C2;
        public int C3;
        public int C4;
        public int C5;
        public int C6;
        public int C7;
        public int C8;

        #region constructors

        /// <summary>
        /// C1 to C8 take node1 to node8 in the same order, with no checks on the values.
        /// </summary>
        public Element(int number, int node1, int node2, int node3, int node4, int node5, int node6, int node7, int node8)
        {
            this.ElementNumber = number;
            this.C1 = node1;
            this.C2 = node2;
            this.C3 = node3;
            this.C4 = node4;
            this.C5 = node5;
            this.C6 = node6;
            this.C7 = node7;
            this.C8 = node8;
        }
        #endregion

        #region methods

        public override string ToString()
        {
            // Writes the element number followed by C1 to C8, for example "7, 1, 2, 3, 4, 5, 6, 7,
            // 8", without a trailing newline.
            string text = ElementNumber + ", " + C1 + ", " + C2 + ", " + C3 + ", " + C4 + ", " + C5 + ", " + C6 + ", " + C7 + ", " + C8;

            return text;
        }
        #endregion
    }
    #endregion
}
