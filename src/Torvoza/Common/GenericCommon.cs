/*
 * Helpers over DataTables and DevExpress grid views. They check for rows, take the first matching
 * row, set localized column captions, and look for a duplicate grid row by comparing cell values
 * as text.
 */
using System.Data;
using System.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Eip;

namespace Torvoza.Common
{
    /// <summary>
    /// 通用方法
    /// </summary>
    public static class GenericCommon
    {
        /// <summary>
        /// 表是否有数据行
        /// </summary>
        public static bool IsHasRow(DataTable dt)
        {
            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>
        /// 按条件取表中的第一行，没有时为 null
        /// </summary>
        public static DataRow GetDataRowByDataTableSelect(DataTable dt, string filter)
        {
            // A null table gives null instead of throwing, and no match gives null through
            // FirstOrDefault.
            return dt == null ? null : dt.Select(filter).FirstOrDefault();
        }

        /// <summary>
        /// 设置表格列标题
        /// </summary>
        /// <param name="gv">表格</param>
        /// <param name="section">多语言的节</param>
        /// <param name="fieldNames">字段</param>
        /// <param name="captions">标题</param>
        public static void GridViewSetCaption(GridView gv, string section, string[] fieldNames, string[] captions)
        {
            // fieldNames and captions are paired by index, so captions must be at least as long as
            // fieldNames. Fields with no grid column are skipped.
            for (int i = 0; i < fieldNames.Length; i++)
            {
                GridColumn clm = gv.Columns.ColumnByFieldName(fieldNames[i]);
                if (clm != null)
                    clm.Caption = LanguageManager.GetLanguage(section, fieldNames[i], captions[i]);
            }
        }

        /// <summary>
        /// 检查表格中除当前行外是否有字段值都相同的行
        /// </summary>
        /// <returns>相同行的行号，没有时为 -1</returns>
        public static int GridViewCheckRecordExist(string[] fieldNames, object[] values, GridView gv)
        {
            // Cells are compared as text, so null, DBNull and "" count as equal and 1 matches "1".
            // The focused row is skipped so a row is not reported as its own duplicate. Example:
            // with field Goods_No and value "G1", rows 0 "G1" and focused row 1 "G1" give 0.
            for (int row = 0; row < gv.RowCount; row++)
            {
                if (row != gv.FocusedRowHandle &&
                    fieldNames.Select((f, i) => ConvertService.ConvertToString(gv.GetRowCellValue(row, f)) == ConvertService.ConvertToString(values[i])).All(same => same))
                {
                    return row;
                }
            }
            return -1;
        }
    }
}
