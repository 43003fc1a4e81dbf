/*
 * Holds shared constants for a Word table type built on the Open XML SDK table element: drawing
 * namespace URIs, a GUID string, style names and widths measured in twentieths of a point.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using OpenXmlTable = DocumentFormat.OpenXml.Wordprocessing.Table;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace FendeVel.Utilities.Document
{
    public partial class TableDocument : OpenXmlTable
    {
        internal const string c_sch_drawingml_main = "http://schemas.openxmlformats.org/drawingml/2006/main";
        internal const string c_sch_drawing_main = "http://schemas.microsoft.com/office/drawing/2010/main";
        internal const string c_sch_drawingml_picture = "http://schemas.openxmlformats.org/drawingml/2006/picture";
        internal const string c_GUID_picture = "{28A0092B-C50C-407E-A947-70E740481C1C}";
        /// <summary>
        /// Dxa units are twentieths of a point, so 1440 of them make one inch.
        /// </summary>
        private const TableWidthUnitValues twu_dxa = TableWidthUnitValues.Dxa;
        private const string sFont10 = "fStyleFont10";
        private const string sFont12 = "fStyleFont12";
        /// <summary>
        /// At 1440 dxa per inch, 15840 works out to 11 inches.
        /// </summary>
        private const int c_Width = 15840;
        public const int c_Idention = 288; //288 - 0.2inch,567-1cm
    }
}
