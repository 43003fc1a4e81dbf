using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using MathCore.Annotations;
using FendeVel.Database.DataBase;
using FendeVel.Database.Identity;
using FendeVel.Reports.Properties;
using Drawing = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W   = DocumentFormat.OpenXml.Wordprocessing;

namespace FendeVel.Reports
{
    /// <summary>Отчёт по полёту</summary>
    public sealed partial class FlightReport
    {
        #region Resources

        /// <summary>Вставка графического элемента в тело документа</summary>
        /// <param name="wordDoc">Документ, куда выполняется вставка</param>
        /// <param name="relationshipId">Идентификатор образа</param>
        /// <param name="extension">Расширение медиа-файла с устаршим <c>.</c></param>
        /// <param name="iWidth">Исходная ширина изображения</param>
        /// <param name="iHeight">Исходная высота изображения</param>
        private static void AddImageToBody(
            [NotNull] WordprocessingDocument wordDoc,
            [NotNull] string                  relationshipId,
            [NotNull] string                  extension,
                   int                       iWidth,
                   int                       iHeight)
        {
            // Extent, EffectExtent and Transform2D sizes are DrawingML EMU values, where 914400 is
            // one inch. iWidth and iHeight go in unchanged, so callers must pass EMU, not pixels.
            var element = new W.Drawing(
                new DW.Inline(
                new DW.Extent { Cx = iWidth, Cy = iHeight },
                new DW.EffectExtent { 
                    LeftEdge = 0L, 
                    TopEdge = 0L, 
                    RightEdge = 0L, 
                    BottomEdge = 9525L },
                new DW.DocProperties{ Id = wordDoc.MainDocumentPart.Document.Body.Descendants<DW.DocProperties>().Select(p => p.Id.Value).DefaultIfEmpty(0U).Max() + 1U, Name = @"Grafic" },
                new DW.NonVisualGraphicFrameDrawingProperties(
                    new Drawing.GraphicFrameLocks { NoChangeAspect = true }),
                new Drawing.Graphic(
                    new Drawing.GraphicData(
                        new PIC.Picture(
                            new PIC.NonVisualPictureProperties(
                                new PIC.NonVisualDrawingProperties {
                                    Id = 0U, 
                                    Name = $"{DateTime.Now.ToLongTimeString()}{extension}" },
                                new PIC.NonVisualPictureDrawingProperties()),
                            new PIC.BlipFill(
                                new Drawing.Blip(
                                    new Drawing.BlipExtensionList(
                                        new Drawing.BlipExtension { Uri = c_GUID_picture }))
                                        { Embed = relationshipId, CompressionState = Drawing.BlipCompressionValues.Print },
                                        new Drawing.Stretch(new Drawing.FillRectangle())),
                            new PIC.ShapeProperties(
                                new Drawing.Transform2D(new Drawing.Offset { X = 0L, Y = 0L},
                                    new Drawing.Extents {
                                        Cx = iWidth, 
                                        Cy = iHeight
                                    }),
                                new Drawing.PresetGeometry(new Drawing.AdjustValueList()) { Preset = Drawing.ShapeTypeValues.Rectangle })))
                        { Uri = c_sch_drawingml_picture })){
                    // Zero distances keep text from being pushed away around the inline picture.
                    DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U, EditId = "50D07946"});
            // The picture is wrapped in an ImageTable and put at the end of the body, ahead of its
            // final sectPr, so call order sets image order in the document.
            wordDoc.MainDocumentPart.Document.Body.InsertBefore(new ImageTable(element), wordDoc.MainDocumentPart.Document.Body.GetFirstChild<SectionProperties>());
        }

        /// <summary>Создание <see cref="MemoryStream"/> из <see cref="System.Drawing.Image"/></summary>
        /// <param name="image">Изображение, из которого следует взять данные</param>
        /// <returns>Поток данных, содержащий закодированное представление изображения в формате PNG</returns>
        [NotNull]
        private static MemoryStream FromImage([NotNull] System.Drawing.Image image)
        {
            var stream = new MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            // The stream is rewound after Save, because readers start at the current position.
            stream.Position = 0;
            return stream;
        }

        /// <summary>Создание копии потока данных</summary>
        /// <param name="stream">Исходный поток данных, который следует скопировать</param>
        /// <returns>Копия потока, установленная на первый байт данных</returns>
        [CanBeNull]
        private static Stream GetCopy([CanBeNull] Stream stream)
        {
            // A null source gives null, which lets the "??" in the image-stream properties fall
            // back to the stock image.
            if (stream is null) return null;
            // The capacity cast assumes the source length fits in an int.
            var new_stream = new MemoryStream((int)stream.Length);
            // The source position is saved and restored, so copying leaves the stored stream where
            // it was for later reads.
            var position   = stream.Position;
            stream.Position = 0;
            stream.CopyTo(new_stream);
            stream.Position = position;
            // The copy is rewound, so consumers such as FeedData and Image.FromStream read it from
            // the first byte.
            new_stream.Position = 0;
            return new_stream;
        }

