/*
 * Shared constants and per-instance image streams for building the report as a Word document: a
 * table width unit, two style identifiers, drawing namespace URIs, and five image data streams.
 */
using System;
using System.IO;

namespace FendeVel.Reports {
    public sealed partial class FlightReport {
        /// <summary>
        /// Dxa widths are measured in twentieths of a point.
        /// </summary>
        const DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues twu_dxa = DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa;

        #region Styles
        private const String sFont10 = "fStyleFont10";
        private const String sFont12 = "fStyleFont12";

        #endregion
        /// <summary>
        /// Internal rather than private, so other types in the assembly can read these drawing
        /// namespaces.
        /// </summary>
        internal const string
            c_sch_drawingml_main = "http://schemas.openxmlformats.org/drawingml/2006/main",
            c_sch_drawing_main = "http://schemas.microsoft.com/office/drawing/2010/main",
            c_sch_drawingml_picture = "http://schemas.openxmlformats.org/drawingml/2006/picture",
            c_GUID_picture = "{28A0092B-C50C-407E-A947-70E740481C1C}";

        /// <summary>
        /// Nothing here opens or disposes these streams.
        /// </summary>
        private Stream
            _ThumbnailDataStream,
            _LandingImagePartDataStream,
            _TakeoffImagePartDataStream,
            _LogoImagePartDataStream,
            _GraphImagePartDataStream;
    }
}
