// The footnotes and endnotes parts moved here from FendeVel.Reports (FlightReport.NotesAndEventTable.cs), so that the
// flight report and this table builder share one copy of each.
using DocumentFormat.OpenXml.Wordprocessing;

namespace FendeVel.Utilities.Document
{
  public partial class TableDocument
  {
    #region GetFootnotes ==========================================================================================================================

    /// <summary>
    /// Builds the root of a footnotes part that holds only the two special footnotes placed before
    /// any ordinary footnote: the separator line with Id -1 and the continuation separator with Id
    /// 0. A new element tree is made on each call, so each document part that receives it gets its
    /// own nodes.
    /// </summary>
    public static Footnotes GetFootnotes ()
    {
      // Ignorable names the w14, w15 and wp14 extension prefixes so that a reader that does not
      // know them may skip their content; a prefix listed in Ignorable has to be declared on the
      // element, which the declarations below do.
      Footnotes e = new Footnotes ()
      {
        MCAttributes = new DocumentFormat.OpenXml.MarkupCompatibilityAttributes ()
        {
          Ignorable = "w14 w15 wp14"
        }
      };

      // The full prefix set is declared on the root even though the content built here uses only
      // w, so any extension markup added to this part later already has its prefix bound.
      e.AddNamespaceDeclaration ("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
      e.AddNamespaceDeclaration ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
      e.AddNamespaceDeclaration ("o", "urn:schemas-microsoft-com:office:office");
      e.AddNamespaceDeclaration ("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
      e.AddNamespaceDeclaration ("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
      e.AddNamespaceDeclaration ("v", "urn:schemas-microsoft-com:vml");
      e.AddNamespaceDeclaration ("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("w10", "urn:schemas-microsoft-com:office:word");
      e.AddNamespaceDeclaration ("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
      e.AddNamespaceDeclaration ("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
      e.AddNamespaceDeclaration ("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
      e.AddNamespaceDeclaration ("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
      e.AddNamespaceDeclaration ("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
      e.AddNamespaceDeclaration ("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
      e.AddNamespaceDeclaration ("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");

      // Ids -1 and 0 are taken by these two special notes, so footnotes appended later need other
      // ids, since each id must be unique within the part.
      e.Append
        (
          new Footnote ( new Paragraph ( new Run ( new SeparatorMark () ) ) ) { Type = FootnoteEndnoteValues.Separator, Id = -1 }
        ,
          new Footnote ( new Paragraph ( new Run ( new ContinuationSeparatorMark () ) ) ) { Type = FootnoteEndnoteValues.ContinuationSeparator, Id = 0 }
        );

      return e;
    }

    #endregion GetFootnotes =======================================================================================================================

    #region GetEndnotes ===========================================================================================================================

    /// <summary>
    /// Endnotes counterpart of GetFootnotes: the same Ignorable list, the same namespace
    /// declarations and the same two special notes with ids -1 and 0, built as Endnote elements in
    /// a new tree on each call.
    /// </summary>
    public static Endnotes GetEndnotes ()
    {
      // As for footnotes, the three prefixes named in Ignorable must be among those declared on
      // this root.
      Endnotes e = new Endnotes ()
      {
        MCAttributes = new DocumentFormat.OpenXml.MarkupCompatibilityAttributes ()
        {
          Ignorable = "w14 w15 wp14"
        }
      };

      // The same prefix set as the footnotes part, so both notes parts are declared alike.
      e.AddNamespaceDeclaration ("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
      e.AddNamespaceDeclaration ("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
      e.AddNamespaceDeclaration ("o", "urn:schemas-microsoft-com:office:office");
      e.AddNamespaceDeclaration ("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
      e.AddNamespaceDeclaration ("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
      e.AddNamespaceDeclaration ("v", "urn:schemas-microsoft-com:vml");
      e.AddNamespaceDeclaration ("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
      e.AddNamespaceDeclaration ("w10", "urn:schemas-microsoft-com:office:word");
      e.AddNamespaceDeclaration ("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
      e.AddNamespaceDeclaration ("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
      e.AddNamespaceDeclaration ("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
      e.AddNamespaceDeclaration ("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
      e.AddNamespaceDeclaration ("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
      e.AddNamespaceDeclaration ("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
      e.AddNamespaceDeclaration ("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");


      // The separator sits between the body text and the endnotes, and the continuation separator
      // is used where endnotes run onto a further page; endnotes added later need ids other than
      // -1 and 0.
      e.Append
        (
          new Endnote (new Paragraph (new Run (new SeparatorMark ()))) { Type = FootnoteEndnoteValues.Separator, Id = -1 }
        ,
          new Endnote (new Paragraph (new Run (new ContinuationSeparatorMark ()))) { Type = FootnoteEndnoteValues.ContinuationSeparator, Id = 0 }
        );

      return e;
    }

    #endregion GetEndnotes ========================================================================================================================
  }
}
