/*
 * Writes a TableDocument out as a Word .docx package. Save creates the file, CreateParts builds
 * the main document part and attaches the font, style, settings, theme, footnote, endnote and
 * footer parts under fixed relationship IDs, and CreateDocument fills a fresh Body with a copy of
 * the table followed by one landscape section. Page borders appear only if SetDefaultBorder has
 * put a PageBorders block into PageBorder before saving, because GetDocumentBody copies them from
 * there. The static Get_table and Get_table_row helpers assemble the tables and rows that are
 * saved this way.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System.IO;

namespace FendeVel.Utilities.Document
{
    public partial class TableDocument : Table
    {
        
        /// <summary>
        /// Builds the font table part's root element, which marks the w14 and w15 prefixes as
        /// ignorable, declares their namespaces and lists four font entries.
        /// </summary>
        public static Fonts GetFonts()
        {
            var Fonts = new Fonts
            {
                MCAttributes = new MarkupCompatibilityAttributes(){ Ignorable = "w14 w15"}
            };

            // Each prefix named in Ignorable must be declared on the element, otherwise the
            // markup-compatibility attribute refers to undeclared prefixes and readers reject the
            // part.
            Fonts.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            Fonts.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            Fonts.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            Fonts.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            Fonts.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");

            // Each Font element pairs a Name with panose, character set, family, pitch and
            // signature values that are written out verbatim.
            Fonts.Append(new Font[]
            {
                new Font(new OpenXmlElement[] {
                    new Panose1Number() { Val = "02020603050405020304" },
                    new FontCharSet() { Val = "CC" },
                    new FontFamily() { Val = FontFamilyValues.Roman },
                    new Pitch() { Val = FontPitchValues.Variable },
                    new FontSignature()
                    {
                        UnicodeSignature0 = "E0002AFF",
                        UnicodeSignature1 = "C0007841",
                        UnicodeSignature2 = "00000009",
                        UnicodeSignature3 = "00000000",
                        CodePageSignature0 = "000001FF",
                        CodePageSignature1 = "00000000"
                    }
                }) { Name = "Times New Roman" },

                new Font(new OpenXmlElement[] {
                    new Panose1Number(){ Val = "020B0604030504040204"},
                    new FontCharSet(){Val = "CC"},
                    new FontFamily(){Val = FontFamilyValues.Swiss},
                    new Pitch(){Val = FontPitchValues.Variable},
                        new FontSignature()
                    {
                        UnicodeSignature0 = "E1002EFF",
                        UnicodeSignature1 = "C000605B",
                        UnicodeSignature2 = "00000029",
                        UnicodeSignature3 = "00000000",
                        CodePageSignature0 = "000101FF",
                        CodePageSignature1 = "00000000"
                    }
                })
                {
                    Name = "Tahoma"
                },

                new Font(new OpenXmlElement[] {
                    new Panose1Number () { Val = "020F0302020204030204" },
                    new FontCharSet (){Val = "CC"},
                    new FontFamily() { Val = FontFamilyValues.Swiss},
                    new Pitch() { Val = FontPitchValues.Variable},
                    new FontSignature()
                    {
                        UnicodeSignature0 = "A00002EF",
                        UnicodeSignature1 = "4000207B",
                        UnicodeSignature2 = "00000000",
                        UnicodeSignature3 = "00000000",
                        CodePageSignature0 = "0000019F",
                        CodePageSignature1 = "00000000"
                    }
                })
                {
                    Name = "Calibri Light"
                },

                new Font(new OpenXmlElement[] {
                    new Panose1Number(){Val = "020F0502020204030204"},
                    new FontCharSet() { Val = "CC"},
                    new FontFamily() { Val = FontFamilyValues.Swiss},
                    new Pitch() { Val = FontPitchValues.Variable},
                    new FontSignature()
                    {
                    UnicodeSignature0 = "E00002FF",
                    UnicodeSignature1 = "4000ACFF",
                    UnicodeSignature2 = "00000001",
                    UnicodeSignature3 = "00000000",
                    CodePageSignature0 = "0000019F",
                    CodePageSignature1 = "00000000"
                    }
                }) {Name = "Calibri"}
            }
              );
            return Fonts;
        }

        /// <summary>
        /// CreateParts sets this on every Save, so it holds the main part of the latest package,
        /// and that package has already been closed by the using block once Save returns.
        /// </summary>
        public MainDocumentPart Main_Part { get; set; }

        /// <summary>
        /// The package is built from document's table, but page borders and the Body field come
        /// from this instance. The FileInfo is made only after the using block disposes the
        /// package, so the file on disk is fully written when it is returned.
        /// </summary>
        public FileInfo Save(string FilePath, TableDocument document)
        {

            using (WordprocessingDocument doc = WordprocessingDocument.Create(FilePath, WordprocessingDocumentType.Document))
            {
                CreateParts(doc, document);
            }

            return new FileInfo(FilePath);
        }

        private void CreateParts(WordprocessingDocument doc, TableDocument document)
        {
            // The main part must exist before the others, because every AddNewPart below hangs off
            // it and the Document built here refers to them by ID.
            Main_Part = doc.AddMainDocumentPart();
            Main_Part.Document = CreateDocument(document);
            // The IDs are fixed strings, and the footer must keep "rId10" because the section's
            // FooterReference in GetDocumentBody points at that ID.
            Main_Part.AddNewPart<WebSettingsPart>("rId3").WebSettings = GetWebSettings();
            Main_Part.AddNewPart<ThemePart>("rId12").Theme = GetTheme();
            Main_Part.AddNewPart<DocumentSettingsPart>("rId2").Settings = GenerateDocumentSettingsPartContent();
            Main_Part.AddNewPart<StyleDefinitionsPart>("rId1").Styles = GetStyles();
            Main_Part.AddNewPart<FontTablePart>("rId11").Fonts = GetFonts();
            Main_Part.AddNewPart<EndnotesPart>("rId5").Endnotes = GetEndnotes();
            Main_Part.AddNewPart<FooterPart>("rId10").Footer = GetFooter(null);
            Main_Part.AddNewPart<FootnotesPart>("rId4").Footnotes = GetFootnotes();
            // This part hangs off the package rather than the main part, so its "rId4" lives in
            // the package's relationship set and does not collide with the footnotes' "rId4",
            // since relationship IDs are scoped per source part.
            doc.AddNewPart<ExtendedFilePropertiesPart>("rId4").Properties = GetFileProperties();
            SetPackageProperties(doc);
        }

        private DocumentFormat.OpenXml.Wordprocessing.Document CreateDocument(TableDocument document)
        {
            // Ignorable also lists wp14 here, so AddNamespacesToDocument has to declare that
            // prefix along with w14 and w15.
            var doc = new DocumentFormat.OpenXml.Wordprocessing.Document() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "w14 w15 wp14" } };
            AddNamespacesToDocument(doc);
            // A new Body on each call means a second Save starts empty instead of stacking a
            // second table and section onto the first.
            Body = new Body();
            GetDocumentBody(document);
            doc.Append(Body);
            return doc;
        }

        public static void AddNamespacesToDocument(DocumentFormat.OpenXml.Wordprocessing.Document doc)
        {
            doc.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            doc.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            doc.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            doc.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            doc.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            doc.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            doc.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            doc.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            doc.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            doc.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            doc.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            doc.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            doc.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            doc.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            doc.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            doc.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");
        }

        /// <summary>
        /// Passing true discards any borders by replacing PageBorder with an empty
        /// SectionProperties. Passing false appends a PageBorders block to the existing PageBorder,
        /// so PageBorder must not be null, for example after an earlier call with true. Calling
        /// with false twice leaves two blocks, and GetDocumentBody copies only the first.
        /// </summary>
        public void SetDefaultBorder(bool Default)
        {
            if (Default)
            {
                PageBorder = new SectionProperties();
                return;
            }
            // Border Size is in eighths of a point, so 4 gives a half-point line, and Space is the
            // gap in points, measured from the page edge because OffsetFrom is Page.
            PageBorder.Append(new OpenXmlElement[1] {
                new PageBorders(new OpenXmlElement[4] {
                new TopBorder() { Val = BorderValues.Single, Color = "auto", Size = 4u, Space = 24u }
                    , new LeftBorder() { Val = BorderValues.Single, Color = "auto", Size = 4u, Space = 23u }
                    , new BottomBorder() { Val = BorderValues.Single, Color = "auto", Size = 4u, Space = 22u }
                    , new RightBorder() { Val = BorderValues.Single, Color = "auto", Size = 4u, Space = 27u }
            }) { OffsetFrom = PageBorderOffsetValues.Page } });
        }

        /// <summary>
        /// A copy of the table goes into Body first, so the table can be saved again, and the one
        /// section properties element follows it as the body's last child.
        /// </summary>
        private void GetDocumentBody(Table table)
        {
            Body.Append(table.CloneNode(true));
            // PageSize and PageMargin use twentieths of a point: 16838 by 11906 is an A4 sheet
            // turned landscape (297 by 210 mm), and 284 gives side margins of about 5 mm.
            Body.Append(new SectionProperties(new OpenXmlElement[5] {
                    new FooterReference(){Type = HeaderFooterValues.Default, Id = "rId10"},
                    new PageSize() { Width = 16838u, Height = 11906u, Orient = PageOrientationValues.Landscape },
                    new PageMargin() { Top = 1258, Right = 284u, Bottom = 567, Left = 284u, Header = 709u, Footer = 156u, Gutter = 0u },
                    new Columns() { Space = "708" },
                    new DocGrid() { LinePitch = 360 }
            })
            );
            // The page borders set by SetDefaultBorder go into that one SectionProperties, after the
            // page margin as the schema orders them; a body holds a single final sectPr.
            if (PageBorder?.GetFirstChild<PageBorders>() is { } page_borders)
                Body.GetFirstChild<SectionProperties>().InsertAfter(page_borders.CloneNode(true), Body.GetFirstChild<SectionProperties>().GetFirstChild<PageMargin>());
        }

        public static Table Get_table() => new Table();

        /// <summary>
        /// Rows are appended in list order, and an empty list yields an empty table.
        /// </summary>
        public static Table Get_table(List<TableRow> Rows)
        {
            var table = new Table();
            table.Append(Rows);
            return table;
        }

        /// <summary>
        /// Shared by the Get_table_row(uint) overload.
        /// </summary>
        private static TableRowHeight RowH(uint h) => new TableRowHeight() { Val = h };

        public static TableRow Get_table_row() => new TableRow();

        /// <summary>
        /// The height element becomes the row's only child, and Val is in twentieths of a point, so
        /// 400 means 20 pt.
        /// </summary>
        public static TableRow Get_table_row(uint Height) => new TableRow(RowH(Height));

        /// <summary>
        /// Cells are appended in list order, and an empty list yields an empty row.
        /// </summary>
        public static TableRow Get_table_row(List<TableCell> Cells)
        {
            var table_row = new TableRow();
            table_row.Append(Cells);
            return table_row;
        }
    }
}
