/*
 * Reads and writes the SortingRulesDetail table of the data file, and returns the disabled-size
 * table along with it.
 */
using System.Data;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 渠道分货规则(按明细)：表 SortingRulesDetail
    /// </summary>
    public static class SortingRulesDetail
    {
        /// <summary>
        /// 全部分货规则（第一张表），另带停用尺码表 GoodsSizeCancelDetail
        /// </summary>
        public static DataSet SelectAll()
        {
            DataSet data = Generic.LoadData();
            DataSet set = new DataSet();
            // Copy is needed because a DataTable can belong to only one DataSet. Rules are table 0
            // and disabled sizes are table 1.
            set.Tables.Add(data.Tables["SortingRulesDetail"].Copy());
            set.Tables.Add(data.Tables["GoodsSizeCancelDetail"].Copy());
            return set;
        }

        /// <summary>
        /// 保存分货规则：set 的第一张表是完整的规则列表，已删除的行不保存
        /// </summary>
        public static void Save(DataSet set, string userId)
        {
            DataSet data = Generic.LoadData();
            DataTable dtRules = data.Tables["SortingRulesDetail"];
            // The stored table is cleared and refilled, so set.Tables[0] must hold every rule.
            // Rules missing from it vanish from the file.
            dtRules.Clear();
            foreach (DataRow dr in set.Tables[0].Rows)
            {
                if (dr.RowState != DataRowState.Deleted)
                    dtRules.ImportRow(dr);
            }
            Generic.SaveData(data);
        }
    }
}
