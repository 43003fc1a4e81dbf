/*
 * Persists a flight report and handles its pictures for Word output. SaveData writes a zip archive
 * with the ".report" extension that holds "report.json" and one PNG entry per public image
 * property, and Load reads it back under the same convention: the image properties are left out of
 * the JSON and matched to entries named after the property. Two helpers convert between GDI+
 * bitmaps and WPF bitmap sources. The rest builds OpenXML content: a table cell with an inline
 * picture bound to a fixed relationship id, and a page with a picture appended to an existing
 * document.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing.Imaging;

using DocumentFormat.OpenXml.Office2013.Word;
using DocumentFormat.OpenXml.Packaging;
using Draw = DocumentFormat.OpenXml.Drawing;
using Draw2010 = DocumentFormat.OpenXml.Office2010.Drawing;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using MathCore.Annotations;

using System.Drawing;
using Word = DocumentFormat.OpenXml.Wordprocessing;
using WDraw = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace FendeVel.Reports
{
    public sealed partial class FlightReport
    {

        /// <summary>
        /// Builds a table cell 10024 dxa wide (twentieths of a point, about 6.96 in) that spans
        /// three grid columns, with one inline picture of 6333326 x 3686175 EMU (914400 per inch,
        /// about 6.93 x 4.03 in). The picture only shows if the main part has an image relationship
        /// with the id "rId9", since the blip embeds that id literally. The size appears twice, in
        /// Extent and in Transform2D Extents, so a resize must change both. The -113 dxa left
        /// indent pulls the paragraph slightly into the cell's left margin.
        /// </summary>
        private static Word.TableCell CreateHBarGraphCell() => new Word.TableCell(
                                                                        new Word.TableCellProperties(
                                                                            new Word.TableCellWidth { Width = "10024", Type = Word.TableWidthUnitValues.Dxa },
                                                                            new Word.GridSpan { Val = 3 },
                                                                            new Word.Shading
                                                                            {
                                                                                Val = Word.ShadingPatternValues.Clear,
                                                                                Color = "auto",
                                                                                Fill = "auto",
                                                                            }
                                                                            ),
                                                                        new Word.Paragraph(
                                                                            new Word.ParagraphProperties(
                                                                                new Word.Indentation { Left = "-113" }
                                                                            ),
                                                                            new Word.Run(
                                                                                new Word.RunProperties(
                                                                                    new Word.NoProof()
                                                                                ),
                                                                                new Word.Drawing
                                                                                {
                                                                                    Inline = new WDraw.Inline(
                                                                                            new WDraw.Extent
                                                                                            {
                                                                                                Cx = 6333326,
                                                                                                Cy = 3686175
                                                                                            },
                                                                                            new WDraw.EffectExtent
                                                                                            {
                                                                                                LeftEdge = 0,
                                                                                                TopEdge = 0,
                                                                                                RightEdge = 0,
                                                                                                BottomEdge = 9525
                                                                                            },
                                                                                            new WDraw.DocProperties
                                                                                            {
                                                                                                Id = 2,
                                                                                                Name = "Баровысота"
                                                                                            },
                                                                                            new WDraw.NonVisualGraphicFrameDrawingProperties(
                                                                                                new Draw.GraphicFrameLocks { NoChangeAspect = true }.InitializeObject(el => el.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main"))
                                                                                                ),
                                                                                            new Draw.Graphic(
                                                                                                new Draw.GraphicData(
                                                                                                    new Draw.Pictures.Picture(
                                                                                                        new Draw.Pictures.NonVisualPictureProperties(
                                                                                                            new Draw.Pictures.NonVisualDrawingProperties
                                                                                                            {
                                                                                                                Id = 2,
                                                                                                                Name = "F1091FF.tmp"
                                                                                                            },
                                                                                                            new Draw.Pictures.NonVisualPictureDrawingProperties()
                                                                                                        ),
                                                                                                        new Draw.Pictures.BlipFill(
                                                                                                            new Draw.Blip(
                                                                                                                new Draw.BlipExtensionList(
                                                                                                                    new Draw.BlipExtension(
                                                                                                                        new Draw2010.UseLocalDpi { Val = false }.InitializeObject(el => el.AddNamespaceDeclaration("a14", "http://schemas.microsoft.com/office/drawing/2010/main"))
                                                                                                                    )
                                                                                                                    { Uri = c_GUID_picture }
                                                                                                                )
                                                                                                            )
                                                                                                            { Embed = "rId9" },
                                                                                                            new Draw.Stretch(
                                                                                                                new Draw.FillRectangle()
                                                                                                            )
                                                                                                        ),
                                                                                                        new Draw.Pictures.ShapeProperties(
                                                                                                            new Draw.Transform2D(
                                                                                                                new Draw.Offset { X = 0, Y = 0 },
                                                                                                                new Draw.Extents { Cx = 6333326, Cy = 3686175 }
                                                                                                            ),
                                                                                                            new Draw.PresetGeometry(
                                                                                                                new Draw.AdjustValueList()
                                                                                                            )
                                                                                                            { Preset = Draw.ShapeTypeValues.Rectangle }
                                                                                                        )
                                                                                                    ).InitializeObject(el => el.AddNamespaceDeclaration("pic", c_sch_drawingml_picture))
                                                                                                )
                                                                                                { Uri = c_sch_drawingml_picture }
                                                                                            )
                                                                                        )
                                                                                    { DistanceFromTop = 0, DistanceFromBottom = 0, DistanceFromLeft = 0, DistanceFromRight = 0 }
                                                                                    .InitializeObject(el => el.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"))
                                                                                }
                                                                            )
                                                                        )
                                                                    );
        /// <summary>Сохранение данных</summary>
        /// <param name="FilePath">Путь сохранения данных</param>
        public FileInfo SaveData([NotNull] String FilePath)
        {
            // A null path is rejected up front, because Path.ChangeExtension would return null for
            // it rather than a usable name.
            if (FilePath is null) throw new ArgumentNullException(nameof(FilePath));

            // Any given extension is replaced, so "a.docx" and "a" both become "a.report". Load
            // applies the same rule, so both methods can be passed the same path.
            var file_path = Path.ChangeExtension(FilePath, ".report");

            var dst = new FileInfo(file_path);
            // An existing report is removed first, so the archive is written into a new, empty
            // file.
            if (dst.Exists) dst.Delete();

            // The archive is written and closed when this block ends, which happens before the
            // FileInfo is returned.
            using (var archive = new System.IO.Compression.ZipArchive(dst.Create(), System.IO.Compression.ZipArchiveMode.Create))
            {
                // Json.NET serializes every public property here, including the image ones, which
                // the loop below strips back out.
                var report_data = JObject.FromObject(this);

                // This matches properties declared as Image or as a type Image derives from. A
                // property declared as Bitmap is not matched, because an Image is not a Bitmap.
                var images = typeof(FlightReport)
                   .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                   .Where(p => p.PropertyType.IsAssignableFrom(typeof(Image)));
                foreach (var image_property in images)
                {
                    // The JSON field is removed even when the image is null, so the JSON never
                    // carries image data.
                    report_data.Remove(image_property.Name);
                    var image = (Image)image_property.GetValue(this);
                    // A null image gets no entry. Load then finds no entry and leaves the property
                    // as deserialization set it.
                    if (image is null) continue;

                    // Each entry is named after its property plus ".png", and Load finds the entry
                    // again under exactly that name.
                    using (var entry_stream = archive.CreateEntry(image_property.Name + ".png").Open())
                        image.Save(entry_stream, ImageFormat.Png);
                }

                // The entry order does not matter, since Load looks up every entry by name.
                using (var report_stream = new StreamWriter(archive.CreateEntry("report.json").Open()))
                {
                    report_stream.Write(report_data.ToString());
                }
            }

            // A new FileInfo is returned so that its cached state describes the file just written.
            return new FileInfo(file_path);
        }

        /// <summary>Загрузка данных</summary>
        /// <param name="FilePath">Путь загружаемого файла с данными</param>
        /// <returns>Выгруженные данные</returns>
        public static FlightReport Load([NotNull] String FilePath)
        {
            if (FilePath is null) throw new ArgumentNullException(nameof(FilePath));

            // This uses the same extension rule as SaveData, so "x.docx" loads "x.report".
            var file_path = Path.ChangeExtension(FilePath, ".report");
            var src = new FileInfo(file_path);
            // A missing report file raises FileNotFoundException carrying the full path.
            if (!src.Exists) throw new FileNotFoundException("Файл данных отчёта Экспресс-анализа отсутствует", src.FullName);

            using (var archive = new System.IO.Compression.ZipArchive(src.OpenRead(), System.IO.Compression.ZipArchiveMode.Read))
            {
                string json_data;
                // An archive without "report.json" raises InvalidOperationException before
                // anything is deserialized.
                using (var report_stream = new StreamReader((archive.GetEntry("report.json") ?? throw new InvalidOperationException("В файле данных отчёта Экспресс-анализа отсутствует секция данных")).Open()))
                {
                    json_data = report_stream.ReadToEnd();
                }

                // The image properties are absent from the JSON, so they keep whatever the
                // deserialized object gives them until the loop below.
                var result = JsonConvert.DeserializeObject<FlightReport>(json_data);

                // Unlike SaveData, this also requires CanWrite. Images saved from read-only
                // properties are therefore ignored when loading.
                var images = typeof(FlightReport)
                   .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                   .Where(p => p.CanWrite && p.PropertyType.IsAssignableFrom(typeof(Image)));
                foreach (var image_property in images)
                {
                    var image_entry = archive.GetEntry(image_property.Name + ".png");
                    // A property whose entry is missing, for example one that was null when saved,
                    // keeps its deserialized value.
                    if (image_entry is null) continue;
                    Image image;
                    // GDI+ seeks in the data and reads it as long as the image lives, so the image
                    // gets a seekable copy of the entry that is not disposed.
                    var image_stream = new MemoryStream();
                    using (var entry_stream = image_entry.Open())
                        entry_stream.CopyTo(image_stream);
                    // CopyTo leaves the position at the end of the copy, so it is rewound before
                    // GDI+ reads the image.
                    image_stream.Position = 0;
                    image = Image.FromStream(image_stream);

                    image_property.SetValue(result, image);
                }

                // Returning inside the using closes the archive afterwards. The images are
                // unaffected, because each reads only its own memory copy.
                return result;
            }
        }

        /// <summary>
        /// This releases a GDI object handle. ConvertBitmap uses it to free the HBITMAP that
        /// GetHbitmap creates.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static System.Windows.Media.Imaging.BitmapSource ConvertBitmap(Bitmap source)
        {
            // Int32Rect.Empty converts the whole bitmap, and FromEmptyOptions keeps its original
            // size. The source copies the pixels, so the GDI bitmap handle is deleted after.
            var hbitmap = source.GetHbitmap();
            // GetHbitmap creates a new GDI object on every call, and the garbage collector does
            // not release it, so the finally block frees it even if the conversion throws.
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hbitmap,
                    IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hbitmap);
            }
        }

        public static Bitmap BitmapFromSource(System.Windows.Media.Imaging.BitmapSource bitmapsource)
        {
            Bitmap bitmap;
            using (var outStream = new System.IO.MemoryStream())
            {
                // Round-trips through an in-memory BMP, since System.Drawing cannot read a WPF
                // BitmapSource directly. A bitmap read from a stream needs it as long as it lives,
                // so the result is a copy that does not depend on the disposed stream.
                var enc = new System.Windows.Media.Imaging.BmpBitmapEncoder { Frames = { System.Windows.Media.Imaging.BitmapFrame.Create(bitmapsource) } };
                // The encoder writes a complete BMP file, header included, into the memory stream,
                // and that data is then read back as a GDI+ bitmap.
                enc.Save(outStream);
                using (var stream_bitmap = new Bitmap(outStream))
                    bitmap = new Bitmap(stream_bitmap);
            }
            // The caller owns the returned bitmap and must dispose it.
            return bitmap;
        }

        public static void AddPictureToNewList(string filePath, string image_file_path, string extension)
        {
            // The document is opened for editing, and the changes are saved when it is disposed at
            // the end of the using block.
            var my_doc = WordprocessingDocument.Open(filePath, true);
            using (my_doc)
            {
                // The page break paragraph is put before the picture, so the picture starts on a
                // new page; both go ahead of the body's final sectPr, which must stay its last child.
                var body = my_doc.MainDocumentPart.Document.Body;
                // Создаем объект параграфа
                body.InsertBefore(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Break { Type = DocumentFormat.OpenXml.Wordprocessing.BreakValues.Page })), body.GetFirstChild<Word.SectionProperties>());
                var md = my_doc.MainDocumentPart;
                DocumentFormat.OpenXml.Packaging.ImagePart image_part;
                // The extension is compared exactly and case-sensitively. Values such as ".JPG" or
                // ".jpeg" take the return branch, which leaves the page break paragraph already
                // inserted above; it is still saved on disposal, but no picture follows it.
                if (extension == ".jpg")
                    image_part = md.AddImagePart(ImagePartType.Jpeg);
                else if (extension == ".png")
                    image_part = md.AddImagePart(ImagePartType.Png);
                else
                    return;

                // FileMode.Open throws if the picture file does not exist. FeedData copies the
                // file's bytes into the new image part.
                using (var stream = new System.IO.FileStream(image_file_path, System.IO.FileMode.Open)) image_part.FeedData(stream);

                // The sizes are in EMU (914400 per inch): 9800000 x 5500000 is about 10.72 x 6.01
                // in.
                var w = 9800000;
                var h = 5500000;
                // The relationship id links the main part to the new image part, and that id is
                // how a drawing refers to the picture's data.
                AddImageToBody(my_doc, md.GetIdOfPart(image_part), extension, w, h);
            }
        }
    }
}
