/*
 * Builds two fixed Open XML elements for a table document: the extended file properties and the
 * Word web settings. Each method constructs a new element tree from literal values and attaches
 * the namespace declarations its children need. Neither reads or changes instance state, so they
 * can be called in any order and each call returns an independent object.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.ExtendedProperties;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.Wordprocessing;

namespace FendeVel.Utilities.Document
{
    public partial class TableDocument : Table
    {
        /// <summary>
        /// Statistics such as pages, words and characters are literal values, not counted from the
        /// document's content.
        /// </summary>
        private DocumentFormat.OpenXml.ExtendedProperties.Properties GetFileProperties()
        {
            var file_properties = new DocumentFormat.OpenXml.ExtendedProperties.Properties(
                new TotalTime { Text = "14" },
                new Pages { Text = "2" },
                new Words { Text = "188" },
                new Characters { Text = "1077" },
                new DocumentFormat.OpenXml.ExtendedProperties.Application { Text = "Microsoft Office Word" },
                new DocumentSecurity { Text = "0" },
                new Lines { Text = "8" },
                new Paragraphs { Text = "2" },
                new ScaleCrop { Text = "false" },
                new HeadingPairs
                (
                    new VTVector(
                        new DocumentFormat.OpenXml.VariantTypes.Variant
                        (
                            new VTLPSTR { Text = "Название" }
                        ),
                        new DocumentFormat.OpenXml.VariantTypes.Variant
                        (
                            new VTInt32 { Text = "1" }
                        ),
                        new DocumentFormat.OpenXml.VariantTypes.Variant
                        (
                            new VTLPSTR { Text = "Title" }
                        ),
                        new DocumentFormat.OpenXml.VariantTypes.Variant
                        (
                            new VTInt32 { Text = "1" }
                        )
                    )
                    {
                        // The vector holds name and count pairs, so Size 4 matches its four
                        // Variant children: two heading names, each followed by a count of 1. Size
                        // must equal the child count.
                        BaseType = VectorBaseValues.Variant,
                        Size = 4U
                    }
                ),
                new TitlesOfParts
                (
                    new VTVector(
                        new VTLPSTR { Text = "" },
                        new VTLPSTR { Text = "" }
                    )
                    {
                        // One entry is needed per part counted in the heading pairs: the two
                        // counts of 1 add up to 2, matching the two string entries and Size 2U.
                        BaseType = VectorBaseValues.Lpstr,
                        Size = 2U
                    }
                ),
                new Company { Text = "ExampleCorp" },
                new LinksUpToDate { Text = "false" },
                new CharactersWithSpaces { Text = "1263" },
                new SharedDocument { Text = "false" },
                new HyperlinksChanged { Text = "false" },
                new ApplicationVersion { Text = "15.0000" }
            );

            // The vector and variant children belong to the vt namespace, so declaring the prefix
            // on the root lets them serialize under it.
            file_properties.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");

            return file_properties;
        }

        private WebSettings GetWebSettings()
        {
            var web_settings = new WebSettings(
                new OptimizeForBrowser(),
                new TargetScreenSize { Val = TargetScreenSizeValues.Sz800x600 }
            )
            {
                // Marks w14 and w15 as ignorable, so consumers that don't understand those
                // namespaces can skip their content instead of rejecting the element.
                MCAttributes = new MarkupCompatibilityAttributes { Ignorable = "w14 w15" }
            };

            // Ignorable lists prefixes rather than URIs, so mc, w14 and w15 must all be declared
            // on this element for the attribute to resolve.
            web_settings.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            web_settings.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            web_settings.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            web_settings.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            web_settings.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");

            return web_settings;
        }
    }
}
