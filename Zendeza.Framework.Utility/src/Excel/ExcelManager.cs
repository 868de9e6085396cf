/*
 * Builds the workbook in one pass: a workbook part and one worksheet part, linked by relationship
 * ID to a single sheet entry. Rows are then appended to the sheet data in order, and the workbook
 * is saved before the document is disposed.
 */
using System.Data;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Zendeza.Framework.Utility.Excel
{
    /// <summary>
    /// Writes a table to an .xlsx workbook: one sheet named after the table, a header row of the column names,
    /// then one row per table row (numbers as numbers, everything else as text).
    /// </summary>
    public static class ExcelManager
    {
        public static void CreateExcelDocument(DataTable table, string filePath)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);

                // Excel limits sheet names to 31 characters, hence the cut; an unnamed table gets
                // Sheet1.
                var sheetName = string.IsNullOrEmpty(table.TableName) ? "Sheet1" : table.TableName;
                workbookPart.Workbook.AppendChild(new Sheets()).Append(new Sheet
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = sheetName.Length > 31 ? sheetName.Substring(0, 31) : sheetName
                });

                sheetData.Append(new Row(table.Columns.Cast<DataColumn>().Select(c => TextCell(c.ColumnName))));
                foreach (DataRow row in table.Rows)
                {
                    // ItemArray follows column order, so each cell lines up under its header; the
                    // cells carry no reference and take their position from order.
                    sheetData.Append(new Row(row.ItemArray.Select(ValueCell)));
                }

                workbookPart.Workbook.Save();
            }
        }

        private static Cell TextCell(string text)
        {
            // An inline string keeps the text in the cell itself, so no shared string table part
            // is needed.
            return new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(text ?? string.Empty)) };
        }

        private static Cell ValueCell(object value)
        {
            switch (value)
            {
                case int _:
                case long _:
                case short _:
                case double _:
                case float _:
                case decimal _:
                    // Invariant culture keeps a dot as the decimal separator, so 1.5 is written as
                    // 1.5 under any current culture.
                    return new Cell { DataType = CellValues.Number, CellValue = new CellValue(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)) };
                default:
                    // Other types, such as bool, byte or DateTime, become text through ToString in
                    // the current culture, and null and DBNull become empty text.
                    return TextCell(value == null || value == System.DBNull.Value ? string.Empty : value.ToString());
            }
        }
    }
}
