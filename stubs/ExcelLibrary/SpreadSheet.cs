// Small replacement for the ExcelLibrary spreadsheet writer (namespace ExcelLibrary.SpreadSheet), holding
// what GameSound.cs ExcelExport calls. The cells, column widths and row heights are kept here; Save hands
// them on to the NPOI package, which writes a real .xls (BIFF8) file.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelLibrary.SpreadSheet
{
    public class Workbook
    {
        public List<Worksheet> Worksheets = new List<Worksheet>();

        public void Save( string file )
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            foreach ( Worksheet worksheet in Worksheets )
            {
                ISheet sheet = workbook.CreateSheet( worksheet.Name );
                foreach ( KeyValuePair<int, Row> rowEntry in worksheet.Cells.Rows )
                {
                    IRow row = sheet.CreateRow( rowEntry.Key );
                    if ( rowEntry.Value.Height > 0 )
                        row.Height = (short)rowEntry.Value.Height;
                    foreach ( KeyValuePair<int, Cell> cellEntry in rowEntry.Value.Cells )
                        row.CreateCell( cellEntry.Key ).SetCellValue( cellEntry.Value.Value == null ? "" : cellEntry.Value.Value.ToString() );
                }
                foreach ( KeyValuePair<ushort, ushort> width in worksheet.Cells.ColumnWidth.Widths )
                    sheet.SetColumnWidth( width.Key, width.Value );
            }
            using ( FileStream stream = new FileStream( file, FileMode.Create, FileAccess.Write ) )
                workbook.Write( stream );
        }
    }

    public class Worksheet
    {
        public string Name;
        public CellCollection Cells = new CellCollection();

        public Worksheet( string name )
        {
            this.Name = name;
        }
    }

    public class Cell
    {
        public object Value;

        public Cell( object value )
        {
            this.Value = value;
        }
    }

    public class Row
    {
        /// <summary>
        /// Height in twips (1/20 point), as the .xls row record keeps it.
        /// </summary>
        public ushort Height;
        public SortedDictionary<int, Cell> Cells = new SortedDictionary<int, Cell>();
    }

    public class ColumnWidth
    {
        /// <summary>
        /// Widths in 1/256 of a character, as the .xls column record keeps them.
        /// </summary>
        public SortedDictionary<ushort, ushort> Widths = new SortedDictionary<ushort, ushort>();

        public ushort this[ushort column]
        {
            set { Widths[column] = value; }
        }
    }

    public class CellCollection
    {
        public SortedDictionary<int, Row> Rows = new SortedDictionary<int, Row>();
        public ColumnWidth ColumnWidth = new ColumnWidth();

        public Cell this[int row, int column]
        {
            set
            {
                Row r;
                if ( !Rows.TryGetValue( row, out r ) )
                {
                    r = new Row();
                    Rows[row] = r;
                }
                r.Cells[column] = value;
            }
        }
    }
}
