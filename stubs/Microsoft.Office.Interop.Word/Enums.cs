// Stand-in for the enumerations of Microsoft.Office.Interop.Word (Microsoft Word, host program), with Word's values.
namespace Microsoft.Office.Interop.Word
{
    public enum WdColor { wdColorAutomatic = -16777216, wdColorBlack = 0, wdColorRed = 255, wdColorSkyBlue = 16763904 }
    public enum WdColorIndex { wdAuto = 0, wdBlack = 1, wdBlue = 2, wdDarkRed = 13 }
    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2, wdAlignParagraphJustify = 3, wdAlignParagraphDistribute = 4 }
    /// <summary>
    /// Only the line and page breaks are declared here, whereas Word also has section and column
    /// break values.
    /// </summary>
    public enum WdBreakType { wdLineBreak = 6, wdPageBreak = 7 }
    public enum WdLineStyle { wdLineStyleNone = 0, wdLineStyleSingle = 1, wdLineStyleDouble = 7 }
    public enum WdAutoFitBehavior { wdAutoFitFixed = 0, wdAutoFitContent = 1, wdAutoFitWindow = 2 }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary = 1, wdHeaderFooterFirstPage = 2, wdHeaderFooterEvenPages = 3 }
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatText = 2, wdFormatXMLDocument = 12, wdFormatPDF = 17 }
    public enum WdExportFormat { wdExportFormatPDF = 17, wdExportFormatXPS = 18 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0, wdExportOptimizeForOnScreen = 1 }
    public enum WdExportRange { wdExportAllDocument = 0, wdExportSelection = 1, wdExportCurrentPage = 2, wdExportFromTo = 3 }
    public enum WdExportItem { wdExportDocumentContent = 0, wdExportDocumentWithMarkup = 7 }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks = 0, wdExportCreateHeadingBookmarks = 1, wdExportCreateWordBookmarks = 2 }
}
