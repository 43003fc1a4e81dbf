using System;
using System.Collections.Generic;
using System.Linq;

using DocumentFormat.OpenXml.Wordprocessing;


namespace FendeVel.Reports
{
  public sealed partial class FlightReport
  {
    #region GetFootnotes ==========================================================================================================================

    private Footnotes GetFootnotes ()
    {
      // Ignorable lets a consumer that does not know the w14, w15 and wp14 namespaces skip their
      // content rather than reject the part. Every prefix listed there must also be declared on
      // this element.
      Footnotes e = new Footnotes ()
      {
        MCAttributes = new DocumentFormat.OpenXml.MarkupCompatibilityAttributes ()
        {
          Ignorable = "w14 w15 wp14"
        }
      };

      // The declarations mirror the usual root of a Word footnotes part. Only the prefixes named
      // in Ignorable have to be present; the others are kept to match that layout.
      e.AddNamespaceDeclaration ("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
      e.AddNamespaceDeclaration ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
      e.AddNamespaceDeclaration ("o", "urn:schemas-microsoft-com:office:office");
      e.AddNamespaceDeclaration ("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
      e.AddNamespaceDeclaration ("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
      e.AddNamespaceDeclaration ("v", "urn:schemas-microsoft-com:vml");
      e.AddNamespaceDeclaration ("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("w10", "urn:schemas-microsoft-com:office:word");
      e.AddNamespaceDeclaration ("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
      e.AddNamespaceDeclaration ("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
      e.AddNamespaceDeclaration ("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
      e.AddNamespaceDeclaration ("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
      e.AddNamespaceDeclaration ("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
      e.AddNamespaceDeclaration ("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
      e.AddNamespaceDeclaration ("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");

      // Word requires these two special notes in every footnotes part. Id -1 holds the separator
      // line drawn above footnotes, and Id 0 holds the line used when a footnote continues onto
      // the next page.
      e.Append
        (
          new Footnote ( new Paragraph ( new Run ( new SeparatorMark () ) ) ) { Type = FootnoteEndnoteValues.Separator, Id = -1 }
        ,
          new Footnote ( new Paragraph ( new Run ( new ContinuationSeparatorMark () ) ) ) { Type = FootnoteEndnoteValues.ContinuationSeparator, Id = 0 }
        );

      return e;
    }

    #endregion GetFootnotes =======================================================================================================================

    #region GetEndnotes ===========================================================================================================================

    private Endnotes GetEndnotes ()
    {
      // Ignorable names w14, w15 and wp14, so those prefixes must stay declared below or the part
      // will not be readable.
      Endnotes e = new Endnotes ()
      {
        MCAttributes = new DocumentFormat.OpenXml.MarkupCompatibilityAttributes ()
        {
          Ignorable = "w14 w15 wp14"
        }
      };

      e.AddNamespaceDeclaration ("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
      e.AddNamespaceDeclaration ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
      e.AddNamespaceDeclaration ("o", "urn:schemas-microsoft-com:office:office");
      e.AddNamespaceDeclaration ("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
      e.AddNamespaceDeclaration ("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
      e.AddNamespaceDeclaration ("v", "urn:schemas-microsoft-com:vml");
      e.AddNamespaceDeclaration ("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("w10", "urn:schemas-microsoft-com:office:word");
      e.AddNamespaceDeclaration ("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
      e.AddNamespaceDeclaration ("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
      e.AddNamespaceDeclaration ("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
      e.AddNamespaceDeclaration ("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
      e.AddNamespaceDeclaration ("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
      e.AddNamespaceDeclaration ("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
      e.AddNamespaceDeclaration ("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");


      // Same pair as in the footnotes part: Id -1 is the endnote separator and Id 0 the
      // continuation separator. Real endnotes must use other ids, so neither value may be reused.
      e.Append
        (
          new Endnote (new Paragraph (new Run (new SeparatorMark ()))) { Type = FootnoteEndnoteValues.Separator, Id = -1 }
        ,
          new Endnote (new Paragraph (new Run (new ContinuationSeparatorMark ()))) { Type = FootnoteEndnoteValues.ContinuationSeparator, Id = 0 }
        );

      return e;
    }

    #endregion GetEndnotes ========================================================================================================================

    #region class Appendix1 =======================================================================================================================

    private static partial class Appendix1
    {
      #region class EventTable ----------------------------------------------------------------------------------------------------------------------
      private partial class EventTable : Table
      {
        #region Static members ----------------------------------------------------------------------------------------------------------------------

        // constants
        private const TableWidthUnitValues twu_pct = TableWidthUnitValues.Pct;
        /// <summary>
        /// With Pct units the width is in fiftieths of a percent, so 4650 is 93% of the available
        /// width (4650 / 50 = 93).
        /// </summary>
        private const int c_Width = 4650;
        /// <summary>
        /// This indent is in twentieths of a point (Dxa), so 468 is 23.4 pt.
        /// </summary>
        private const int c_Idention = 468;

        // defaults
        private static TableProperties Properties
        {
          get
          {
            // A new TableProperties is built on each read. This matters because an Open XML
            // element can have only one parent, so a shared instance could not be added to more
            // than one table.
            return new TableProperties
              (
                new TableStyle () { Val = "seTableforWELVOTEC" },
                new TableWidth () { Width = c_Width.ToString (), Type = twu_pct },
                new TableIndentation () { Width = c_Idention, Type = TableWidthUnitValues.Dxa }
              );
          }
        }

        private static TableCellWidth CellW (int w)
        {
          // Uses the same Pct units as the table width, so w is in fiftieths of a percent. For
          // example, 500 gives 10%.
          return new TableCellWidth () { Width = w.ToString (), Type = twu_pct };
        }

        private static GridSpan Span (int count)
        {
          // Merges count grid columns into this cell. The spans in a row should add up to the nine
          // grid columns.
          return new GridSpan () { Val = count };
        }

        private static TableGrid Grid
        {
          get
          {
            // There is one grid column per cell width, nine in all, and their order sets the
            // column order of the table. The widths are written as plain numbers with no unit
            // type, so they are not the Pct values used by CellW.
            IEnumerable<GridColumn> columns =
              (from w in new int[]
              {
                Cell_1_Width,
                Cell_2_Width,
                Cell_3_Width,
                Cell_4_Width,
                Cell_5_Width,
                Cell_6_Width,
                Cell_7_Width,
                Cell_8_Width,
                Cell_9_Width
              }
               select new GridColumn { Width = w.ToString () });

            return new TableGrid (columns);
          }
        }
        #endregion Static members -------------------------------------------------------------------------------------------------------------------
      }
      #endregion class EventTable -------------------------------------------------------------------------------------------------------------------
    }
    #endregion class Appendix1 ====================================================================================================================
  }
}
