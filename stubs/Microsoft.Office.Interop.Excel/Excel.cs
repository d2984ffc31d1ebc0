// Stand-in for Microsoft Excel through Microsoft.Office.Interop.Excel (host program): workbooks keep the cells they are given and save them as tab-separated text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlOpenXMLWorkbook = 51 }
    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }

    public interface Application
    {
        Workbooks Workbooks { get; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>Closes every open workbook.</summary>
        public void Quit()
        {
            foreach (Workbook book in Workbooks.OpenBooks.ToList()) book.Close();
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> OpenBooks = new List<Workbook>();

        /// <summary>Opens a file as a workbook; each HTML table row becomes a row of cells, any other file one row per line.</summary>
        public Workbook Open(string Filename)
        {
            string text = File.ReadAllText(Filename);
            var rows = new List<List<string>>();
            MatchCollection htmlRows = Regex.Matches(text, @"<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (htmlRows.Count > 0)
            {
                foreach (Match row in htmlRows)
                    rows.Add(Regex.Matches(row.Groups[1].Value, @"<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline | RegexOptions.IgnoreCase)
                        .Cast<Match>().Select(cell => WebUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[^>]+>", "")).Trim()).ToList());
            }
            else
            {
                rows.AddRange(File.ReadAllLines(Filename).Select(line => line.Split('\t').ToList()));
            }
            var book = new Workbook(this, rows);
            OpenBooks.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        private readonly Workbooks owner;
        internal Workbook(Workbooks owner, List<List<string>> cells) { this.owner = owner; Cells = cells; }

        /// <summary>Rows of cell texts.</summary>
        public List<List<string>> Cells { get; }

        public void SaveAs(string Filename, XlFileFormat FileFormat, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange)
        {
            File.WriteAllLines(Filename, Cells.Select(row => string.Join("\t", row)));
        }

        public void Close() => owner.OpenBooks.Remove(this);
    }
}
