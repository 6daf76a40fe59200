/*
 * Keeps all data in one DataSet XML file with schema, named by the DataFile setting under the
 * program folder. Each read loads the whole file and each save rewrites it.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 数据文件（程序配置 DataFile，DataSet 的 XML，含架构）和字典表
    /// </summary>
    public static class Generic
    {
        internal static string DataFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DataFile"]);

        internal static DataSet LoadData()
        {
            DataSet ds = new DataSet();
            ds.ReadXml(DataFile, XmlReadMode.ReadSchema);
            // Every loaded row starts Unchanged, so later edits show as Added, Modified or
            // Deleted.
            ds.AcceptChanges();
            return ds;
        }

        internal static void SaveData(DataSet ds)
        {
            ds.WriteXml(DataFile, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// 筛选条件：字段等于值
        /// </summary>
        internal static string Equal(string fieldName, object value)
        {
            // Quotes are doubled, so Equal("Goods_No", "A'1") gives Goods_No = 'A''1'. A null
            // value gives = ''.
            return string.Format("{0} = '{1}'", fieldName, Convert.ToString(value).Replace("'", "''"));
        }

        /// <summary>
        /// 读取一张表（DictSize、DictSort、DictRegion 等）
        /// </summary>
        public static DataTable GetTableData(string tableName)
        {
            return LoadData().Tables[tableName];
        }

        /// <summary>
        /// 尺码类别中最多的尺码个数
        /// </summary>
        public static int GetMaxSizeCount()
        {
            // Classes with 5 and 7 sizes give 7. An empty DictSize makes Max throw.
            return GetTableData("DictSize").AsEnumerable().GroupBy(r => r["Size_Class"]).Max(g => g.Count());
        }
    }
}
