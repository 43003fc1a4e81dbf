/*
 * Supplies the shared WordprocessingML building blocks of a TableDocument: the styles part, the
 * settings part, a footer with a page-number field, and the type that carries one line of text in
 * a cell. GetStyles builds its list partly from the two style factories, GetCharacterStyle and
 * GetTableStyle, which stay public so callers can append further styles of the same shape. The
 * constructor appends Properties before anything else, so the table properties are always the
 * first child. The private fields hold the package core properties, seeded from the current user
 * and the clock at construction.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace FendeVel.Utilities.Document
{
    /// <summary>
    /// The members the other TableDocument files call: the body and page borders, the core package
    /// properties, the styles, settings and footer parts, and the text row of a multi-row cell.
    /// </summary>
    public partial class TableDocument
    {
        /// <summary>Строка текста ячейки: стиль (размер шрифта), текст, выравнивание</summary>
        public class Text_row
        {
            /// <summary>
            /// Font_size holds a character style id, not a point size: "10" and "12" match the
            /// styles GetStyles defines, which are 10 pt and 12 pt (FontSize 20 and 24 in
            /// half-points).
            /// </summary>
            public string Font_size { get; set; } = "10";
            public string Text { get; set; }
            public JustificationValues Align { get; set; } = JustificationValues.Left;
        }

        /// <summary>Таблица начинается со своих свойств (tblPr должен идти первым)</summary>
        public TableDocument() => Append(Properties);

        /// <summary>Тело документа, собираемое при сохранении</summary>
        private Body Body { get; set; }

        /// <summary>Свойства раздела с рамкой страницы (задаются SetDefaultBorder)</summary>
        public SectionProperties PageBorder { get; set; }

        /// <summary>
        /// Author and last editor default to the login name of the user running the process, and
        /// both timestamps are taken from local time when the instance is constructed, so every
        /// document built from one instance carries the same stamps unless they are changed.
        /// </summary>
        private string _Creator = Environment.UserName;
        private string _Title = "";
        private string _Subject = "";
        private string _Keywords = "";
        private string _Description = "";
        private string _LastModifedBy = Environment.UserName;
        private int _Revision = 1;
        private DateTime? _Created = DateTime.Now;
        private DateTime? _Modified = DateTime.Now;

        /// <summary>
        /// Styles part: document defaults, the Normal paragraph style, the "a3" table style and the
        /// character styles the cells name ("10", "12", "sStyleFont", "fStyleFont10/12"). Callers
        /// that need more styles append them to the result.
        /// </summary>
        public static DocumentFormat.OpenXml.Wordprocessing.Styles GetStyles()
        {
            var styles = new DocumentFormat.OpenXml.Wordprocessing.Styles(
                new DocDefaults(
                    new RunPropertiesDefault(new RunPropertiesBaseStyle(
                        new RunFonts { Ascii = "Times New Roman", HighAnsi = "Times New Roman", ComplexScript = "Times New Roman", EastAsia = "Times New Roman" },
                        new FontSize { Val = "24" },
                        new FontSizeComplexScript { Val = "24" },
                        new Languages { Val = "ru-RU", EastAsia = "ru-RU", Bidi = "ar-SA" })),
                    new ParagraphPropertiesDefault(new ParagraphPropertiesBaseStyle(
                        new SpacingBetweenLines { After = "0", Line = "240", LineRule = LineSpacingRuleValues.Auto }))),
                new Style(
                    new StyleName { Val = "Normal" },
                    new PrimaryStyle(),
                    new StyleParagraphProperties(new Justification { Val = JustificationValues.Center })
                ) { Type = StyleValues.Paragraph, StyleId = "a", Default = true },
                new Style(
                    new StyleName { Val = "Default Paragraph Font" },
                    new UIPriority { Val = 1 },
                    new SemiHidden(),
                    new UnhideWhenUsed()
                ) { Type = StyleValues.Character, StyleId = "a0", Default = true },
                new Style(
                    new StyleName { Val = "Normal Table" },
                    new UIPriority { Val = 99 },
                    new SemiHidden(),
                    new UnhideWhenUsed(),
                    new StyleTableProperties(
                        new TableIndentation { Width = 0, Type = TableWidthUnitValues.Dxa },
                        new TableCellMarginDefault(
                            new TopMargin { Width = "0", Type = TableWidthUnitValues.Dxa },
                            new TableCellLeftMargin { Width = 108, Type = TableWidthValues.Dxa },
                            new BottomMargin { Width = "0", Type = TableWidthUnitValues.Dxa },
                            new TableCellRightMargin { Width = 108, Type = TableWidthValues.Dxa }))
                ) { Type = StyleValues.Table, StyleId = "a1", Default = true },
                GetTableStyle("a3", "Table Grid", BorderValues.Single),
                GetCharacterStyle("10", "Font 10", "20"),
                GetCharacterStyle("12", "Font 12", "24"),
                GetCharacterStyle("sStyleFont", "Title font", "28", true),
                GetCharacterStyle(sFont10, "fStyleFont10", "20"),
                GetCharacterStyle(sFont12, "fStyleFont12", "24"));
            return styles;
        }

        /// <summary>Символьный стиль заданного размера (в полупунктах)</summary>
        public static Style GetCharacterStyle(string id, string name, string size, bool bold = false)
        {
            // Size is in half-points: "20" gives 10 pt and "28" gives 14 pt.
            var run_properties = new StyleRunProperties();
            // Bold is appended before the sizes because the run properties schema puts b ahead of
            // sz and szCs.
            if (bold) run_properties.Append(new Bold());
            run_properties.Append(new FontSize { Val = size }, new FontSizeComplexScript { Val = size });
            // BasedOn a0 ties each character style to the default paragraph font style defined in
            // GetStyles, so it overrides only size and boldness.
            return new Style(
                new StyleName { Val = name },
                new BasedOn { Val = "a0" },
                new PrimaryStyle(),
                run_properties
            ) { Type = StyleValues.Character, StyleId = id, CustomStyle = true };
        }

        /// <summary>Табличный стиль с рамками всех ячеек заданного вида</summary>
        public static Style GetTableStyle(string id, string name, BorderValues border) => new Style(
            new StyleName { Val = name },
            new BasedOn { Val = "a1" },
            new UIPriority { Val = 39 },
            new StyleTableProperties(
                new TableBorders(
                    new TopBorder { Val = border, Size = 4U, Space = 0U, Color = "auto" },
                    new LeftBorder { Val = border, Size = 4U, Space = 0U, Color = "auto" },
                    new BottomBorder { Val = border, Size = 4U, Space = 0U, Color = "auto" },
                    new RightBorder { Val = border, Size = 4U, Space = 0U, Color = "auto" },
                    new InsideHorizontalBorder { Val = border, Size = 4U, Space = 0U, Color = "auto" },
                    new InsideVerticalBorder { Val = border, Size = 4U, Space = 0U, Color = "auto" }))
        ) { Type = StyleValues.Table, StyleId = id };

        /// <summary>Settings part: zoom, default tab stop, compatibility mode of Word 2013</summary>
        public static Settings GenerateDocumentSettingsPartContent()
        {
            // Compatibility mode 15 asks for Word 2013 layout rules instead of an older
            // compatibility layout; DefaultTabStop is in twips, so 708 is 708/1440 in, about 1.25
            // cm.
            var settings = new Settings(
                new Zoom { Percent = "100" },
                new DefaultTabStop { Val = 708 },
                new CharacterSpacingControl { Val = CharacterSpacingValues.DoNotCompress },
                new Compatibility(
                    new CompatibilitySetting { Name = CompatSettingNameValues.CompatibilityMode, Uri = "http://schemas.microsoft.com/office/word", Val = "15" }),
                new ThemeFontLanguages { Val = "ru-RU" });
            settings.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            return settings;
        }

        /// <summary>Footer part: the given text, then the page number, right-justified</summary>
        public static Footer GetFooter(string text)
        {
            // Null text becomes empty, leaving only a space before the number, and Preserve keeps
            // that trailing space, which XML whitespace handling would otherwise drop. The PAGE
            // field's stored result "1" is what shows until the field is recalculated, after which
            // text "Report" renders as "Report 1", "Report 2" and so on.
            var footer = new Footer(
                new Paragraph(
                    new ParagraphProperties(new Justification { Val = JustificationValues.Right }),
                    new Run(new Text((text ?? string.Empty) + " ") { Space = SpaceProcessingModeValues.Preserve }),
                    new SimpleField(new Run(new Text("1"))) { Instruction = " PAGE " }));
            footer.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            footer.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            return footer;
        }
    }
}
