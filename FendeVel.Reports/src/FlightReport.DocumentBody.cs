/*
 * Builds the body of the flight report's Word document as OpenXML elements. The body holds the
 * main table, then the first appendix, then the second appendix only when
 * QualityOfPilotingAppendix is true, and ends with the page setup for a landscape page with a
 * border. The logo helpers build a table cell holding an inline picture. The picture and the
 * footer are tied in by relationship ids, so the package that receives this body must contain
 * relationships with those same ids.
 */
using MathCore;
using FendeVel.Database;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Formatting = Newtonsoft.Json.Formatting;
using OXL = DocumentFormat.OpenXml.Office2010.Word.Drawing;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;
using RunProperties = DocumentFormat.OpenXml.Wordprocessing.RunProperties;
using TableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;
using TableCellProperties = DocumentFormat.OpenXml.Wordprocessing.TableCellProperties;
using TopBorder = DocumentFormat.OpenXml.Wordprocessing.TopBorder;
using LeftBorder = DocumentFormat.OpenXml.Wordprocessing.LeftBorder;
using BottomBorder = DocumentFormat.OpenXml.Wordprocessing.BottomBorder;
using RightBorder = DocumentFormat.OpenXml.Wordprocessing.RightBorder;
using Outline = DocumentFormat.OpenXml.Drawing.Outline;
using System;
using System.Drawing;
using System.Linq;

namespace FendeVel.Reports
{
    #pragma warning disable 1591

    public sealed partial class FlightReport
    {
        #region Base

        /// <summary>
        /// Children are appended in reading order, and SectionProperties goes last because
        /// WordprocessingML expects the body's final section properties as its last child. When the
        /// flag is false, AddChilds gets an empty sequence, so nothing is inserted. Sizes are in
        /// twentieths of a point: 16838 by 11906 is A4 turned to landscape (297 by 210 mm), and the
        /// 284 side margins are about 0.5 cm each. Border Size is in eighths of a point, so 4 gives
        /// a half-point line. Space is in points, measured from the page edge because of
        /// OffsetFrom. FooterReference points to whatever part relationship "rId10" names.
        /// </summary>
        private Body GetDocumentBody() => new Body(
            new MainTable(this))
            .AddChilds(Appendix1.CreateContent(this))
            .AddChilds(QualityOfPilotingAppendix ? Appendix2.CreateContent(this) : Enumerable.Empty<OpenXmlElement>())
            .Add(new SectionProperties(
                new FooterReference { Type = HeaderFooterValues.Default, Id = "rId10" },
                new PageSize { Width = 16838, Height = 11906, Orient = PageOrientationValues.Landscape },
                new PageMargin { Top = 1258, Right = 284, Bottom = 567, Left = 284, Header = 709, Footer = 156, Gutter = 0 },
                new PageBorders(
                    new TopBorder { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 24 },
                    new LeftBorder { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 23 },
                    new BottomBorder { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 22 },
                    new RightBorder { Val = BorderValues.Single, Color = "auto", Size = 4, Space = 27 }
                ) { OffsetFrom = PageBorderOffsetValues.Page },
                new Columns { Space = "708" },
                new DocGrid { LinePitch = 360 }
            )
        );

        /// <summary>
        /// The width of 4680 dxa is 3.25 inches, and the cell spans two grid columns, so the
        /// table's grid must have at least two columns at this position. The logo is 4500 twips
        /// wide (3.125 inches), so it fits inside the cell without forcing it wider.
        /// </summary>
        private static TableCell GetLogoGraphCell() => new TableCell(
            new TableCellProperties(new TableCellWidth { Width = "4680", Type = TableWidthUnitValues.Dxa }, new GridSpan { Val = 2 }),
            GetLogoParagraph()
        );

        /// <summary>
        /// Sizes are in EMU, where 914400 equals one inch: 2857500 by 447675 gives about 3.125 by
        /// 0.49 inches. The same two numbers appear in the inline Extent and in Transform2D, and
        /// they must stay equal, or the frame and the picture disagree on size. The 9525 bottom
        /// effect extent is 0.75 pt, at 12700 EMU per point. The image data is not embedded here;
        /// Blip.Embed names relationship "rId6", which must point to an image part. The explicit
        /// namespace declarations make the serialized XML carry the a, pic and a14 prefixes on
        /// these elements.
        /// </summary>
        private static Paragraph GetLogoParagraph() => new Paragraph(
            new Run(
                new RunProperties(new NoProof()),
                new Drawing(
                    new Inline(
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent { Cx = 2857500L, Cy = 447675L },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 9525L },
                        new DocProperties { Id = 1U, Name = "Logo", Description = "logo" },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties(
                            new GraphicFrameLocks { NoChangeAspect = true }.InitializeObject((GraphicFrameLocks g) => g.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main"))
                        ),
                        new Graphic(
                            new GraphicData(
                                new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                                    new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
                                        new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties { Id = 0U, Name = "Picture 1", Description = "logo" },
                                        new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties(
                                            new PictureLocks { NoChangeAspect = true, NoChangeArrowheads = true }
                                        )
                                    ),
                                    new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(
                                        new Blip(
                                            new BlipExtensionList(
                                                new BlipExtension(
                                                    new DocumentFormat.OpenXml.Office2010.Drawing.UseLocalDpi { Val = false }.InitializeObject((DocumentFormat.OpenXml.Office2010.Drawing.UseLocalDpi d) => d.AddNamespaceDeclaration("a14", "http://schemas.microsoft.com/office/drawing/2010/main"))
                                                ) { Uri = c_GUID_picture }
                                            )
                                        ) { Embed = "rId6" },
                                        new SourceRectangle(),
                                        new Stretch(new FillRectangle())
                                    ),
                                    new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
                                        new Transform2D(
                                            new Offset() { X = 0L, Y = 0L },
                                            new Extents() { Cx = 2857500L, Cy = 447675L }
                                        ),
                                        new PresetGeometry(new AdjustValueList()) { Preset = ShapeTypeValues.Rectangle },
                                        new NoFill(),
                                        new Outline(new NoFill())
                                    ) { BlackWhiteMode = BlackWhiteModeValues.Auto }
                                ).InitializeObject((DocumentFormat.OpenXml.Drawing.Pictures.Picture p) => p.AddNamespaceDeclaration("pic", c_sch_drawingml_picture))
                            ) { Uri = c_sch_drawingml_picture }
                        ).InitializeObject((Graphic g) => g.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main"))
                    ) { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U }
                )
            )
        );

        #endregion
    }
}
