/*
 * Builds the event appendices of a flight report as a lazy sequence of Open XML elements, and
 * holds formatting for a criteria table. Appendix1 splits the report's events into three groups by
 * ID range. For each non-empty group it emits a header table, an empty paragraph, a title and an
 * event table, with a page break between groups. CriteriaTable and its nested Criteria build their
 * table, grid, cell-width and border elements afresh on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using op = DocumentFormat.OpenXml.Wordprocessing;
using System.Drawing.Imaging;
using ox = DocumentFormat.OpenXml;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Collections;
using System.Drawing;
using FendeVel.Database;
using FendeVel.Reports.Properties;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using MathCore;
using w2 = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

namespace FendeVel.Reports
{
   public sealed partial class FlightReport
   {
      #region Состав документа
      private static partial class Appendix1
      {
         public static IEnumerable<ox::OpenXmlElement> CreateContent(FlightReport report)
         {
            var events = report.Events;
            // A null or empty event list yields no elements at all, so the report gets no appendix
            // pages.
            if (events == null || events.Count == 0) yield break;

            // The ranges are disjoint and together cover every ID: below 1000, 1000 to 1999, and
            // 2000 upward. For example, an event with ID 1500 goes only to the second group.
            var aircraft_events = events.Where(e => e.ID < 1000).ToArray();
            var limitation_events = events.Where(e => e.ID >= 1000 && e.ID < 2000).ToArray();
            var rules_events = events.Where(e => e.ID >= 2000).ToArray();

            if (aircraft_events.Length != 0)
            {
               yield return new AppendixHeaderTable(1, report);
               yield return new op::Paragraph();
               yield return new AppendixTitleParagraph(Resources.AircraftSystemsAndPerfomanceControl);
               yield return new EventTable(aircraft_events);
               // The break is added only when a later group will follow, so the last appendix
               // never ends with an empty page.
               if (limitation_events.Length != 0 || rules_events.Length != 0)
                  yield return new op::Paragraph(new op::Run(new op::Break { Type = op::BreakValues.Page }));
            }

            if (limitation_events.Length != 0)
            {
               // Each group has a fixed appendix number, so when there are no aircraft events the
               // first emitted appendix is numbered 2.
               yield return new AppendixHeaderTable(2, report);
               yield return new op::Paragraph();
               yield return new AppendixTitleParagraph(Resources.FlightLimitationViolation);
               yield return new EventTable(limitation_events);
               if (rules_events.Length != 0)
                  yield return new op::Paragraph(new op::Run(new op::Break { Type = op::BreakValues.Page }));
            }

            if (rules_events.Length != 0)
            {
               yield return new AppendixHeaderTable(3, report);
               yield return new op::Paragraph();
               yield return new AppendixTitleParagraph(Resources.FlightOperationsRulesControl);
               yield return new EventTable(rules_events);
            }
         }
      }

      private static partial class Appendix2
      {
         private partial class CriteriaTable : op::Table
         {
            private const op::TableWidthUnitValues twu_pct = op::TableWidthUnitValues.Pct;
            /// <summary>
            /// 4693 fiftieths of a percent is 93.86 percent of the available width, and 468 dxa is
            /// 23.4 points.
            /// </summary>
            private const int c_Width = 4693;
            private const int c_Idention = 468;

            /// <summary>
            /// The width is c_Width in fiftieths of a percent, and the indentation c_Idention in dxa.
            /// </summary>
            private static op::TableProperties Properties =>
               new op::TableProperties(
                  new op::TableStyle { Val = "seTableforWELVOTEC" },
                  new op::TableWidth { Width = c_Width.ToString(), Type = twu_pct },
                  new op::TableIndentation { Width = c_Idention, Type = op::TableWidthUnitValues.Dxa });
            /// <summary>
            /// Column widths are in twentieths of a point and sum to 15262, which is 763.1 points
            /// across the five columns.
            /// </summary>
            private static op::TableGrid Grid =>
               new op::TableGrid(
                  new[] { 561, 757, 6572, 2268, 5104 }
                    .Select(w => new op::GridColumn { Width = w.ToString() }));
            /// <summary>
            /// The width uses the same fiftieths-of-a-percent unit as the table width, so 5000
            /// would mean the full width.
            /// </summary>
            private static op::TableCellWidth CellW(int width) =>
               new op::TableCellWidth { Width = width.ToString(), Type = twu_pct };

            private partial class Criteria
            {
               private static op::RunStyle RunStyle => new op::RunStyle { Val = "fStyleFontNormal" };
               /// <summary>
               /// Being an expression-bodied property, this returns new border elements on each
               /// call, so each cell can receive its own copy; an Open XML element cannot have two
               /// parents.
               /// </summary>
               private static op::TableCellBorders borders =>
                  new op::TableCellBorders(
                     new op::TopBorder { Val = op::BorderValues.Single, Color = "auto", Size = 4u, Space = 0u },
                     new op::LeftBorder { Val = op::BorderValues.Single, Color = "auto", Size = 4u, Space = 0u },
                     new op::BottomBorder { Val = op::BorderValues.Single, Color = "auto", Size = 4u, Space = 0u },
                     new op::RightBorder { Val = op::BorderValues.Single, Color = "auto", Size = 4u, Space = 0u });

               /// <summary>
               /// _Parameter reads a number from a report and _Category maps that number to an
               /// integer; both are set once, since they are readonly.
               /// </summary>
               private readonly Func<FlightReport, double> _Parameter;
               private readonly Func<double, int> _Category;
               private readonly string _Description;
               private readonly string _Warning;
               private readonly op::Run[] _CiteriaFormat;
            }
         }
      }
      #endregion
   }
}
