/*
 * Exports ranges of invalid parameter values from a ParametersContainer to an Excel workbook.
 * ExportInvalidValues queries the container asynchronously, drops the Min or Max ranges the caller
 * turned off, and passes the rest to ExportToExcel. ExportToExcel fills a first sheet with the
 * source file path, a column header written by PrintExcelHeader and one row per range, with
 * durations formatted by DurationConverter. It then fills a second sheet with flight attributes
 * and a list of the parameters. The range sequence is walked twice, once for each sheet.
 */
using OpenXmlEx;
using OpenXmlEx.Styles;
using OpenXmlEx.Styles.Base;
using OpenXmlEx.SubClasses;
using FendeVel.ContainerCore;
using FendeVel.Export.Properties;
using FendeVel.Utilities.Converters;
using FendeVel.ContainerCore.Extensions;
using FendeVel.ContainerCore.Parameters.Invalid;
using System;
using System.Collections.Generic;
using System.Drawing;
using Color = System.Drawing.Color;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Resources;
using System.Windows;

namespace FendeVel.Export.ParametersExport
{
	public static class ParametersExport
	{
		///  <summary>
		/// Exports invalid parameters values
		///  </summary>
		///  <param name="DPC">Container Core</param>
		///  <param name="FileName">Name of file to save</param>
		///  <param name="Tmin">Minimal timestamp (on seconds)</param>
		///  <param name="Tmax">Maximal timestamp (on seconds)</param>
		///  <param name="IsUtc">Time is on UTC flag</param>
		///  <param name="MergedInterval">Maximal time interval to merge ranges</param>
		///  <param name="progress">Progress bar</param>
		///  <param name="cancel">Cancel operation token</param>
		///  <param name="ByMin">Searching values lower sance</param>
		///  <param name="ByMax">Searching values higher sance</param>
		///  <param name="Unchanged">Searing unchanged values</param>
		///  <returns></returns>
		public static async Task ExportInvalidValues( ParametersContainer DPC, string FileName, double Tmin = 0, double Tmax = Double.PositiveInfinity, bool IsUtc = false,
													  double MergedInterval = 0.0d, IProgress<(int, string)> progress = null, CancellationToken cancel = new CancellationToken(),
													  bool ByMin = true, bool ByMax = true, bool Unchanged = true )
		{
			// Only the unchanged-value search is passed into the query itself; the Min and Max
			// switches are applied afterwards as lazy filters on the result.
			var data = await DPC.GetInvalidParameterValues(Tmin, Tmax, MergedInterval, progress, cancel, Unchanged, true );
			if (!ByMin) data = data.Where(v => v.InvalidType != InvalidParameterRangeType.Min);
			if (!ByMax) data = data.Where(v => v.InvalidType != InvalidParameterRangeType.Max);
			// Checked before any writing, so a request cancelled during the query never reaches
			// ExportToExcel.
			cancel.ThrowIfCancellationRequested();
			if(data != null)
				data.ExportToExcel(DPC, FileName, IsUtc);
		}

