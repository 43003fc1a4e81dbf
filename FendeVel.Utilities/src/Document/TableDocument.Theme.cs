// The theme part moved here from FendeVel.Reports (FlightReport.Theme.cs), so that the flight report and
// this table builder share one copy of it.
namespace FendeVel.Utilities.Document
{
    public partial class TableDocument
    {
        // Generates the theme part for the document
        public static DocumentFormat.OpenXml.Drawing.Theme GetTheme() {
            // Builds a new theme tree on each call; Name is only a display label. The numbers
            // below use DrawingML units: percentages in thousandths of a percent (Tint 67000 is
            // 67%, LuminanceModulation 110000 is 110%), gradient stop positions from 0 to 100000,
            // angles in 60000ths of a degree (5400000 is 90°, a top-to-bottom gradient), and
            // lengths in EMU at 12700 per point, so line widths 6350, 12700 and 19050 are 0.5, 1
            // and 1.5 pt, and the shadow's blur 57150 and distance 19050 are 4.5 pt and 1.5 pt.
            var theme = new DocumentFormat.OpenXml.Drawing.Theme() { Name = "Тема Office" };
            // Binds prefix a, under which every DrawingML element below is written, to the
            // namespace held in c_sch_drawingml_main; it has to be on the root so the whole part
            // serializes with it.
            theme.AddNamespaceDeclaration("a", c_sch_drawingml_main);

            // ThemeElements holds a color scheme, a font scheme and a format scheme, in that
            // order. Dark1 and Light1 follow the system window-text and window colors, with
            // LastColor recording black and white as their last values, while the other ten slots
            // are fixed hex colors. Each format list holds three entries that shapes pick by
            // index; PhColor is a placeholder replaced by the color of whatever uses the style.
            // The third effect style alone adds an outer shadow, black at Alpha 63000, which is
            // 63% opacity.
            theme.Append(
                new DocumentFormat.OpenXml.Drawing.ThemeElements(
                    new DocumentFormat.OpenXml.Drawing.ColorScheme(
                        new DocumentFormat.OpenXml.Drawing.Dark1Color(new DocumentFormat.OpenXml.Drawing.SystemColor() { Val = DocumentFormat.OpenXml.Drawing.SystemColorValues.WindowText, LastColor = "000000" }),
                        new DocumentFormat.OpenXml.Drawing.Light1Color(new DocumentFormat.OpenXml.Drawing.SystemColor() { Val = DocumentFormat.OpenXml.Drawing.SystemColorValues.Window, LastColor = "FFFFFF" }),
                        new DocumentFormat.OpenXml.Drawing.Dark2Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "44546A" }),
                        new DocumentFormat.OpenXml.Drawing.Light2Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "E7E6E6" }),
                        new DocumentFormat.OpenXml.Drawing.Accent1Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "5B9BD5" }),
                        new DocumentFormat.OpenXml.Drawing.Accent2Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "ED7D31" }),
                        new DocumentFormat.OpenXml.Drawing.Accent3Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "A5A5A5" }),
                        new DocumentFormat.OpenXml.Drawing.Accent4Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "FFC000" }),
                        new DocumentFormat.OpenXml.Drawing.Accent5Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "4472C4" }),
                        new DocumentFormat.OpenXml.Drawing.Accent6Color(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "70AD47" }),
                        new DocumentFormat.OpenXml.Drawing.Hyperlink(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "0563C1" }),
                        new DocumentFormat.OpenXml.Drawing.FollowedHyperlinkColor(new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "954F72" })
                    ) { Name = "Стандартная" },
                    new DocumentFormat.OpenXml.Drawing.FontScheme(
                        new DocumentFormat.OpenXml.Drawing.MajorFont(
                            new DocumentFormat.OpenXml.Drawing.LatinFont() { Typeface = "Calibri Light", Panose = "020F0302020204030204" },
                            new DocumentFormat.OpenXml.Drawing.EastAsianFont() { Typeface = "" },
                            new DocumentFormat.OpenXml.Drawing.ComplexScriptFont() { Typeface = "" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Arab", Typeface = "Times New Roman" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Hebr", Typeface = "Times New Roman" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Syrc", Typeface = "Estrangelo Edessa" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Viet", Typeface = "Times New Roman" }
                        ),
                        new DocumentFormat.OpenXml.Drawing.MinorFont(
                            new DocumentFormat.OpenXml.Drawing.LatinFont() { Typeface = "Calibri", Panose = "020F0502020204030204" },
                            new DocumentFormat.OpenXml.Drawing.EastAsianFont() { Typeface = "" },
                            new DocumentFormat.OpenXml.Drawing.ComplexScriptFont() { Typeface = "" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Arab", Typeface = "Arial" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Hebr", Typeface = "Arial" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Syrc", Typeface = "Estrangelo Edessa" },
                            new DocumentFormat.OpenXml.Drawing.SupplementalFont() { Script = "Viet", Typeface = "Arial" }
                        )
                    ) { Name = "Стандартная" },
                    new DocumentFormat.OpenXml.Drawing.FormatScheme(
                        new DocumentFormat.OpenXml.Drawing.FillStyleList(
                            new DocumentFormat.OpenXml.Drawing.SolidFill(
                                new DocumentFormat.OpenXml.Drawing.SchemeColor() { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                            ),
                            new DocumentFormat.OpenXml.Drawing.GradientFill(
                                new DocumentFormat.OpenXml.Drawing.GradientStopList(
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 110000 },
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 105000 },
                                            new DocumentFormat.OpenXml.Drawing.Tint() { Val = 67000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 0 },
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 105000 },
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 103000 },
                                            new DocumentFormat.OpenXml.Drawing.Tint() { Val = 73000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 50000 },
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 105000 },
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 109000 },
                                            new DocumentFormat.OpenXml.Drawing.Tint() { Val = 81000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 100000 }
                                ) { },
                                new DocumentFormat.OpenXml.Drawing.LinearGradientFill() { Angle = 5400000, Scaled = false }
                            ) {  RotateWithShape = true },
                            new DocumentFormat.OpenXml.Drawing.GradientFill(
                                new DocumentFormat.OpenXml.Drawing.GradientStopList(
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 103000 },
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 102000 },
                                            new DocumentFormat.OpenXml.Drawing.Tint() { Val = 94000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 0 },
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 110000 },
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 100000 },
                                            new DocumentFormat.OpenXml.Drawing.Shade() { Val = 100000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 50000 },
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 99000 },
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 120000 },
                                            new DocumentFormat.OpenXml.Drawing.Shade() { Val = 78000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 100000 })
                                    { },
                                new DocumentFormat.OpenXml.Drawing.LinearGradientFill() { Angle = 5400000, Scaled = false }
                                 ) {  RotateWithShape = true }
                            ) { },
                        new DocumentFormat.OpenXml.Drawing.LineStyleList(
                            new DocumentFormat.OpenXml.Drawing.Outline(
                                new DocumentFormat.OpenXml.Drawing.SolidFill(
                                    new DocumentFormat.OpenXml.Drawing.SchemeColor() { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                ),
                                new DocumentFormat.OpenXml.Drawing.PresetDash() { Val = DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid },
                                new DocumentFormat.OpenXml.Drawing.Miter() { Limit = 800000 }
                            ) { Width = 6350, CapType = DocumentFormat.OpenXml.Drawing.LineCapValues.Flat, CompoundLineType = DocumentFormat.OpenXml.Drawing.CompoundLineValues.Single, Alignment = DocumentFormat.OpenXml.Drawing.PenAlignmentValues.Center },
                            new DocumentFormat.OpenXml.Drawing.Outline(
                                new DocumentFormat.OpenXml.Drawing.SolidFill(
                                    new DocumentFormat.OpenXml.Drawing.SchemeColor() { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                ),
                                new DocumentFormat.OpenXml.Drawing.PresetDash() { Val = DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid },
                                new DocumentFormat.OpenXml.Drawing.Miter() { Limit = 800000 }
                            ) { Width = 12700, CapType = DocumentFormat.OpenXml.Drawing.LineCapValues.Flat, CompoundLineType = DocumentFormat.OpenXml.Drawing.CompoundLineValues.Single, Alignment = DocumentFormat.OpenXml.Drawing.PenAlignmentValues.Center },
                            new DocumentFormat.OpenXml.Drawing.Outline(
                                new DocumentFormat.OpenXml.Drawing.SolidFill(
                                    new DocumentFormat.OpenXml.Drawing.SchemeColor() { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                ),
                                new DocumentFormat.OpenXml.Drawing.PresetDash() { Val = DocumentFormat.OpenXml.Drawing.PresetLineDashValues.Solid },
                                new DocumentFormat.OpenXml.Drawing.Miter() { Limit = 800000 }
                            ) { Width = 19050, CapType = DocumentFormat.OpenXml.Drawing.LineCapValues.Flat, CompoundLineType = DocumentFormat.OpenXml.Drawing.CompoundLineValues.Single, Alignment = DocumentFormat.OpenXml.Drawing.PenAlignmentValues.Center }
                            ) { },
                        new DocumentFormat.OpenXml.Drawing.EffectStyleList(
                            new DocumentFormat.OpenXml.Drawing.EffectStyle(
                                    new DocumentFormat.OpenXml.Drawing.EffectList()
                            ),
                            new DocumentFormat.OpenXml.Drawing.EffectStyle(
                                new DocumentFormat.OpenXml.Drawing.EffectList()
                            ),
                            new DocumentFormat.OpenXml.Drawing.EffectStyle(
                                new DocumentFormat.OpenXml.Drawing.EffectList(
                                new DocumentFormat.OpenXml.Drawing.OuterShadow(
                                    new DocumentFormat.OpenXml.Drawing.RgbColorModelHex(
                                        new DocumentFormat.OpenXml.Drawing.Alpha() { Val = 63000 }
                                    ) { Val = "000000" }
                                ) { BlurRadius = 57150L, Distance = 19050L, Direction = 5400000, Alignment = DocumentFormat.OpenXml.Drawing.RectangleAlignmentValues.Center, RotateWithShape = false })
                            )
                        ),
                        new DocumentFormat.OpenXml.Drawing.BackgroundFillStyleList(
                            new DocumentFormat.OpenXml.Drawing.SolidFill(
                                new DocumentFormat.OpenXml.Drawing.SchemeColor() { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                            ),
                            new DocumentFormat.OpenXml.Drawing.SolidFill(
                                new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                    new DocumentFormat.OpenXml.Drawing.Tint() { Val = 95000 },
                                    new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 170000 }
                                ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                            ),
                            new DocumentFormat.OpenXml.Drawing.GradientFill(
                                new DocumentFormat.OpenXml.Drawing.GradientStopList(
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.Tint() { Val = 93000 },
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 150000 },
                                            new DocumentFormat.OpenXml.Drawing.Shade() { Val = 98000 },
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 102000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 0 },
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.Tint() { Val = 98000 },
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 130000 },
                                            new DocumentFormat.OpenXml.Drawing.Shade() { Val = 90000 },
                                            new DocumentFormat.OpenXml.Drawing.LuminanceModulation() { Val = 103000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 50000 },
                                    new DocumentFormat.OpenXml.Drawing.GradientStop(
                                        new DocumentFormat.OpenXml.Drawing.SchemeColor(
                                            new DocumentFormat.OpenXml.Drawing.Shade() { Val = 63000 },
                                            new DocumentFormat.OpenXml.Drawing.SaturationModulation() { Val = 120000 }
                                         ) { Val = DocumentFormat.OpenXml.Drawing.SchemeColorValues.PhColor }
                                    ) { Position = 100000 })
                                { },
                                new DocumentFormat.OpenXml.Drawing.LinearGradientFill() { Angle = 5400000, Scaled = false }
                            ) {  RotateWithShape = true }
                        )
                    ) { Name = "Стандартная" }) { });
                    // ObjectDefaults comes after ThemeElements, as the theme schema orders its
                    // children; it is written empty, so no default shape, line or text settings
                    // are defined.
                    theme.Append(new DocumentFormat.OpenXml.Drawing.ObjectDefaults());
                    // ExtraColorSchemeList follows ObjectDefaults in the schema order and is left
                    // empty, so the color scheme above is the only one this theme offers.
                    theme.Append(new DocumentFormat.OpenXml.Drawing.ExtraColorSchemeList());
                     return theme;        }
    }
}
