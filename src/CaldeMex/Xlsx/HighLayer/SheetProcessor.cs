/*
 * Fills a sheet's template tables with data from the workbook context and stretches the charts
 * that plot them. ProcessSheet passes each table of the sheet to ProcessTable. ProcessTable reads
 * data-source names from string cells below the header row, hands the matching TableDataItem to a
 * TableCellWriter, moves the table's bottom edge down and extends the linked charts.
 * GetParametersMap separately walks every string cell and reports where named data items sit and
 * how large their tables are. The sheet comes from the constructor, while the data context and
 * chart list are set through the setters and must be in place before these methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeMex.Xlsx.Data;
using CaldeMex.Xlsx.LowLayer.DOM;

namespace CaldeMex.Xlsx.HighLayer
{
    public class SheetProcessor
    {
        /// <summary>
        /// Tables
        /// </summary>
        List<Table> tables;
        /// <summary>
        /// Charts
        /// </summary>
        List<Chart> charts;
        /// <summary>
        /// Workbook relationships <see cref="StringLookup"/>
        /// </summary>
        StringLookup workbookRelationships;
        /// <summary>
        /// Workbook context <see cref="WorkbookContext"/>
        /// </summary>
        WorkbookContext dataContext;
        /// <summary>
        /// Sheet object
        /// </summary>
        Sheet sheet;

        /// <summary>
        /// Create new <see cref="SheetProcessor"/>
        /// </summary>
        /// <param name="sheet"><see cref="Sheet"/></param>
        public SheetProcessor(Sheet sheet)
        {
            this.sheet = sheet;
        }

        #region Get\Set methods

        internal List<Table> GetTables()
        {
            return this.tables;
        }

        internal void SetTables(List<Table> value)
        {
            this.tables = value;
        }

        internal List<Chart> GetCharts()
        {
            return this.charts;
        }

        internal void SetCharts(List<Chart> value)
        {
            this.charts = value;
        }

        internal StringLookup GetWorkbookRelationships()
        {
            return this.workbookRelationships;
        }

        internal void SetWorkbookRelationships(StringLookup value)
        {
            this.workbookRelationships = value;
        }

        internal WorkbookContext GetDataContext()
        {
            return this.dataContext;
        }

        internal void SetDataContext(WorkbookContext value)
        {
            this.dataContext = value;
        }

        internal Sheet GetSheet()
        {
            return this.sheet;
        }

        internal void SetSheet(Sheet value)
        {
            this.sheet = value;
        }
        #endregion

        #region Table coordinates retrieving

        /// <summary>
        /// Generate new <see cref="TableCoordinate"/> from specified <see cref="Cell"/>
        /// </summary>
        /// <param name="currentParameter"><see cref="Cell"/></param>
        /// <returns><see cref="TableCoordinate"/></returns>
        private TableCoordinate GetTableCoordinates(Cell currentParameter)
        {
            // The cell's Value is an index into the shared strings. The text found there is parsed
            // into names, and the first name whose entry in the current source is a TableDataItem
            // is chosen.
            DataItemName parameterName = DataItemName.ParseLine(GetDataContext().GetSharedStrings()[(int)currentParameter.Value]).FirstOrDefault(p => GetDataContext().GetCurrentSource()[p] is TableDataItem);

            if (parameterName == null)
            {
                // None of the names is a table, so this is a 1 by 1 coordinate named after the
                // first parsed name. First() succeeds because GetParametersMap only passes cells
                // whose text parses to at least one name.
                return new TableCoordinate() { Row = currentParameter.Point.Row, Column = currentParameter.Point.Column, Cell = currentParameter, Name = DataItemName.ParseLine(GetDataContext().GetSharedStrings()[(int)currentParameter.Value]).First(), Height = 1, Width = 1 };
            }
            else
            {
                TableDataItem table = GetDataContext().GetCurrentSource()[parameterName] as TableDataItem;

                if (table.Rows.Count == 0)
                {
                    // An empty table still occupies one cell.
                    return new TableCoordinate() { Row = currentParameter.Point.Row, Column = currentParameter.Point.Column, Cell = currentParameter, Name = parameterName, Height = 1, Width = 1 };
                }
                else
                {
                    // Height counts data rows and Width counts the keys of the first row. For
                    // example, 3 rows of 4 keys give a 3 by 4 coordinate.
                    return new TableCoordinate() { Row = currentParameter.Point.Row, Column = currentParameter.Point.Column, Cell = currentParameter, Height = table.Rows.Count, Name = parameterName, Width = table.Rows[0].Keys.Count, };
                }
            }
        }

        /// <summary>
        /// Generate list of tables coordinates from all cells of type <see cref="Cell.Type"/> == <see cref="CellType.String"/>
        /// </summary>
        /// <returns> <see cref="List{T}"/> of <see cref="TableCoordinate"/></returns>
        public List<TableCoordinate> GetParametersMap()
        {
            List<TableCoordinate> map = new List<TableCoordinate>();

            foreach (Row row in GetSheet().Rows)
            {
                foreach (Cell cell in row.Cells)
                {
                    // Only string cells whose shared text yields at least one name are kept, which
                    // is the guarantee GetTableCoordinates relies on.
                    if (cell.Type == CellType.String && DataItemName.ParseLine(GetDataContext().GetSharedStrings()[(int)cell.Value]).Count() > 0)
                    {
                        map.Add(this.GetTableCoordinates(cell));
                    }
                }
            }

            return map;
        }

        #endregion

        #region Sheet processing
        /// <summary>
        /// Process all tables of sheet
        /// </summary>
        public void ProcessSheet()
        {
            // Iterates the sheet's own Tables collection, not the list held by the tables field.
            foreach (Table table in GetSheet().Tables)
            {
                this.ProcessTable(table);
            }
        }
        /// <summary>
        /// Find charts from report that connected with specified <see cref="Table"/>
        /// </summary>
        /// <param name="table">Specified <see cref="Table"/></param>
        /// <returns><see cref="List{T}"/> of <see cref="Chart"/></returns>
        public List<Chart> MatchCharts(Table table)
        {
            return this.GetCharts().Where(chart => chart.Match(table, table.TopLeft, table.BottomRight)).ToList();
        }
        /// <summary>
        /// Process specified <see cref="Table"/> (adjust for new data and add table rows)
        /// </summary>
        /// <param name="table"></param>
        public void ProcessTable(Table table)
        {
            // Charts are matched against the table's original corners before BottomRight is moved
            // below, so the match sees the template range.
            List<Chart> chartsForTable = this.MatchCharts(table);

            // Starts one row below TopLeft, skipping the header row, and includes the BottomRight
            // row and column.
            for (int row = table.TopLeft.Row + 1; row < table.BottomRight.Row + 1; row++)
            {
                for (int col = table.TopLeft.Column; col < table.BottomRight.Column + 1; col++)
                {

                    if (GetSheet()[row, col] != null && GetSheet()[row, col].Type == CellType.String)
                    {
                        List<DataItemName> tableNames = DataItemName.ParseLine(GetDataContext().GetSharedStrings()[(int)GetSheet()[row][col].Value]).ToList();

                        if (tableNames.Count() > 0)
                        {
                            // Only names with a namespace count, and the first such name in the
                            // cell is used.
                            if (tableNames.Any(n => !String.IsNullOrEmpty(n.Namespace)))
                            {
                                DataItemName dataSourceId = tableNames.First(n => !String.IsNullOrEmpty(n.Namespace));

                                // The first namespaced name found, scanning row by row and left to
                                // right, sets the data source. Later cells with another namespace
                                // do not change it but still name their column.
                                if (String.IsNullOrEmpty(table.DataSourceId))
                                {
                                    table.DataSourceId = dataSourceId.Namespace;
                                }

                                // The column index is an offset within the table: a table starting
                                // at column 2 with a cell in column 4 writes Columns[2].
                                table.Columns[col - table.TopLeft.Column].InternalName = dataSourceId.Name;
                            }
                        }
                    }
                }
            }

            // Without a data source, or with no matching entry in the current source, the table
            // and its charts are left unchanged.
            if (String.IsNullOrEmpty(table.DataSourceId))
            {
                return;
            }

            if (!GetDataContext().GetCurrentSource().Keys.Contains((DataItemName)table.DataSourceId))
            {
                return;
            }

            TableDataItem dataItem = GetDataContext().GetCurrentSource()[(DataItemName)table.DataSourceId] as TableDataItem;

            TableCellWriter writer = new TableCellWriter(GetSheet(), table, GetDataContext());
            writer.Extend(dataItem);

            // The bottom edge moves down by the row count minus one. With a bottom row of 5, 4
            // data rows give 8, 1 row leaves it at 5, and 0 rows give 4.
            table.BottomRight = new XlsxPoint() { Row = table.BottomRight.Row + dataItem.Rows.Count - 1 /* Row count */, Column = table.BottomRight.Column };

            // Charts are extended only after BottomRight is updated, so they read the grown range.
            chartsForTable.ForEach(c => c.Extend(table));
        }
        #endregion
    }
}