		public static void ExportToExcel( this IEnumerable<InvalidParameterRanges> ranges, ParametersContainer DPC, 
										  string FileName, bool IsUtc = false )
		{
			// The three styles differ only in font size, weight and colour; all share dotted left
			// and right borders in black.
			BaseOpenXmlExStyle border_bold = new BaseOpenXmlExStyle
			{
				FontSize = 14,
				IsBoldFont = true,
				RightBorderStyle = BorderStyleValues.Dotted,
				LeftBorderStyle = BorderStyleValues.Dotted,
				BorderColor = Color.Black
			};
			BaseOpenXmlExStyle border = new BaseOpenXmlExStyle
			{
				FontSize = 12,
				IsBoldFont = false,
				RightBorderStyle = BorderStyleValues.Dotted,
				LeftBorderStyle = BorderStyleValues.Dotted,
				BorderColor = Color.Black
			};
			BaseOpenXmlExStyle border_gray = new BaseOpenXmlExStyle
			{
				FontSize = 14,
				FontColor = Color.DimGray,
				IsBoldFont = true,
				RightBorderStyle = BorderStyleValues.Dotted,
				LeftBorderStyle = BorderStyleValues.Dotted,
				BorderColor = Color.Black
			};
			OpenXmlExStyles style = new OpenXmlExStyles( new List<BaseOpenXmlExStyle>
			{
				border_bold,
				border, border_gray
			} );
			// Indices into the writer's style set: 3 is used for the file line and the range rows,
			// 2 for the column titles.
			uint text_style   = 3;
			uint text_style_2 = 2;
			using ( EasyWriter writer = new EasyWriter( FileName, style ) )
			{
				string sheet_1 = "Invalid values";
				writer.AddNewSheet( sheet_1 );
				uint first_row = 1;
				// Column 1 stays empty; the table spans columns 2 to 9, with parameter names in
				// column 2.
				uint str_col = 2;
				writer.SetGrouping();
				// Column 2 gets width 52 for the long parameter names, and columns 3 to 9 get
				// width 20.
				List<WidthOpenXmlEx> widths = new List<WidthOpenXmlEx>
				{
					new WidthOpenXmlEx( str_col, str_col, 52 ),
					new WidthOpenXmlEx( str_col + 1, str_col + 7, 20 )
				};
				writer.SetWidth( widths );
				uint current_row = first_row;
				// Row 1 holds the file label and the container's full data file path.
				writer.AddRow( current_row, isHeader: true );
				writer.AddCell( $"{Resources.File}:", str_col, current_row, text_style );
				writer.AddCell( $"{DPC.DataFile.FullName}", str_col + 1, current_row, text_style );
				current_row++;
				PrintExcelHeader( writer, current_row, str_col, text_style_2 );
				current_row++;
				// Each range takes one row starting at row 3; with five ranges they fill rows 3 to
				// 7 and current_row ends at 8.
				foreach ( var val in ranges )
				{
				// The range duration becomes an hh:mm:ss.hh text before it is written.
				string dur = DurationConverter( val.Duration, Resources.Culture );
					writer.AddRow( current_row, isHeader: true );
					writer.AddCell( val.Parameter.Name, str_col, current_row, text_style );
					writer.AddCell( $"{val.InvalidType}", str_col + 1, current_row, text_style );
					// Start and end times are turned into text by the container, honouring the
					// IsUtc flag.
					writer.AddCell( DPC.GetTimeStr( val.TimeStart, IsUtc, 4 ), str_col + 2, current_row, text_style );
					writer.AddCell( DPC.GetTimeStr( val.TimeEnd, IsUtc, 4 ), str_col + 3, current_row, text_style );
					writer.AddCell( dur, str_col + 4, current_row, text_style );
					// The parameter's valid bounds are written next to the offending value so a
					// row can be read on its own.
					writer.AddCell( $"{val.Parameter.MinimumValidRange}", str_col + 5, current_row, text_style );
					writer.AddCell( $"{val.Parameter.MaximumValidRange}", str_col + 6, current_row, text_style );
					writer.AddCell( $"{val.InvalidValue}", str_col + 7, current_row, text_style );
					current_row++;
				}
				// The filter starts at the header row (first_row + 1), so the header cells get the
				// filter drop-downs, and ends at the last range row (current_row is one past it).
				writer.SetFilter( str_col, str_col + 7, first_row + 1, current_row - 1 );

				// The second sheet's name comes from the localized resources, as do its column
				// titles.
				string sheet_2 = FendeVel.Export.Properties.Resources.ExcelExport_Info;
				writer.AddNewSheet( sheet_2 );
				List<WidthOpenXmlEx> widths2 = new List<WidthOpenXmlEx>
				{
					new WidthOpenXmlEx( 1, 7, 20 )
				};
				writer.SetWidth( widths2 );

				// This sheet uses style 0 throughout, with titles in row 1 and values in row 2.
				writer.AddRow( 1 ); //Headers
				writer.AddCell( FendeVel.Export.Properties.Resources.ExcelExport_AircraftType, 1, 1, 0 );
				writer.AddCell( FendeVel.Export.Properties.Resources.ExcelExport_AircraftNumber, 2, 1, 0 );
				writer.AddCell( FendeVel.Export.Properties.Resources.ExcelExport_FlightNumber, 3, 1, 0 );
				writer.AddCell( FendeVel.Export.Properties.Resources.ExcelExport_Date, 4, 1, 0 );
				writer.AddCell( FendeVel.Export.Properties.Resources.ExcelExport_Airports, 5, 1, 0 );
				writer.AddCell( FendeVel.Export.Properties.Resources.ExcelExport_ArrDepTime, 6, 1, 0 );
				writer.CloseRow( 1 );
				writer.AddRow( 2 ); //Data
				// The aircraft type is a fixed text and is not read from the container.
				writer.AddCell( "WELVOTEC-95" , 1, 2, 0 );
				// Each attribute falls back to "NAN" when Attributes or the value is null; for the
				// date, a null Attributes makes the whole ToString chain null.
				writer.AddCell( DPC.Attributes?.AirplaneID ?? "NAN", 2, 2, 0 );
				writer.AddCell( DPC.Attributes?.FlightNo ?? "NAN", 3, 2, 0 );
				writer.AddCell( DPC.Attributes?.FlightDate.ToString() ?? "NAN", 4, 2, 0 );
				writer.AddCell( $"{DPC.Attributes?.AirportDepartureIATA ?? "NAN"}/{DPC.Attributes?.AirportDestinationIATA ?? "NAN"}" , 5, 2, 0 );
				// The arrival/departure cell spans the recording from second 0 to the container's
				// MaxSeconds.
				writer.AddCell( $"{DPC.GetTimeStr( 0, IsUtc, 4 )}/{DPC.GetTimeStr( DPC.MaxSeconds, IsUtc, 4 )}", 6, 2, 0 );
				writer.CloseRow( 2 );

				// Print parameters info
				uint param_row = 4;
				// Row 3 is left blank. One row is written per range, so a parameter with several
				// ranges is listed several times.
				foreach ( var param in ranges.Select(r => r.Parameter) )
					{
						writer.AddRow( param_row, customHeight: true );
						writer.AddCell( param.Name + " - " + param.Comment, 1, param_row, 0 );
						writer.CloseRow( param_row );
						param_row++;
					}
			}
		}

