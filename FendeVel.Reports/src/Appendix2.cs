/*
 * Builds the piloting-quality appendix of a flight report. CreateContent lazily yields five
 * elements in this order: a page break, a header table, an empty spacer paragraph, the title and
 * the criteria table. A caller that appends the sequence therefore gets the appendix on its own
 * page. The criteria table uses CriteriaSystem, a fixed array of nine Criteria. Each criterion
 * pairs a value read from the report with a function grading it 1, 2 or 3, description and warning
 * texts from resources, and Word runs that spell its symbol with subscripts and superscripts.
 * ImageTable supplies table properties with a percent-based width and an indentation in twentieths
 * of a point.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using MathCore;
using FendeVel.Reports.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;

namespace FendeVel.Reports
{
  public sealed partial class FlightReport
  {
    /// <summary>Приложения</summary>
    private static partial class Appendix2
    {
      /// <summary>Таблица критериев оценки качества пилотирования</summary>
      private partial class CriteriaTable : Table
      {
        /// <summary>Система критериев оценки</summary>
        private partial class CriteriaSystem : IEnumerable<Criteria>
        {
          /// <summary>Свойства изменения размера шрифта для подстрочного индекса</summary>
          private static RunProperties Subscript => new RunProperties(new VerticalTextAlignment { Val = VerticalPositionValues.Subscript });
          /// <summary>Свойства изменения размера шрифта для надстрочного индекса</summary>
          private static RunProperties Superscript => new RunProperties(new VerticalTextAlignment { Val = VerticalPositionValues.Superscript });

          /// <summary>Создать систему крит</summary>
          public CriteriaSystem()
          {
            // Each grader tests the tighter bound first, so grade 1 wins whenever both bounds
            // hold, and anything past the last bound falls to 3. For example, L = 800 fails L <=
            // 700 but passes L <= 900, giving 2. A nose-gear delay t = 5 misses 1..4 but lies in
            // 0..7, giving 2, while t = -1 gives 3. A maximum n_y of 1.05 lies outside 1.1..1.4
            // but inside 1..1.6, giving 2. Glideslope, localizer and roll are read as absolute
            // values. The two speed criteria keep the signed difference from Vref0 and grade only
            // its magnitude, so -12 and +12 both give 2.
            var criterias = new List<Criteria>(10)
            {
	          new Criteria(
                r => r.LandingAirTrajectoryLength,
                L => L <= 700 ? 1 : L <= 900 ? 2 : 3,
                Resources.LandingAirTrajectoryLengthCriteriaDescription,
                Resources.LandingAirTrajectoryLengthCriteriaWarning,
                new Run( new Text("L")),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Subscript}),
                  new Text(Resources.AirPartOfLandingTrajectory_reduction)
                )
              ),
              new Criteria(
                r => Math.Abs(r.GlideslopeMax),
                e => e <= 0.1 ? 1 : e <= 0.2 ? 2 : 3,
                Resources.GlideslopeMaxCriteriaDescription,
                Resources.GlideslopeMaxCriteriaWarning,
                new Run(new Text("ε")),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Subscript}),
                  new Text(@"Г")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Superscript}),
                  new Text("50")
                )
              ),
              new Criteria(
                r => Math.Abs(r.LocalizerDeviationMax),
                e => e <= 0.015 ? 1 : e <= 0.02 ? 2 : 3,
                Resources.LocalizerDeviationMaxCriteriaDescription,
                Resources.LocalizerDeviationMaxCriteriaWarning,
                new Run(new Text("|")),
                new Run(new Text("ε")),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Subscript}),
                  new Text("к")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Superscript}),
                  new Text("50")
                ),
                new Run(new Text("|"))
              ),
              new Criteria(
                r => r.DelayTouchTheNoseGear,
                t => t >= 1 && t <= 4 ? 1 : t >= 0 && t <= 7 ? 2 : 3,
                Resources.DelayTouchTheNoseGearCriteriaDescription,
                Resources.DelayTouchTheNoseGearCriteriaWarning,
                new Run(
                  new Text("τ")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Subscript}),
                  new Text("нк")
                )
              ),
              new Criteria(
                r => r.Vpr50 - r.Vref0,
                dV50 => Math.Abs(dV50) <= 10 ? 1 : Math.Abs(dV50) <= 15 ? 2 : 3,
                Resources.Vpr50CriteriaDescription,
                Resources.Vpr50CriteriaWarning,
                new Run(new Text("Δ")),
                new Run(new Text("V")),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Subscript}),
                  new Text("r")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Superscript}),
                  new Text("50")
                )
              ),
              new Criteria(
                r => r.Vpr0 - r.Vref0,
                dV0 => Math.Abs(dV0) <= 10 ? 1 : Math.Abs(dV0) <= 15 ? 2 : 3,
                Resources.Vpr0CriteriaDescription,
                Resources.Vpr0CriteriaWarning,
                new Run(new Text("Δ")),
                new Run(new Text("V")),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Subscript}),
                  new Text("r")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Superscript}),
                  new Text("0")
                )
              ),
              new Criteria(
                r => r.Ny_max,
                Ny_max => Ny_max >= 1.1 && Ny_max <= 1.4 ? 1 : Ny_max >= 1 && Ny_max <= 1.6 ? 2 : 3,
                Resources.Ny_maxCriteriaDescription,
                Resources.Ny_maxCriteriaWarning,
                new Run(
                  new Text("n")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment {Val = VerticalPositionValues.Subscript}), 
                  new Text("y")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment {Val = VerticalPositionValues.Superscript}), 
                  new Text("max")
                )
              ),
              new Criteria(
                r => r.PitchAngle_max,
                o => o <= 3 ? 1 : o <= 7 ? 2 : 3,
                Resources.PitchAngle_maxCriteriaDescription,
                Resources.PitchAngle_maxCriteriaWarning,
                new Run(
                  new Text("ϑ")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Superscript}),
                  new Text("max")
                )
              ),
              new Criteria(
                r => Math.Abs(r.RollAngle_max),
                y => y >= 0 && y <= 3 ? 1 : y <= 5 ? 2 : 3,
                Resources.RollAngle_maxCriteriaDescription,
                Resources.RollAngle_maxCriteriaWarning,
                new Run(
                  new Text("|")
                ),
                new Run(
                  new Text("γ")
                ),
                new Run(
                  new RunProperties(new VerticalTextAlignment{Val = VerticalPositionValues.Superscript}),
                  new Text("max")
                ),
                new Run(
                  new Text("|")
                )
              ),
            };
            // The list is copied into an array in the listing order above, so enumeration yields
            // the criteria in exactly that order.
            f_Criterias = criterias.ToArray();
          }

          /// <summary>
          /// An array's own GetEnumerator returns the non-generic IEnumerator, so the cast to
          /// IEnumerable&lt;Criteria&gt; is what gives a typed enumerator over the same array.
          /// </summary>
          public IEnumerator<Criteria> GetEnumerator() => ((IEnumerable<Criteria>)f_Criterias).GetEnumerator();

          /// <summary>
          /// Non-generic enumeration walks the same array, so both enumeration paths see the same
          /// criteria in the same order.
          /// </summary>
          IEnumerator IEnumerable.GetEnumerator() => f_Criterias.GetEnumerator();
        }
      }

      /// <summary>Перечисление строк приложения</summary>
      /// <param name="report">Отчёт о пилотировании</param>
      /// <returns>Перечисление строк приложения</returns>
      public static IEnumerable<OpenXmlElement> CreateContent(FlightReport report)
      { 
        // As an iterator, this method builds nothing until the sequence is enumerated, and every
        // enumeration creates new elements. This first paragraph holds only a page break, so the
        // appendix starts on a fresh page.
        yield return new Paragraph(new OpenXmlElement[]
        {
          new Run(new Break {Type = BreakValues.Page})
        });
        // The header table receives the report together with the literal 4 and uses both itself.
        yield return new AppendixHeaderTable(4, report);
        // An empty paragraph sits between the header table and the title so the two are kept
        // apart.
        yield return new Paragraph();
        // The title text comes from resources rather than the report, so it is the same for every
        // flight.
        yield return new AppendixTitleParagraph(Resources.Appendix_Name_QualityOfPiloting);
        // The criteria table comes last and is built from the report, presumably grading its
        // values against the criteria defined above.
        yield return new CriteriaTable(report);
      }
    }

    /// <summary>Таблица изображений критериев качества посадки</summary>
    public partial class ImageTable : Table
    {
      /// <summary>Единица ширины - процент</summary>
      private const TableWidthUnitValues twu_pct = TableWidthUnitValues.Pct;
      /// <summary>Ширина таблицы</summary>
      private const int c_Width = 4650;
      /// <summary>Размер отступа</summary>
      private const int c_Idention = 468;

      /// <summary>Свойства таблицы</summary>
      private static TableProperties Properties => new TableProperties
      (
        new TableWidth { Width = c_Width.ToString(), Type = TableWidthUnitValues.Pct },
        new TableIndentation { Width = c_Idention, Type = TableWidthUnitValues.Dxa },
        new TableLook {Val = new HexBinaryValue("0000")}
      );
      
    }
  }
}
