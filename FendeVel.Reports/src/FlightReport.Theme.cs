using System;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using WPS = DocumentFormat.OpenXml.Office2010.Word.DrawingShape;

namespace FendeVel.Reports {
    public sealed partial class FlightReport {

        // The theme part is shared with the table builder of FendeVel.Utilities, which holds the one copy.
        private DocumentFormat.OpenXml.Drawing.Theme GetTheme() => FendeVel.Utilities.Document.TableDocument.GetTheme();
    }
}