		/// <summary>
		/// Writes the eight column titles in the same column order that ExportToExcel uses for
		/// range rows.
		/// </summary>
		private static void PrintExcelHeader( EasyWriter writer, uint cur_row, uint start_col, uint text_style )
		{
			writer.AddRow( cur_row, customHeight: true, isHeader: true );
			writer.AddCell( Resources.Parameter, start_col, cur_row, text_style );
			writer.AddCell( Resources.Error_type, start_col + 1, cur_row, text_style );
			writer.AddCell( Resources.StartTime, start_col + 2, cur_row, text_style );
			writer.AddCell( Resources.EndTime, start_col + 3, cur_row, text_style );
			writer.AddCell( Resources.Duration, start_col + 4, cur_row, text_style );
			writer.AddCell( $"{Resources.Valid} min", start_col + 5, cur_row, text_style );
			writer.AddCell( $"{Resources.Valid} max", start_col + 6, cur_row, text_style );
			writer.AddCell( Resources.Value, start_col + 7, cur_row, text_style );
		}

		/// <summary>
		/// Splits a seconds count into hours, minutes, seconds and hundredths. For example,
		/// 3725.678 gives 67 hundredths (truncated, not rounded), 5 seconds, 2 minutes and 1 hour,
		/// so the result is "01:02:05.67". Hours are not wrapped, so 100 hours or more print three
		/// digits.
		/// </summary>
		private static string DurationConverter( double value, System.Globalization.CultureInfo c )
		{
			double val = DoubleValueConverter.ToDouble( value, c );
			int hund_sec = ( int )( ( val - ( int )val ) * 100 );
			int sec = ( int )val % 60;
			int minute = ( int )val / 60 % 60;
			int hour = ( int )val / 3600;
			return $"{hour:00}:{minute:00}:{sec:00}.{hund_sec:00}";
		}
	}
}