        /// <summary>
        /// Each read returns a new copy, so callers can dispose it without closing the stored
        /// stream. When nothing is stored, the built-in stock image is encoded instead, so the
        /// result is never null.
        /// </summary>
        private System.IO.Stream ThumbnailDataStream    => GetCopy(_ThumbnailDataStream      ) ?? FromImage(Resources.ThumbnailImage);
        private System.IO.Stream LogoImagePartDataStream => GetCopy(_LogoImagePartDataStream ) ?? FromImage(Resources.LogoImage);
        private System.IO.Stream GraphImagePartDataStream => GetCopy(_GraphImagePartDataStream) ?? FromImage(Resources.NoDataGraphFillImage);
        private System.IO.Stream TakeoffImagePartDataStream => GetCopy(_TakeoffImagePartDataStream) ?? FromImage(Resources.NoDataWeatherFillImage);
        private System.IO.Stream LandingImagePartDataStream => GetCopy(_LandingImagePartDataStream) ?? FromImage(Resources.NoDataWeatherFillImage);
        /// <summary>Картинка маленькой панели предпросмотра</summary>
        public System.Drawing.Image Thumbnail { get => System.Drawing.Image.FromStream(ThumbnailDataStream); set => _ThumbnailDataStream = value is null ? null : FromImage(value); }
        /// <summary>Картинка с графиком</summary>
        public System.Drawing.Image GraphImage { get => System.Drawing.Image.FromStream(GraphImagePartDataStream); set => _GraphImagePartDataStream = FromImage(value ?? Resources.NoDataGraphFillImage); }
        /// <summary>Картинка с логотипом компании</summary>
        public System.Drawing.Image LogoImage { get => System.Drawing.Image.FromStream(LogoImagePartDataStream); set => _LogoImagePartDataStream = FromImage(value ?? Resources.LogoImage); }
        /// <summary>
        /// For takeoff and landing, a null value stores the shared "no weather data" stock image.
        /// </summary>
        public System.Drawing.Image TakeoffImage { get => System.Drawing.Image.FromStream(TakeoffImagePartDataStream); set => _TakeoffImagePartDataStream = FromImage(value ?? Resources.NoDataWeatherFillImage); }
        public System.Drawing.Image LandingImage { get => System.Drawing.Image.FromStream(LandingImagePartDataStream); set => _LandingImagePartDataStream = FromImage(value ?? Resources.NoDataWeatherFillImage); }
        private void GenerateThumbnailPartContent(DocumentFormat.OpenXml.Packaging.ThumbnailPart ThumbnailImagePart)
        {
            // The using disposes only the fresh copy from the property, not the backing field.
            using (var data = ThumbnailDataStream)
                if (data != null)
                    ThumbnailImagePart.FeedData(data);
        }
        private void GenerateLogoImagePartContent(DocumentFormat.OpenXml.Packaging.ImagePart LogoImagePart)      { using (var data = LogoImagePartDataStream) if(data != null) LogoImagePart.FeedData(data); }
        private void GenerateGraphImagePartContent(DocumentFormat.OpenXml.Packaging.ImagePart GraphImagePart)    { using (var data = GraphImagePartDataStream) if (data != null) GraphImagePart.FeedData(data); }
        private void GenerateTakeoffImagePartContent(DocumentFormat.OpenXml.Packaging.ImagePart TakeoffImagePart) { using (var data = TakeoffImagePartDataStream) if (data != null) TakeoffImagePart.FeedData(data); }
        private void GenerateLandingImagePartContent(DocumentFormat.OpenXml.Packaging.ImagePart LandingImagePart) { using (var data = LandingImagePartDataStream) if (data != null) LandingImagePart.FeedData(data); }
        #endregion

        #region AutoSampling value

        /// <summary>
        /// Builds a user name usable in a file path: characters from Path.GetInvalidPathChars
        /// become '_'.
        /// </summary>
        private static string GetCurrentUser()
        {
            try
            {
                var invalid_chars = Path.GetInvalidPathChars();
                // With no current user, the placeholder name "User" is used.
                var user          = User.Current ?? new User { Name = "User" };
                return new string(user.Name.ToCharArray().Select(c => Array.IndexOf(invalid_chars, c) >= 0 ? '_' : c).ToArray());
            }
            catch (Exception)
            {
                // Any failure returns this fixed text, including a null Name, which throws on
                // ToCharArray.
                return "No name";
            }
        }

        #endregion

