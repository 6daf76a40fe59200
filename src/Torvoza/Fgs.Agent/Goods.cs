/*
 * Goods lookups over the Goods, GoodsColor, GoodsLong and DictSize tables, matched by goods number
 * as text. Access to a goods item is granted by the user's brand rights.
 */
using System.Data;
using System.Linq;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 货品：Goods、GoodsColor、GoodsLong，按品牌的权限（UserRight 中 Module = 'Brand'）
    /// </summary>
    public static class Goods
    {
        /// <summary>
        /// 按货号查询货品
        /// </summary>
        /// <param name="goodsNo">货号</param>
        /// <param name="filter">附加条件，可为 null</param>
        /// <param name="fields">返回的字段，逗号分隔</param>
        public static DataTable Select(string goodsNo, string filter, string fields)
        {
            // The extra filter is wrapped in parentheses, so "Brand='X' OR Brand='Y'" still
            // applies only within this goods number.
            string where = Generic.Equal("Goods_No", goodsNo) + (string.IsNullOrEmpty(filter) ? "" : " AND (" + filter + ")");
            return new DataView(Generic.GetTableData("Goods"), where, "", DataViewRowState.CurrentRows).ToTable(false, fields.Split(','));
        }

        /// <summary>
        /// 查询用户有权限的货品及其颜色、内长（表 Goods、GoodsColor、GoodsLong），没有权限时各表为空
        /// </summary>
        public static DataSet SelectDataByRight(string userId, string goodsNo)
        {
            DataSet data = Generic.LoadData();
            DataTable dtRight = data.Tables["UserRight"];
            string where = Generic.Equal("Goods_No", goodsNo);
            // Access needs any Goods row with this number whose Brand the user holds as a
            // UserRight row with Module 'Brand'. An unknown number gives no access.
            bool hasRight = data.Tables["Goods"].Select(where)
                .Any(g => dtRight.Select(Generic.Equal("UserID", userId) + " AND Module = 'Brand' AND " + Generic.Equal("[Right]", g["Brand"])).Length > 0);
            DataSet set = new DataSet();
            foreach (string tableName in new[] { "Goods", "GoodsColor", "GoodsLong" })
            {
                // Clone copies the structure and name without rows, so the result always has all
                // three tables, left empty without access.
                DataTable dt = data.Tables[tableName].Clone();
                if (hasRight)
                    data.Tables[tableName].Select(where).ToList().ForEach(dt.ImportRow);
                set.Tables.Add(dt);
            }
            return set;
        }

        /// <summary>
        /// 货品尺码类别的尺码，按尺码列 S1..Sn 的顺序
        /// </summary>
        public static string[] GetGoodsSizeList(string goodsNo)
        {
            DataSet data = Generic.LoadData();
            DataRow goods = data.Tables["Goods"].Select(Generic.Equal("Goods_No", goodsNo)).FirstOrDefault();
            if (goods == null)
                return new string[0];
            // Sizes come in DictSize row order for the goods' size class.
            return data.Tables["DictSize"].Select(Generic.Equal("Size_Class", goods["Size_Class"])).Select(r => r["Size"].ToString()).ToArray();
        }
    }
}
