/*
 * Supplies the Word footnotes and endnotes parts by handing off to the shared TableDocument, and
 * holds the static defaults for Appendix1's event table. Each default accessor builds new Open XML
 * elements on every call. This lets any table take the style, width, indentation and column grid
 * without sharing nodes with another table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DocumentFormat.OpenXml.Wordprocessing;


namespace FendeVel.Reports
{
  public sealed partial class FlightReport
  {
    // The footnotes and endnotes parts are shared with the table builder of FendeVel.Utilities, which holds
    // the one copy of each.
    private Footnotes GetFootnotes() => FendeVel.Utilities.Document.TableDocument.GetFootnotes();

    private Endnotes GetEndnotes() => FendeVel.Utilities.Document.TableDocument.GetEndnotes();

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
        /// Pct widths are in fiftieths of a percent, so 4650 gives 93% of the available width.
        /// </summary>
        private const int c_Width = 4650;
        /// <summary>
        /// Dxa units are twentieths of a point, so 468 indents the table by 23.4 points.
        /// </summary>
        private const int c_Idention = 468;

        // defaults
        private static TableProperties Properties
        {
          get
          {
            // A new TableProperties is built on each access because an Open XML element can have
            // only one parent; a shared instance would fail when appended to a second table.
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
          // Cell widths use the same pct unit as the table, so CellW(2500) asks for half of it.
          return new TableCellWidth () { Width = w.ToString (), Type = twu_pct };
        }

        private static GridSpan Span (int count)
        {
          // GridSpan lets one cell cover count adjacent grid columns; Span(3) merges three.
          return new GridSpan () { Val = count };
        }

        private static TableGrid Grid
        {
          get
          {
            // The nine widths become grid columns one to nine in this order, and the cells'
            // GridSpan values count against these columns.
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
