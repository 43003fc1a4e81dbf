// Stand-in for the OpenXmlEx package (styles of EasyWriter): BaseOpenXmlExStyle describes one cell style,
// OpenXmlExStyles turns a list of them into the workbook's stylesheet. Style ids 0 (default) and 1 (bold,
// thin border: the filter header style) are built in; the list passed in gets ids 2, 3, 4... in its order.
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using OpenXmlEx.Styles.Base;
using DColor = System.Drawing.Color;

namespace OpenXmlEx.Styles.Base
{
    /// <summary>One cell style: font, fill and border</summary>
    public class BaseOpenXmlExStyle
    {
        public double FontSize { get; set; } = 11;
        public bool IsBoldFont { get; set; }
        public DColor FontColor { get; set; } = DColor.Black;
        public DColor BorderColor { get; set; } = DColor.Black;
        public DColor FillColor { get; set; }
        public BorderStyleValues LeftBorderStyle { get; set; } = BorderStyleValues.None;
        public BorderStyleValues RightBorderStyle { get; set; } = BorderStyleValues.None;
        public BorderStyleValues BottomBorderStyle { get; set; } = BorderStyleValues.None;
        public PatternValues FillPattern { get; set; } = PatternValues.None;
    }
}

namespace OpenXmlEx.Styles
{
    /// <summary>The styles of a workbook written by EasyWriter</summary>
    public class OpenXmlExStyles
    {
        private readonly List<BaseOpenXmlExStyle> _Styles;

        public OpenXmlExStyles(IEnumerable<BaseOpenXmlExStyle> Styles) => _Styles = Styles?.ToList() ?? new List<BaseOpenXmlExStyle>();

        internal Stylesheet CreateStylesheet()
        {
            var fonts = new Fonts(
                CreateFont(11, false, DColor.Empty),
                CreateFont(11, true, DColor.Empty));
            var fills = new Fills(
                new Fill(new PatternFill { PatternType = PatternValues.None }),
                new Fill(new PatternFill { PatternType = PatternValues.Gray125 }));
            var borders = new Borders(
                CreateBorder(BorderStyleValues.None, BorderStyleValues.None, BorderStyleValues.None, BorderStyleValues.None, DColor.Empty),
                CreateBorder(BorderStyleValues.Thin, BorderStyleValues.Thin, BorderStyleValues.Thin, BorderStyleValues.Thin, DColor.Black));
            var formats = new CellFormats(
                new CellFormat { FontId = 0, FillId = 0, BorderId = 0, FormatId = 0 },
                new CellFormat { FontId = 1, FillId = 0, BorderId = 1, FormatId = 0, ApplyFont = true, ApplyBorder = true });

            foreach (var style in _Styles)
            {
                var font_id = (uint)fonts.ChildElements.Count;
                fonts.AppendChild(CreateFont(style.FontSize, style.IsBoldFont, style.FontColor));
                var fill_id = 0u;
                if (style.FillPattern != PatternValues.None)
                {
                    fill_id = (uint)fills.ChildElements.Count;
                    var pattern = new PatternFill { PatternType = style.FillPattern };
                    if (!style.FillColor.IsEmpty)
                    {
                        pattern.ForegroundColor = new ForegroundColor { Rgb = ToHex(style.FillColor) };
                        pattern.BackgroundColor = new BackgroundColor { Indexed = 64 };
                    }
                    fills.AppendChild(new Fill(pattern));
                }
                var border_id = (uint)borders.ChildElements.Count;
                borders.AppendChild(CreateBorder(style.LeftBorderStyle, style.RightBorderStyle, BorderStyleValues.None, style.BottomBorderStyle, style.BorderColor));
                formats.AppendChild(new CellFormat
                {
                    FontId = font_id, FillId = fill_id, BorderId = border_id, FormatId = 0,
                    ApplyFont = true, ApplyFill = fill_id != 0, ApplyBorder = true
                });
            }

            fonts.Count = (uint)fonts.ChildElements.Count;
            fills.Count = (uint)fills.ChildElements.Count;
            borders.Count = (uint)borders.ChildElements.Count;
            formats.Count = (uint)formats.ChildElements.Count;
            return new Stylesheet(
                fonts, fills, borders,
                new CellStyleFormats(new CellFormat { FontId = 0, FillId = 0, BorderId = 0 }) { Count = 1 },
                formats,
                new CellStyles(new CellStyle { Name = "Normal", FormatId = 0, BuiltinId = 0 }) { Count = 1 });
        }

        private static string ToHex(DColor c) => $"{c.A:X2}{c.R:X2}{c.G:X2}{c.B:X2}";

        private static Font CreateFont(double Size, bool Bold, DColor Color)
        {
            var font = new Font();
            if (Bold) font.AppendChild(new Bold());
            font.AppendChild(new FontSize { Val = Size });
            if (!Color.IsEmpty) font.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Color { Rgb = ToHex(Color) });
            font.AppendChild(new FontName { Val = "Calibri" });
            font.AppendChild(new FontFamilyNumbering { Val = 2 });
            return font;
        }

        private static Border CreateBorder(BorderStyleValues Left, BorderStyleValues Right, BorderStyleValues Top, BorderStyleValues Bottom, DColor Color)
        {
            T Side<T>(BorderStyleValues style) where T : BorderPropertiesType, new()
            {
                var side = new T();
                if (style == BorderStyleValues.None) return side;
                side.Style = style;
                if (!Color.IsEmpty) side.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Color { Rgb = ToHex(Color) });
                return side;
            }
            return new Border(Side<LeftBorder>(Left), Side<RightBorder>(Right), Side<TopBorder>(Top), Side<BottomBorder>(Bottom), new DiagonalBorder());
        }
    }
}
