// Stand-in for Microsoft Word through Microsoft.Office.Interop.Word (host program): documents keep the paragraphs, tables and pictures written to them and save them as plain text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        Documents Documents { get; }
        void Quit();
    }

    public class Application : _Application
    {
        public Documents Documents { get; } = new Documents();

        /// <summary>Closes every open document.</summary>
        public void Quit()
        {
            // Word's Quit also ends the Word process and can prompt to save; here only the list of
            // open documents is emptied.
            foreach (Document document in Documents.OpenDocuments.ToList()) document.Close();
        }
    }

    public class Documents
    {
        internal readonly List<Document> OpenDocuments = new List<Document>();

        public Document Add()
        {
            var document = new Document(this);
            OpenDocuments.Add(document);
            return document;
        }
    }

    /// <summary>A run of blocks (paragraphs, tables, pictures): the body of a document, a header or a footer.</summary>
    internal class Story
    {
        internal readonly List<object> Blocks = new List<object>();

        internal Story() { Range = new Range(this, null); }

        internal Range Range { get; }

        internal void InsertAfter(object anchor, object block)
        {
            int index = anchor == null ? -1 : Blocks.IndexOf(anchor);
            if (index < 0) Blocks.Add(block); else Blocks.Insert(index + 1, block);
        }

        internal Paragraph LastParagraph()
        {
            if (!(Blocks.LastOrDefault() is Paragraph last)) { last = new Paragraph(this); Blocks.Add(last); }
            return last;
        }

        internal string Text => string.Join(Environment.NewLine, Blocks.Select(block =>
            block is Paragraph p ? p.Range.Text :
            block is Table t ? t.Text :
            "[picture " + ((InlineShape)block).FileName + "]"));
    }

    public class Document
    {
        private readonly Documents owner;
        internal readonly Story Body = new Story();

        internal Document(Documents owner)
        {
            this.owner = owner;
            Sections = new Sections();
        }

        public Range Content => Body.Range;
        public Words Words => new Words(Body);
        public Tables Tables => new Tables(Body);
        public InlineShapes InlineShapes => new InlineShapes(Body);
        public Sections Sections { get; }

        /// <summary>The headers, body and footers as plain text.</summary>
        public string Text
        {
            get
            {
                var parts = new List<string>();
                foreach (Section s in Sections) parts.Add(s.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Text);
                parts.Add(Body.Text);
                foreach (Section s in Sections) parts.Add(s.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Text);
                return string.Join(Environment.NewLine, parts.Where(p => p.Length > 0));
            }
        }

        /// <summary>
        /// Word saves in the given FileFormat; this stub ignores it and writes the plain text of
        /// Text whatever the format.
        /// </summary>
        public void SaveAs2(string FileName, WdSaveFormat FileFormat = WdSaveFormat.wdFormatDocument) => File.WriteAllText(FileName, Text);

        /// <summary>Writes the document's text to OutputFileName; like Word, ".pdf" is added to a name without extension.</summary>
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport = false,
            WdExportOptimizeFor OptimizeFor = WdExportOptimizeFor.wdExportOptimizeForPrint, WdExportRange Range = WdExportRange.wdExportAllDocument,
            int From = 1, int To = 1, WdExportItem Item = WdExportItem.wdExportDocumentContent, bool IncludeDocProps = false, bool KeepIRM = true,
            WdExportCreateBookmarks CreateBookmarks = WdExportCreateBookmarks.wdExportCreateNoBookmarks, bool DocStructureTags = true,
            bool BitmapMissingFonts = true, bool UseISO19005_1 = false)
        {
            if (!Path.HasExtension(OutputFileName)) OutputFileName += ExportFormat == WdExportFormat.wdExportFormatPDF ? ".pdf" : ".xps";
            // Word writes a real PDF or XPS file here; this stub writes the same plain text as
            // SaveAs2 and ignores every option after ExportFormat.
            File.WriteAllText(OutputFileName, Text);
        }

        public void Close() => owner.OpenDocuments.Remove(this);
    }

    public class Range
    {
        private readonly Story story;
        private readonly object owner;
        private string text = "";

        /// <param name="owner">The paragraph or cell this range is; null for the whole story.</param>
        internal Range(Story story, object owner) { this.story = story; this.owner = owner; }

        /// <summary>
        /// Font and paragraph settings are kept but change neither Text nor any saved output,
        /// unlike Word, where they format the text.
        /// </summary>
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public Paragraphs Paragraphs => new Paragraphs(story);
        /// <summary>Set when AutoFormat was asked for; Word's automatic formatting is not modelled.</summary>
        public bool AutoFormatted { get; private set; }

        public string Text
        {
            // In Word a paragraph's text ends in a paragraph mark (\r) and a cell's in \r\a, and a
            // story's paragraphs are separated by \r; here a paragraph or cell gives only its own
            // text, and a story joins its blocks with Environment.NewLine.
            get => owner == null ? story.Text : text;
            set
            {
                if (owner != null) { text = value ?? ""; return; }
                story.Blocks.Clear();
                story.LastParagraph().Range.Text = value;
            }
        }

        public void InsertBefore(string Text) => this.Text = Text + this.Text;

        public void InsertParagraphAfter() => story.InsertAfter(owner ?? story.Blocks.LastOrDefault(), new Paragraph(story));

        public void InsertBreak(WdBreakType Type)
        {
            Range target = owner == null ? story.LastParagraph().Range : this;
            // Word replaces a range that is not collapsed with the break; this stub appends the
            // break character to the range's text.
            target.Text += Type == WdBreakType.wdPageBreak ? "\f" : "\v";
        }

        /// <summary>Inserts the file's text into this range.</summary>
        public void InsertFile(string FileName)
        {
            Range target = owner == null ? story.LastParagraph().Range : this;
            // Word inserts the file as a document through its converters; this stub appends the
            // file's raw characters.
            target.Text += File.ReadAllText(FileName);
        }

        public void AutoFormat() => AutoFormatted = true;

        internal Story Story => story;
        internal object Owner => owner;
    }

    public class Font
    {
        public int Bold { get; set; }
        public int AllCaps { get; set; }
        public float Size { get; set; } = 11;
        public WdColor Color { get; set; } = WdColor.wdColorAutomatic;
        public WdColorIndex ColorIndex { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
        public float SpaceAfter { get; set; }
    }

    public class Paragraph
    {
        internal Paragraph(Story story) { Range = new Range(story, this); }
        public Range Range { get; }
        public ParagraphFormat Format => Range.ParagraphFormat;
    }

    public class Paragraphs
    {
        private readonly Story story;
        internal Paragraphs(Story story) { this.story = story; }

        /// <summary>Adds an empty paragraph after the given range, or at the end.</summary>
        public Paragraph Add(object Range = null)
        {
            var paragraph = new Paragraph(story);
            // Word adds the new paragraph before the given range; this stub puts it after the
            // range's paragraph, or at the end when the range is not a paragraph.
            story.InsertAfter((Range as Range)?.Owner, paragraph);
            return paragraph;
        }
    }

    public class Words
    {
        private readonly Story story;
        internal Words(Story story) { this.story = story; }
        /// <summary>
        /// Word gives the last word here; this stub gives the whole last paragraph, adding an empty
        /// one when the story ends in a table or picture.
        /// </summary>
        public Range Last => story.LastParagraph().Range;
    }

    public class Borders
    {
        public WdLineStyle OutsideLineStyle { get; set; }
        public WdLineStyle InsideLineStyle { get; set; }
    }

    public class Cell
    {
        internal Cell(Story story) { Range = new Range(story, this); }
        public Range Range { get; }
    }

    public class Table
    {
        private readonly Cell[,] cells;

        internal Table(Story story, int rows, int columns)
        {
            cells = new Cell[rows, columns];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++) cells[r, c] = new Cell(story);
        }

        public Borders Borders { get; } = new Borders();
        public WdAutoFitBehavior AutoFit { get; private set; }

        /// <summary>Cell at a 1-based row and column.</summary>
        public Cell Cell(int Row, int Column) => cells[Row - 1, Column - 1];

        public void AutoFitBehavior(WdAutoFitBehavior Behavior) => AutoFit = Behavior;

        internal string Text => string.Join(Environment.NewLine, Enumerable.Range(0, cells.GetLength(0)).Select(r =>
            string.Join("\t", Enumerable.Range(0, cells.GetLength(1)).Select(c => cells[r, c].Range.Text))));
    }

    public class Tables
    {
        private readonly Story story;
        internal Tables(Story story) { this.story = story; }

        /// <summary>Adds a table after the range; a header or footer range puts the table there.</summary>
        public Table Add(Range Range, int NumRows, int NumColumns, object DefaultTableBehavior = null, object AutoFitBehavior = null)
        {
            Story target = Range?.Story ?? story;
            var table = new Table(target, NumRows, NumColumns);
            // Word puts the table in place of a range that is not collapsed; this stub adds it
            // after the range's paragraph, or at the end of the story.
            target.InsertAfter(Range?.Owner, table);
            return table;
        }
    }

    public class InlineShape
    {
        internal InlineShape(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    public class InlineShapes
    {
        private readonly Story story;
        internal InlineShapes(Story story) { this.story = story; }

        public InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null)
        {
            // A missing picture file gives FileNotFoundException in this stub, whereas Word raises
            // a COMException.
            if (!File.Exists(FileName)) throw new FileNotFoundException("Picture not found", FileName);
            var shape = new InlineShape(FileName);
            story.InsertAfter((Range as Range)?.Owner, shape);
            return shape;
        }
    }

    public class Shape
    {
        public string FileName { get; internal set; }
        public float Left { get; internal set; }
        public float Top { get; internal set; }
        public float Width { get; internal set; }
        public float Height { get; internal set; }
    }

    public class Shapes : IEnumerable<Shape>
    {
        private readonly List<Shape> shapes = new List<Shape>();

        public Shape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Left, object Top, object Width, object Height)
        {
            if (!File.Exists(FileName)) throw new FileNotFoundException("Picture not found", FileName);
            var shape = new Shape { FileName = FileName, Left = Convert.ToSingle(Left), Top = Convert.ToSingle(Top), Width = Convert.ToSingle(Width), Height = Convert.ToSingle(Height) };
            shapes.Add(shape);
            return shape;
        }

        public IEnumerator<Shape> GetEnumerator() => shapes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class HeaderFooter
    {
        private readonly Story story = new Story();
        public Range Range => story.Range;
        public Shapes Shapes { get; } = new Shapes();

        internal string Text => string.Join(Environment.NewLine, Shapes.Select(s => "[picture " + s.FileName + "]").Concat(new[] { story.Text }).Where(t => t.Length > 0));
    }

    public class HeadersFooters
    {
        private readonly Dictionary<WdHeaderFooterIndex, HeaderFooter> items = new Dictionary<WdHeaderFooterIndex, HeaderFooter>();

        public HeaderFooter this[WdHeaderFooterIndex Index]
        {
            get
            {
                if (!items.TryGetValue(Index, out HeaderFooter item)) items[Index] = item = new HeaderFooter();
                return item;
            }
        }
    }

    public class Section
    {
        public HeadersFooters Headers { get; } = new HeadersFooters();
        public HeadersFooters Footers { get; } = new HeadersFooters();
    }

    /// <summary>A new document has one section.</summary>
    public class Sections : IEnumerable<Section>
    {
        private readonly List<Section> sections = new List<Section> { new Section() };
        public IEnumerator<Section> GetEnumerator() => sections.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
