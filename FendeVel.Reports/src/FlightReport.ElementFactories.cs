/*
 * Builds small WordprocessingML pieces for the flight report's tables: namespace declarations on
 * drawing elements, grid columns and cell widths, conditional-format markers, 8-point run and
 * paragraph formatting, and cell edges with no top or bottom line. Each factory method returns a
 * new element, and an element can sit in only one tree. So any piece passed into another builder,
 * such as a ConditionalFormatStyle handed to a paragraph-properties method, must come fresh from
 * its own creator. The Factory wrapper turns a Func into something that yields an element whenever
 * it is converted to the element type. The extension methods let callers chain appends and copy
 * elements that already belong to another tree.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Graphic = DocumentFormat.OpenXml.Drawing.Graphic;
using GraphicFrameLocks = DocumentFormat.OpenXml.Drawing.GraphicFrameLocks;
using Picture = DocumentFormat.OpenXml.Drawing.Pictures.Picture;
using UseLocalDpi = DocumentFormat.OpenXml.Office2010.Drawing.UseLocalDpi;

namespace FendeVel.Reports
{
  public sealed partial class FlightReport
  {
    private partial class TakeoffLandingTable
      : Table
    {
      internal sealed partial class DrawingHelpers
      {

        /// <summary>
        /// Declares the pic prefix on the picture element itself, bound to FlightReport's picture
        /// namespace constant, so the prefix resolves wherever the element is serialized.
        /// </summary>
        internal void SetPictureNamespace(Picture p)
        {
          p.AddNamespaceDeclaration("pic", FlightReport.c_sch_drawingml_picture);
        }

        /// <summary>
        /// The a14 prefix is declared on the UseLocalDpi element, so it is bound where that
        /// extension element appears.
        /// </summary>
        internal void SetUseLocalDpiNamespace(UseLocalDpi u)
        {
          u.AddNamespaceDeclaration("a14", c_sch_drawing_main);
        }

        /// <summary>
        /// Binds the a prefix on the frame locks element, the same prefix SetGraphicNamespace
        /// declares on the graphic element.
        /// </summary>
        internal void SetGraphicFrameLocksNamespace(GraphicFrameLocks g)
        {
          g.AddNamespaceDeclaration("a", c_sch_drawingml_main);
        }

        internal void SetGraphicNamespace(Graphic g)
        {
          g.AddNamespaceDeclaration("a", c_sch_drawingml_main);
        }

        internal void SetUseLocalDpiNamespace2(UseLocalDpi u)
        {
          u.AddNamespaceDeclaration("a14", FlightReport.c_sch_drawing_main);
        }

        internal void SetPictureNamespace2(Picture p)
        {
          p.AddNamespaceDeclaration("pic", FlightReport.c_sch_drawingml_picture);
        }

        internal void SetGraphicFrameLocksNamespace2(GraphicFrameLocks g)
        {
          g.AddNamespaceDeclaration("a", FlightReport.c_sch_drawingml_main);
        }

        internal void SetGraphicNamespace2(Graphic g)
        {
          g.AddNamespaceDeclaration("a", FlightReport.c_sch_drawingml_main);
        }

        /// <summary>
        /// Width is the grid column width in twentieths of a point, written as the integer's
        /// decimal text; 1440 gives a one-inch column.
        /// </summary>
        internal GridColumn CreateGridColumn(int w)
        {
          return new GridColumn { Width = w.ToString() };
        }
      }
    }

    [Serializable]
    private sealed class DrawingNamespaceSetters
    {
      public static readonly DrawingNamespaceSetters Instance = new DrawingNamespaceSetters();
      /// <summary>
      /// These static delegate fields start out null; invoking one before it is assigned throws
      /// NullReferenceException.
      /// </summary>
      public static Action<GraphicFrameLocks> AddGraphicFrameLocksNamespace;
      public static Action<UseLocalDpi> AddUseLocalDpiNamespace;
      public static Action<Picture> AddPictureNamespace;
      public static Action<Graphic> AddGraphicNamespace;
      public static Action<GraphicFrameLocks> AddGraphicFrameLocksNamespace2;
      public static Action<UseLocalDpi> AddUseLocalDpiNamespace2;
      public static Action<Picture> AddPictureNamespace2;
      public static Action<Graphic> AddGraphicNamespace2;
      public static Func<PropertyInfo, bool> PropertyFilter;
      public static Func<PropertyInfo, bool> PropertyFilter2;

      public DrawingNamespaceSetters() { }

      /// <summary>
      /// Each setter adds a namespace declaration to the element it is given and returns nothing,
      /// so it can be used as the matching Action field's target.
      /// </summary>
      internal void SetGraphicFrameLocksNamespace(GraphicFrameLocks gr)
      {
        gr.AddNamespaceDeclaration("a", c_sch_drawingml_main);
      }

      internal void SetUseLocalDpiNamespace(UseLocalDpi d)
      {
        d.AddNamespaceDeclaration("a14", c_sch_drawing_main);
      }

      internal void SetPictureNamespace(Picture p)
      {
        p.AddNamespaceDeclaration("pic", c_sch_drawingml_picture);
      }

      internal void SetGraphicNamespace(Graphic gr)
      {
        gr.AddNamespaceDeclaration("a", c_sch_drawingml_main);
      }

      internal void SetGraphicFrameLocksNamespace2(GraphicFrameLocks g)
      {
        g.AddNamespaceDeclaration("a", c_sch_drawingml_main);
      }

      internal void SetUseLocalDpiNamespace2(UseLocalDpi u)
      {
        u.AddNamespaceDeclaration("a14", c_sch_drawing_main);
      }

      internal void SetPictureNamespace2(Picture p)
      {
        p.AddNamespaceDeclaration("pic", c_sch_drawingml_picture);
      }

      internal void SetGraphicNamespace2(Graphic g)
      {
        g.AddNamespaceDeclaration("a", c_sch_drawingml_main);
      }
    }

    private partial class AppendixHeaderTable : Table
    {
      [Serializable]
      internal sealed class ColumnFactory
      {

        public static readonly ColumnFactory Instance = new ColumnFactory();
        public static Func<int, GridColumn> GridColumnCreator;

        public ColumnFactory() { }

        /// <summary>
        /// Produces a fresh GridColumn per call, so every column of a table grid gets its own
        /// element.
        /// </summary>
        internal GridColumn CreateGridColumn(int w)
        {
          return new GridColumn { Width = w.ToString() };
        }
      }
    }

    private class FooterTable : Table
    {
      /// <summary>
      /// Creates the footer table's parts; every method builds new elements, so its results can go
      /// into different cells without cloning.
      /// </summary>
      [Serializable]
      internal sealed class CellFactory
      {

        public static readonly CellFactory Instance = new CellFactory();
        public static Func<int, GridColumn> GridColumnCreator;
        public static Func<int, TableCellWidth> CellWidthCreator;
        public static Func<ConditionalFormatStyle> FirstRowStyleCreator;
        public static Func<ConditionalFormatStyle> FirstColumnStyleCreator;
        public static Func<ConditionalFormatStyle> LastColumnStyleCreator;
        public static Func<FontSize> FontSizeCreator;
        public static Func<FontSizeComplexScript> ComplexFontSizeCreator;
        public static Func<ParagraphStyleId> ParagraphStyleCreator;
        public static Func<ConditionalFormatStyle, ParagraphProperties> StyledParagraphPropertiesCreator;
        public static Func<TableCellBorders> CellBordersCreator;
        public static Func<RunProperties> RunPropertiesCreator;
        public static Func<ParagraphProperties> ParagraphPropertiesCreator;
        public static Func<ConditionalFormatStyle> EmptyStyleCreator;
        public static Func<ConditionalFormatStyle, ParagraphProperties> StyledParagraphPropertiesCreator2;
        public static Func<ConditionalFormatStyle, ParagraphProperties> CenteredParagraphPropertiesCreator;
        public static Func<Bold> BoldCreator;
        public static Func<NoProof> NoProofCreator;

        public CellFactory() { }

        internal GridColumn CreateGridColumn(int w)
        {
          return new GridColumn { Width = w.ToString() };
        }

        /// <summary>
        /// Dxa marks the width as twentieths of a point, the same unit as grid columns, so
        /// CreateCellWidth(2000) and CreateGridColumn(2000) both describe a 100-point width.
        /// </summary>
        internal TableCellWidth CreateCellWidth(int w)
        {
          var c = new TableCellWidth();
          c.Width = w.ToString();
          c.Type = TableWidthUnitValues.Dxa;
          return c;
        }

        /// <summary>
        /// Marks a paragraph as lying in the table style's first row. The Val mask and the boolean
        /// attributes are written side by side; an edit to one must be matched in the other so both
        /// describe the same row or column.
        /// </summary>
        internal ConditionalFormatStyle CreateFirstRowStyle()
        {
          return new ConditionalFormatStyle()
          {
            Val = "100000000000",
            FirstRow = true,
            LastRow = false,
            FirstColumn = false,
            LastColumn = false,
            OddVerticalBand = false,
            EvenVerticalBand = false,
            OddHorizontalBand = false,
            EvenHorizontalBand = false,
            FirstRowFirstColumn = false,
            FirstRowLastColumn = false,
            LastRowFirstColumn = false,
            LastRowLastColumn = false
          };
        }

        /// <summary>
        /// Same shape as CreateFirstRowStyle, with only the first-column flag on.
        /// </summary>
        internal ConditionalFormatStyle CreateFirstColumnStyle()
        {
          return new ConditionalFormatStyle()
          {
            Val = "001000000000",
            FirstRow = false,
            LastRow = false,
            FirstColumn = true,
            LastColumn = false,
            OddVerticalBand = false,
            EvenVerticalBand = false,
            OddHorizontalBand = false,
            EvenHorizontalBand = false,
            FirstRowFirstColumn = false,
            FirstRowLastColumn = false,
            LastRowFirstColumn = false,
            LastRowLastColumn = false
          };
        }

        /// <summary>
        /// Same shape again, with only the last-column flag on.
        /// </summary>
        internal ConditionalFormatStyle CreateLastColumnStyle()
        {
          return new ConditionalFormatStyle()
          {
            Val = "000100000000",
            FirstRow = false,
            LastRow = false,
            FirstColumn = false,
            LastColumn = true,
            OddVerticalBand = false,
            EvenVerticalBand = false,
            OddHorizontalBand = false,
            EvenHorizontalBand = false,
            FirstRowFirstColumn = false,
            FirstRowLastColumn = false,
            LastRowFirstColumn = false,
            LastRowLastColumn = false
          };
        }

        /// <summary>
        /// FontSize counts half-points, so 16 gives 8-point text.
        /// </summary>
        internal FontSize CreateFontSize()
        {
          var c = new FontSize();
          c.Val = "16";
          return c;
        }

        /// <summary>
        /// Gives complex-script text the same 8-point size as CreateFontSize, so both kinds of
        /// script render alike.
        /// </summary>
        internal FontSizeComplexScript CreateComplexFontSize()
        {
          var c = new FontSizeComplexScript();
          c.Val = "16";
          return c;
        }

        /// <summary>
        /// Refers to a paragraph style by its id a5; it takes effect only if the document's styles
        /// part defines that id.
        /// </summary>
        internal ParagraphStyleId CreateParagraphStyle()
        {
          var c = new ParagraphStyleId();
          c.Val = "a5";
          return c;
        }

        /// <summary>
        /// The constructor appends cc, and the SDK refuses an element that already has a parent, so
        /// pass a freshly created style, not one already inside another paragraph. Children go in
        /// schema order (style id, cnfStyle, then the paragraph mark's run properties); reordering
        /// them can make Word reject the document.
        /// </summary>
        internal ParagraphProperties CreateStyledParagraphProperties(ConditionalFormatStyle cc)
        {
          return new ParagraphProperties(
            new ParagraphStyleId { Val = "a5" },
            cc,
            new ParagraphMarkRunProperties(
              new FontSize { Val = "16" },
              new FontSizeComplexScript { Val = "16" }));
        }

        /// <summary>
        /// Sets only the top and bottom edges to Nil, removing those lines from the cell; the left
        /// and right edges are not set here.
        /// </summary>
        internal TableCellBorders CreateCellBorders()
        {
          return new TableCellBorders(
            new TopBorder { Val = BorderValues.Nil },
            new BottomBorder { Val = BorderValues.Nil });
        }

        /// <summary>
        /// Gives runs the same 8-point size as the paragraph mark set by the paragraph-properties
        /// methods.
        /// </summary>
        internal RunProperties CreateRunProperties()
        {
          return new RunProperties(
            new FontSize { Val = "16" },
            new FontSizeComplexScript { Val = "16" });
        }

        /// <summary>
        /// Like CreateStyledParagraphProperties but without a cnfStyle marker.
        /// </summary>
        internal ParagraphProperties CreateParagraphProperties()
        {
          return new ParagraphProperties(
            new ParagraphStyleId { Val = "a5" },
            new ParagraphMarkRunProperties(
              new FontSize { Val = "16" },
              new FontSizeComplexScript { Val = "16" }));
        }

        /// <summary>
        /// Every flag is off and the mask is all zeros, so the paragraph claims no special row or
        /// column of the table style.
        /// </summary>
        internal ConditionalFormatStyle CreateEmptyStyle()
        {
          return new ConditionalFormatStyle
          {
            Val = "000000000000",
            FirstRow = false,
            LastRow = false,
            FirstColumn = false,
            LastColumn = false,
            OddVerticalBand = false,
            EvenVerticalBand = false,
            OddHorizontalBand = false,
            EvenHorizontalBand = false,
            FirstRowFirstColumn = false,
            FirstRowLastColumn = false,
            LastRowFirstColumn = false,
            LastRowLastColumn = false
          };
        }

        internal ParagraphProperties CreateStyledParagraphProperties2(ConditionalFormatStyle cc)
        {
          return new ParagraphProperties(
            new ParagraphStyleId { Val = "a5" },
            cc,
            new ParagraphMarkRunProperties(
              new FontSize { Val = "16" },
              new FontSizeComplexScript { Val = "16" }));
        }

        /// <summary>
        /// Adds centre justification; jc precedes cnfStyle in the pPr schema, which is why it sits
        /// between the style id and cc.
        /// </summary>
        internal ParagraphProperties CreateCenteredParagraphProperties(ConditionalFormatStyle cc)
        {
          return new ParagraphProperties(
            new ParagraphStyleId { Val = "a5" },
            new Justification { Val = JustificationValues.Center },
            cc,
            new ParagraphMarkRunProperties(
              new FontSize { Val = "16" },
              new FontSizeComplexScript { Val = "16" }));
        }

        /// <summary>
        /// A new Bold per call, since one Bold element cannot be placed in two RunProperties.
        /// </summary>
        internal Bold CreateBold()
        {
          return new Bold();
        }

        /// <summary>
        /// NoProof tells Word to skip spelling and grammar checking for the run.
        /// </summary>
        internal NoProof CreateNoProof()
        {
          return new NoProof();
        }
      }

      /// <summary>
      /// Holds a bold factory and builds 8-point bold run properties from it.
      /// </summary>
      internal sealed class BoldRunClosure
      {

        public Factory<Bold> bold;

        public BoldRunClosure() { }

        /// <summary>
        /// The (Bold) cast runs Factory's implicit conversion, which calls Create on the factory;
        /// if bold was never assigned, the conversion throws NullReferenceException. Bold comes
        /// first because the rPr schema puts b ahead of sz and szCs.
        /// </summary>
        internal RunProperties CreateRunProperties()
        {
          return new RunProperties(
            (Bold)bold,
            new FontSize { Val = "16" },
            new FontSizeComplexScript { Val = "16" });
        }
      }
    }
  }

  /// <summary>
  /// Allows a Func&lt;T&gt; to be assigned where a Factory&lt;T&gt; is expected, and a
  /// Factory&lt;T&gt; to be used where a T is expected.
  /// </summary>
  internal class Factory<T> : MathCore.Factory<T>
  {
    public Factory(Func<T> Creator) : base(Creator) { }

    /// <summary>
    /// Calls Create each time the conversion happens, so converting the same factory twice calls
    /// Create twice.
    /// </summary>
    public static implicit operator T(Factory<T> factory) => factory.Create();

    public static implicit operator Factory<T>(Func<T> creator) => new Factory<T>(creator);
  }

  internal static class OpenXmlElementExtensions
  {
    ///<summary>Добавление элементов к текущему элементу</summary>
    ///<param name="node">Узел, к которому добавляются элементы</param>
    ///<param name="childs">Добавляемые узлы</param>
    ///<typeparam name="T">Тип узла, к которому выполняется добавление</typeparam>
    ///<returns>Узел, к которому были добавлены элементы</returns>
    public static T AddChilds<T>(this T node, IEnumerable<OpenXmlElement> childs) where T : OpenXmlElement
    {
      // An element that already has a parent is deep-cloned, because the SDK will not append an
      // element that sits in another tree; a parentless one is moved in as it is. The sequence is
      // read once, and an empty one leaves node unchanged.
      foreach (var child in childs)
        node.AppendChild(child.Parent is null ? child : (OpenXmlElement)child.Clone());
      return node;
    }

    ///<summary>Добавление узла к элементу</summary>
    ///<param name="node">Узел, к которому добавляем</param>
    ///<param name="child">Добавляемый элемент</param>
    ///<typeparam name="T">Тип узла, к которому добавляем</typeparam>
    ///<returns>Узел, к которому был добавлен элемент (для создания цепочки вызовов узлов в конструкторе)</returns>
    public static T Add<T>(this T node, OpenXmlElement child) where T : OpenXmlElement
    {
      // Appends child itself rather than a copy, so unlike AddChilds it fails if child already has
      // a parent.
      node.AppendChild(child);
      return node;
    }

    public static IEnumerable<T> CloneNodes<T>(this IEnumerable<T> Nodes, bool deep) where T : OpenXmlElement
    {
      // Select is lazy: clones are made only while the result is enumerated, and every enumeration
      // makes a fresh set. With deep false, only the element and its attributes are copied, not
      // its children.
      return Nodes.Select(node => (T)node.CloneNode(deep));
    }
  }
}