        public string GlideEntranceHeight { get; set; }
        public string FaultAtDescription { get; set; }
        public string ExceptionLeoDescription { get; set; }
        public string ExceptionLpeDecroption { get; set; }
        public List<EventDescription> Events { get; set; } 

        #region extended properties

        #region methodss

        private void SetPackageProperties(DocumentFormat.OpenXml.Packaging.OpenXmlPackage Document)
        {
            Document.PackageProperties.Creator = _Creator;
            Document.PackageProperties.Title = _Title;
            Document.PackageProperties.Subject = _Subject;
            Document.PackageProperties.Keywords = _Keywords;
            Document.PackageProperties.Description = _Description;
            // Revision is stored in the package as text.
            Document.PackageProperties.Revision = _Revision.ToString();
            Document.PackageProperties.Created = _Created;
            Document.PackageProperties.Modified = _Modified;
            Document.PackageProperties.LastModifiedBy = _LastModifedBy;
        }

        #endregion

        #region GetFileProperties

        private DocumentFormat.OpenXml.ExtendedProperties.Properties GetFileProperties()
        {
            // These are fixed statistics and are not computed from the generated content.
            var properties = new DocumentFormat.OpenXml.ExtendedProperties.Properties(new OpenXmlElement[] {
                new DocumentFormat.OpenXml.ExtendedProperties.Template() { Text = "WELVOTEC-Express_rus.dot" },
                new DocumentFormat.OpenXml.ExtendedProperties.TotalTime() { Text = "14" },
                new DocumentFormat.OpenXml.ExtendedProperties.Pages() { Text = "2" },
                new DocumentFormat.OpenXml.ExtendedProperties.Words() { Text = "188" },
                new DocumentFormat.OpenXml.ExtendedProperties.Characters() { Text = "1077" },
                new DocumentFormat.OpenXml.ExtendedProperties.Application() { Text = "Microsoft Office Word" },
                new DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity() { Text = "0" },
                new DocumentFormat.OpenXml.ExtendedProperties.Lines() { Text = "8" },
                new DocumentFormat.OpenXml.ExtendedProperties.Paragraphs() { Text = "2" },
                new DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop() { Text = "false" },
                new DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs(
                    new DocumentFormat.OpenXml.VariantTypes.VTVector(
                        new DocumentFormat.OpenXml.VariantTypes.Variant(
                            new DocumentFormat.OpenXml.VariantTypes.VTLPSTR() { Text = "Название" }),
                        new DocumentFormat.OpenXml.VariantTypes.Variant(
                            new DocumentFormat.OpenXml.VariantTypes.VTInt32() { Text = "1" }),
                        new DocumentFormat.OpenXml.VariantTypes.Variant(
                            new DocumentFormat.OpenXml.VariantTypes.VTLPSTR() { Text = "Title" }),
                        new DocumentFormat.OpenXml.VariantTypes.Variant(
                            new DocumentFormat.OpenXml.VariantTypes.VTInt32() { Text = "1" }))
                    { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Variant, Size = 4U }),
                new DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts(
                    new DocumentFormat.OpenXml.VariantTypes.VTVector(
                        new DocumentFormat.OpenXml.VariantTypes.VTLPSTR() { Text = "" },
                        new DocumentFormat.OpenXml.VariantTypes.VTLPSTR() { Text = "" })
                    { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Lpstr, Size = 2U }),
                new DocumentFormat.OpenXml.ExtendedProperties.Company() { Text = "Northwind" },
                new DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate() { Text = "false" },
                new DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces() { Text = "1263" },
                new DocumentFormat.OpenXml.ExtendedProperties.SharedDocument() { Text = "false" },
                new DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged() { Text = "false" },
                new DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion() { Text = "15.0000" }
            });
            // The vt prefix must be declared, because the VariantTypes elements above are written
            // with it.
            properties.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
            return properties;
        }

        #endregion

        #region GetWebSettings

        private DocumentFormat.OpenXml.Wordprocessing.WebSettings GetWebSettings()
        {
            var settings = new DocumentFormat.OpenXml.Wordprocessing.WebSettings(new OpenXmlElement[] {
                    new OptimizeForBrowser(),
                    new TargetScreenSize { Val = TargetScreenSizeValues.Sz800x600 }
                })
                { 
                    // Ignorable names w14 and w15, so both prefixes must be declared below, or the
                    // markup-compatibility attribute refers to unknown prefixes.
                    MCAttributes = new MarkupCompatibilityAttributes { Ignorable = "w14 w15" }
                };
            // The mc prefix is required by the Ignorable attribute set above.
            settings.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            settings.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            settings.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            settings.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            settings.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            return settings;
        }

        #endregion

        #endregion
    }
}
