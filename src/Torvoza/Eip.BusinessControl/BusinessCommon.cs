/*
 * Shared business helpers built on the XML data file through Generic. They show messages, log
 * operations, and look up goods colours, lengths and sizes. They also set size-column captions and
 * tint disabled sizes. For import, they read Excel or delimited text into a table of strings.
 * Lookups match values as text through Generic.Equal. Each data call rereads the file.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NPOI.SS.UserModel;
using Torvoza.Common;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Eip.BusinessControl
{
    /// <summary>
    /// 业务公用方法
    /// </summary>
    public static class BusinessCommon
    {
        private static readonly Color SizeCancelColor = Color.Silver;

        /// <summary>
        /// 提示信息
        /// </summary>
        public static void ShowMessage(string text)
        {
            XtraMessageBox.Show(text, LanguageManager.GetLanguage("", "Tip", "提示"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 记录操作日志（表 OperateLog）
        /// </summary>
        public static void RecordOperateLogData(int billID, string fileName, string moduleName, string operate, string billNo, string remark)
        {
            DataSet data = Generic.LoadData();
            // Values fill the OperateLog columns by position, so this order must match that
            // table's columns. The whole file is then rewritten.
            data.Tables["OperateLog"].Rows.Add(GlobalObject.UserID, DateTime.Now, billID, fileName, moduleName, operate, billNo, remark);
            Generic.SaveData(data);
        }

        /// <summary>
        /// 货品的颜色（ColorID、Color）
        /// </summary>
        public static DataTable GoodsGetColorList(string goodsNo)
        {
            // ToTable(false, ...) keeps only ColorID and Color without removing duplicate pairs.
            return new DataView(Generic.GetTableData("GoodsColor"), Generic.Equal("Goods_No", goodsNo), "", DataViewRowState.CurrentRows).ToTable(false, "ColorID", "Color");
        }

        /// <summary>
        /// 货品的内长，没有货品时为空数组
        /// </summary>
        public static string[] GoodsGetLongList(string goodsNo)
        {
            // Gives Long values in table order; an unknown goods number gives an empty array.
            return Generic.GetTableData("GoodsLong").Select(Generic.Equal("Goods_No", goodsNo)).Select(r => r["Long"].ToString()).ToArray();
        }

        /// <summary>
        /// 尺码列 S1..Sn 的标题设为货品的尺码
        /// </summary>
        /// <param name="gv">表格</param>
        /// <param name="sizes">尺码</param>
        /// <param name="maxSizeCount">尺码列数</param>
        /// <param name="hideNoSizeColumn">隐藏没有尺码的列</param>
        public static void SetGridViewSizeFieldCaption(GridView gv, string[] sizes, int maxSizeCount, bool hideNoSizeColumn)
        {
            // Example: sizes {S, M, L} with maxSizeCount 5 give captions S, M, L, "", "". When
            // hiding is on, S4 and S5 are hidden. Missing columns are skipped.
            for (int i = 1; i <= maxSizeCount; i++)
            {
                GridColumn clm = gv.Columns.ColumnByFieldName("S" + i);
                if (clm == null)
                    continue;
                clm.Caption = i <= sizes.Length ? sizes[i - 1] : "";
                if (hideNoSizeColumn)
                    clm.Visible = i <= sizes.Length;
            }
        }

        /// <summary>
        /// 停用的尺码（货号、颜色、内长、尺码列）着色
        /// </summary>
        public static void GridViewDrawCellByGoodsSizeCancel(GridView gv, DataTable dtGoodsSizeCancel)
        {
            // This runs a filtered Select for every painted cell. The cell's field name is matched
            // against FieldName in the table, so only the disabled size column is tinted. Calling
            // this twice adds a second handler.
            gv.RowCellStyle += (sender, e) =>
            {
                if (dtGoodsSizeCancel.Select(SizeCancelFilter(gv.GetRowCellValue(e.RowHandle, "Goods_no"), gv.GetRowCellValue(e.RowHandle, "ColorID"),
                    gv.GetRowCellValue(e.RowHandle, "Long"), e.Column.FieldName)).Length > 0)
                    e.Appearance.BackColor = SizeCancelColor;
            };
        }

        /// <summary>
        /// 货号改变时，尺码列（横排尺码）的标题改为该货品的尺码
        /// </summary>
        public static void RefreshGridViewTagOnCellValueChangeBySizeHorizontal(GridView gv)
        {
            // Captions are set per column, so they apply to every row, not only the edited one.
            gv.CellValueChanged += (sender, e) =>
            {
                if (string.Equals(e.Column.FieldName, "Goods_No", StringComparison.OrdinalIgnoreCase))
                    SetGridViewSizeFieldCaption(gv, Goods.GetGoodsSizeList(ConvertService.ConvertToString(e.Value)), CacheManager.MaxSizeCount, true);
            };
        }

        /// <summary>
        /// 货品该颜色、内长的尺码是否已停用
        /// </summary>
        /// <param name="size">尺码，如 M</param>
        /// <param name="sizeClass">货品的尺码类别</param>
        public static bool CheckGoodsSizeCancelBySize(string goodsNo, string colorID, string goodsLong, string size, string sizeClass)
        {
            DataSet data = Generic.LoadData();
            // The size is first mapped to its column through DictSize, for example class A size M
            // to FieldName S2. That column is then looked up in GoodsSizeCancelDetail. A size not
            // in the class gives false.
            DataRow drSize = data.Tables["DictSize"].Select(Generic.Equal("Size_Class", sizeClass) + " AND " + Generic.Equal("Size", size)).FirstOrDefault();
            return drSize != null && data.Tables["GoodsSizeCancelDetail"].Select(SizeCancelFilter(goodsNo, colorID, goodsLong, drSize["FieldName"])).Length > 0;
        }

        /// <summary>
        /// 停用尺码表（GoodsSizeCancelDetail）的筛选条件
        /// </summary>
        private static string SizeCancelFilter(object goodsNo, object colorID, object goodsLong, object fieldName)
        {
            return Generic.Equal("Goods_No", goodsNo) + " AND " + Generic.Equal("ColorID", colorID) + " AND " + Generic.Equal("Long", goodsLong) + " AND " + Generic.Equal("FieldName", fieldName);
        }

        /// <summary>
        /// 读取 Excel 的第一个工作表，第一行是字段名，没有读到数据时为 null
        /// </summary>
        public static DataTable GetSheetData(string fileName, string format)
        {
            IWorkbook workbook;
            using (FileStream fs = File.OpenRead(fileName))
            {
                // The workbook is built inside the using block and the file is then closed.
                // WorkbookFactory tells .xls from .xlsx by the content.
                workbook = WorkbookFactory.Create(fs);
            }
            ISheet sheet = workbook.GetSheetAt(0);
            // The header is the first existing row, not necessarily row 0. A sheet with no rows
            // gives null.
            IRow headerRow = sheet.GetRow(sheet.FirstRowNum);
            if (headerRow == null)
                return null;
            DataFormatter formatter = new DataFormatter();
            DataTable dt = new DataTable();
            // LastCellNum is one past the last cell index. Blank header names get default names
            // such as Column1, while a repeated name makes Columns.Add throw.
            for (int i = 0; i < headerRow.LastCellNum; i++)
                dt.Columns.Add(formatter.FormatCellValue(headerRow.GetCell(i)).Trim());
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                    continue;
                string[] values = dt.Columns.Cast<DataColumn>().Select(c => formatter.FormatCellValue(row.GetCell(c.Ordinal)).Trim()).ToArray();
                // Rows that are all blank after trimming are dropped. A header with no data rows
                // gives an empty table, not null.
                if (values.Any(v => v != ""))
                    dt.Rows.Add(values);
            }
            return dt;
        }

        /// <summary>
        /// 读取文本文件，第一行是字段名，format 为列分隔符，没有读到数据时为 null
        /// </summary>
        public static DataTable GetTxtData(string fileName, string format)
        {
            // Blank lines are dropped first, so the header is the first non-blank line.
            string[] lines = File.ReadAllLines(fileName).Where(l => l.Trim() != "").ToArray();
            if (lines.Length == 0)
                return null;
            DataTable dt = new DataTable();
            foreach (string name in lines[0].Split(new[] { format }, StringSplitOptions.None))
                dt.Columns.Add(name.Trim());
            foreach (string line in lines.Skip(1))
            {
                string[] values = line.Split(new[] { format }, StringSplitOptions.None).Select(v => v.Trim()).ToArray();
                // Extra fields are cut to the column count, and a short line fills only the
                // leading columns. Example with separator "," and header a,b: "1, 2 ,3" gives a=1
                // and b=2.
                dt.Rows.Add(values.Take(dt.Columns.Count).ToArray());
            }
            return dt;
        }
    }
}
