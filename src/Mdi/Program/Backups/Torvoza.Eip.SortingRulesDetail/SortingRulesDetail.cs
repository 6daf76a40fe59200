/*
 * Shows sorting rules in one editable grid, one row per store category, region, goods number,
 * color and length, with per-size quantities in columns S1 to Sn. Load builds the toolbar, puts
 * the form in browse mode, binds the rows, then sets up the dropdown editors. Modify and Cancel
 * switch between edit and browse mode. Save cleans the rows and passes the table's DataSet to
 * SortingRulesDetail.Save. Export writes one sheet row per nonzero size. Import turns sheet rows
 * back into wide rows and merges them into the grid table by the five-field key, while grid events
 * check goods numbers and reject duplicate keys.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using Torvoza.Common;
using Torvoza.Controls;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Torvoza.Fgs.Agent;
using Torvoza.Eip.BusinessControl;
using Torvoza.Core;

namespace Torvoza.Eip
{
    /// <summary>
    /// 渠道分货规则(按明细)
    /// </summary>
    public partial class SortingRulesDetailForm : FormBill
    {
        /// <summary>
        /// ModuleName and FileName are passed as the module and file identifiers to every
        /// RecordOperateLogData call in this form.
        /// </summary>
        private const string ModuleName = "分货规则(按明细)";
        private const string FileName = "Torvoza.Eip.SortingRulesDetail.dll";
        RepositoryItemLookUpEdit ricbSize_Class = null;
        private DataTable dtCategory;
        private DataTable dtBrand;
        /// <summary>
        /// Created in ToolbarSetting; SetControlStatus uses it without a null check, so
        /// ToolbarSetting must run first, as the Load handler does.
        /// </summary>
        ToolbarManager _BarManager = null;
        /// <summary>
        /// Holds the GoodsSizeCancelDetail table that ShowData takes out of the loaded DataSet; it
        /// drives the grid's cell drawing.
        /// </summary>
        DataTable _DtGoodsSizeCancel = null;

        public SortingRulesDetailForm()
        {
            // Only builds the grid and its view; the data, toolbar and editors are set up later in
            // the Load handler.
            InitializeComponent();
        }
        /// <summary>
        ///工具栏初始化
        /// </summary>
        void ToolbarSetting()
        {
            // The manager is built from the bar, image list and status bar, whose image keys
            // (Modify, Save, Import and so on) match the ToolbarItems used here.
            _BarManager = new ToolbarManager(barNavigation, imageList1, barStatus);
            _BarManager.InitToolbar(
                new ToolbarItems[]
                {
                    ToolbarItems.Modify,
                    ToolbarItems.Save,
                    ToolbarItems.Cancel,
                    ToolbarItems.Import,
                    ToolbarItems.Export,
                    ToolbarItems.Print
                },
                new ToolbarItems[]
                {
                    ToolbarItems.Save,
                    ToolbarItems.Import,
                    ToolbarItems.Print
                });
            //事件
            _BarManager.GetBarItem(ToolbarItems.Save).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarSave_Click);
            _BarManager.GetBarItem(ToolbarItems.Cancel).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarCancel_Click);
            _BarManager.GetBarItem(ToolbarItems.Modify).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarModify_Click);
            // Replaces the Modify caption with localized text, falling back to "编辑(&E)"; the
            // ampersand gives the button an Alt+E access key.
            _BarManager.GetBarItem(ToolbarItems.Modify).Caption = LanguageManager.GetLanguage("", "Eidt", "编辑(&E)");

            ((DevExpress.XtraBars.BarButtonItem)_BarManager.GetBarItem(ToolbarItems.Export)).DropDownControl = null;
            ((DevExpress.XtraBars.BarButtonItem)_BarManager.GetBarItem(ToolbarItems.Export)).ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Default;

            ((DevExpress.XtraBars.BarButtonItem)_BarManager.GetBarItem(ToolbarItems.Import)).DropDownControl = null;
            ((DevExpress.XtraBars.BarButtonItem)_BarManager.GetBarItem(ToolbarItems.Import)).ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Default;
            // The Export and Import drop-downs are cleared just above and the buttons set to the
            // default style, so a click raises ItemClick directly and runs these handlers.
            _BarManager.GetBarItem(ToolbarItems.Import).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarImport_Click);
            _BarManager.GetBarItem(ToolbarItems.Export).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(ToolbarItemsExport_Click);
            // Access rights are applied after all handlers are wired; the same right key
            // "SortingByPartRules" is checked again in SetControlStatus for the AddNew right.
            AccessRightManager.SetAccessRight(_BarManager, "SortingByPartRules");
        }
        /// <summary>
        /// 工具导出
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private void ToolbarItemsExport_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "分货规则(按明细).xls";
            saveFileDialog.DefaultExt = "xls";
            saveFileDialog.Filter = "Excel files (*.xls)|*.xls|All files (*.*)|*.*";
            string strPath;
            // If the user cancels the dialog, the method returns before any table or workbook is
            // built, and no log entry is written.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                strPath = saveFileDialog.FileName;
            }
            else
            {
                return;
            }
            // maxSize is the upper bound of the size columns S1..SmaxSize that each grid row is
            // scanned for.
            int maxSize = Generic.GetMaxSizeCount();
            // The export table is vertical: one row per goods size. Its nine column names match
            // the names that the import accepts, so an exported file can be imported again.
            DataTable dt = new DataTable();
            dt.Columns.Add("店铺类型");
            dt.Columns.Add("区域");
            dt.Columns.Add("货号");
            dt.Columns.Add("货品名称");
            dt.Columns.Add("颜色");
            dt.Columns.Add("颜色说明");
            dt.Columns.Add("内长");
            dt.Columns.Add("尺码");
            dt.Columns.Add("数量");
            ((DataTable)gvSortingRulesDetail.GridControl.DataSource).AsEnumerable().ToList()
                .ForEach(r =>
                {
                    // i runs from 1 to maxSize inclusive; with maxSize 3 the loop reads S1, S2 and
                    // S3.
                    for (int i = 1; i < maxSize + 1; i++)
                    {
                        // Only positive quantities produce a row: a grid row with S1=5, S2=0 and
                        // S3=2 yields two export rows, one for size 1 and one for size 3.
                        if (ConvertService.ConvertToInt(r["S" + i.ToString()]) > 0)
                        {
                            DataRow dtr = dt.NewRow();
                            dtr["店铺类型"] = ConvertService.ConvertToString(r["CustomerSort"]);
                            dtr["区域"] = ConvertService.ConvertToString(r["Region"]);
                            dtr["货号"] = ConvertService.ConvertToString(r["Goods_no"]);
                            dtr["货品名称"] = ConvertService.ConvertToString(r["Goods_Name"]);
                            dtr["颜色"] = ConvertService.ConvertToString(r["ColorID"]);
                            dtr["颜色说明"] = ConvertService.ConvertToString(r["Color"]);
                            dtr["内长"] = ConvertService.ConvertToString(r["Long"]);
                            // The size label is the goods' size list entry at position i-1, so S1
                            // maps to the first label; the list is fetched again for each emitted
                            // row, and ElementAtOrDefault avoids an index error when it is shorter
                            // than i.
                            dtr["尺码"] = Goods.GetGoodsSizeList(ConvertService.ConvertToString(r["Goods_no"])).ElementAtOrDefault(i - 1);
                            dtr["数量"] = ConvertService.ConvertToString(r["S" + i.ToString()]);
                            dt.Rows.Add(dtr);
                        }
                    }
                });

            // The workbook is first written into memory and only copied to the chosen file after
            // the whole sheet is built.
            MemoryStream ms = new MemoryStream();
            // The using block disposes the export table once its rows have been copied into the
            // sheet.
            using (dt)
            {
                // HSSFWorkbook writes the binary .xls format, which matches the extension offered
                // in the save dialog.
                IWorkbook workbook = new HSSFWorkbook();
                ISheet sheet = workbook.CreateSheet("sheet1");
                // Row 0 holds the headers; Caption defaults to the column name, so the headers are
                // the nine Chinese column names.
                IRow headerRow = sheet.CreateRow(0);
                // handling header.
                foreach (DataColumn column in dt.Columns)
                    headerRow.CreateCell(column.Ordinal).SetCellValue(column.Caption);
                // handling value.
                int rowIndex = 1;
                // Data rows start at sheet row 1 below the header. Every value, quantities
                // included, is written as text through ToString.
                foreach (DataRow row in dt.Rows)
                {
                    IRow dataRow = sheet.CreateRow(rowIndex);
                    foreach (DataColumn column in dt.Columns)
                    {
                        dataRow.CreateCell(column.Ordinal).SetCellValue(row[column].ToString());
                    }
                    rowIndex++;
                }
                // Column widths are fitted after all rows exist, so they take the longest value
                // into account and not only the header.
                AutoSizeColumns(sheet);
                workbook.Write(ms);
                ms.Flush();
                ms.Position = 0;
            }
            // FileMode.Create overwrites an existing file at the chosen path.
            using (FileStream fs = new FileStream(strPath, FileMode.Create, FileAccess.Write))
            {
                byte[] data = ms.ToArray();
                fs.Write(data, 0, data.Length);
                fs.Flush();
            }
            // An export log entry is written only after the file has been written; a failure above
            // prevents it.
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "竖排导出", "", "");
        }
        private static void AutoSizeColumns(ISheet sheet)
        {
            // Sizing goes by the header row's cell count; an empty sheet has no row 0 to read.
            if (sheet.PhysicalNumberOfRows > 0)
            {
                IRow headerRow = sheet.GetRow(0);
                // LastCellNum is one past the last cell index, so i < l covers columns 0 to 8 of
                // the nine export columns.
                for (int i = 0, l = headerRow.LastCellNum; i < l; i++)
                {
                    sheet.AutoSizeColumn(i);
                }
            }
        }
        /// <summary>
        /// 工具导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolbarImport_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The import method returns nothing, so the import log entry is written even when the
            // user cancels the dialog or the file is rejected.
            ImportReceivingGoodsRules();
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "导入", "", "");
        }
        /// <summary>
        /// 导入款色分货规则
        /// </summary>
        private void ImportReceivingGoodsRules()
        {
            FormImport frmImport = new FormImport("ImportGoodsRulesByDetail", "ReceivingGoodsRulesByDetail.xls", "分货规则(按明细).xls");
            if (frmImport.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The file, its format string and the import mode all come from the dialog, so they
            // are read only after it returned OK.
            string strFileName = frmImport.SelectFileName;
            string strFormat = frmImport.FormatString;
            int importType = frmImport.ImportType;//0追加、1覆盖
            // Caches the result of Goods.SelectDataByRight per goods number, because a goods item
            // usually spans several sheet rows (one per size); a null result is cached too.
            Hashtable htExistsGoodsInfo = new Hashtable();
            // The waiting form is shown and DoEvents lets it paint before the import blocks the UI
            // thread; the finally block closes it on every exit, early returns included.
            FormWaiting frmWaiting = new FormWaiting();
            frmWaiting.Show();
            Application.DoEvents();
            try
            {
                // dtSource is the grid's live table, so rows merged into it appear in the grid
                // right away.
                DataTable dtSource = (DataTable)gvSortingRulesDetail.GridControl.DataSource;
                DataTable dtImport;
                //判断文件类型
                if (strFileName.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) || strFileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                {
                    // The file extension decides the reader, ignoring case: .xls and .xlsx are
                    // read as a sheet, and any other extension as text.
                    dtImport = BusinessCommon.GetSheetData(strFileName, strFormat);
                }
                else
                {
                    dtImport = BusinessCommon.GetTxtData(strFileName, strFormat);
                }
                if (dtImport == null)
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "没有读取到数据，数据第一行必须是字段名称，请检查！"));
                    return;
                }
                // One progress step per sheet row, matching SetProgressValue once per row in the
                // loop below.
                frmWaiting.ProgressBarLength = dtImport.Rows.Count;
                // The error table copies the import layout and adds the error column last, so
                // AddErrorRow can copy values by column index.
                DataTable dtError = dtImport.Clone();//存导入错误行数据
                dtError.Columns.Add("错误信息", typeof(string));
                // A file that has headers but no data rows is rejected here, after the null check.
                if (dtImport.Rows.Count == 0)
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "没有数据导入，请检查！"));
                    return;
                }
                string strColumnName_NotImport = "";
                // These six columns must be present and filled in each row; 区域, 货品名称 and 颜色说明 are
                // optional, and the last two are taken from goods data and not from the sheet.
                string[] colName = { "店铺类型", "货号", "颜色", "内长", "尺码", "数量" };
                //检查是否含有必要字段
                foreach (string str in colName)
                {
                    // Missing column names are gathered into a comma-separated list so that one
                    // message names them all.
                    if (dtImport.Columns.Contains(str) == false)
                    {
                        if (strColumnName_NotImport == "")
                        {
                            strColumnName_NotImport = str;
                        }
                        else
                        {
                            strColumnName_NotImport = strColumnName_NotImport + "," + str;
                        }
                    }
                }
                if (strColumnName_NotImport != "")
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "没有以下必填字段：") + "\r\n" + strColumnName_NotImport);
                    return;
                }

                //检查导入数据中是否有多余列
                foreach (DataColumn dc in dtImport.Columns)
                {
                    // Any column outside these nine rejects the whole file; this is the same
                    // column set that the export writes.
                    List<string> names = new List<string>(new string[]
                        {
                            "店铺类型","区域","货号","货品名称","颜色","颜色说明","内长","尺码","数量"
                        });
                    if (!names.Contains(dc.ColumnName))
                    {
                        if (strColumnName_NotImport == "")
                        {
                            strColumnName_NotImport = dc.ColumnName;
                        }
                        else
                        {
                            strColumnName_NotImport = strColumnName_NotImport + "," + dc.ColumnName;
                        }
                    }
                }
                if (strColumnName_NotImport != "")
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "以下字段不能识别：") + "\r\n" + strColumnName_NotImport);
                    return;
                }
                //读取合法的店铺类型
                DataTable dtSortType = Generic.GetTableData("DictSort");
                //读取合法的区域
                DataTable dtRegionType = Generic.GetTableData("DictRegion");
                //存储要插入的数据
                DataTable dtIn = dtSource.Clone();
                // Each sheet row is checked in order, and its first failure sends it to the error
                // table and skips the rest of its checks.
                foreach (DataRow dr in dtImport.Rows)
                {
                    frmWaiting.SetProgressValue();
                    bool isError = false;
                    // Only the first blank required column of a row is reported, for example
                    // "货号不能为空" when the goods number is blank.
                    foreach (string s in colName)
                    {
                        if (dr[s].ToString().Trim() == "")
                        {
                            AddErrorRow(dtError, dr, s + "不能为空");
                            isError = true;
                            break;
                        }
                    }
                    if (isError)
                    {
                        continue;
                    }
                    // In append mode only, a row is rejected if the grid already has a row with
                    // the same five-field key and the same quantity in this size's column. For
                    // example, if size M maps to S2 and an existing row has S2=5, importing M with
                    // 5 is rejected, while 6 goes on and later replaces it.
                    if (importType == 0)
                    {
                        // DictSize maps a size label to its grid column name in FieldName. When
                        // the label is not found, this check is skipped and the size is reported
                        // later.
                        DataRow drSize = GenericCommon.GetDataRowByDataTableSelect(Generic.GetTableData("DictSize"), "Size = '" + ConvertService.ConvertToString(dr["尺码"]) + "'");
                        if (drSize != null && dtSource.AsEnumerable().Where(r => ConvertService.ConvertToString(r["CustomerSort"]) == ConvertService.ConvertToString(dr["店铺类型"])
                            && ConvertService.ConvertToString(r["Region"]) == ConvertService.ConvertToString(dr["区域"])
                            && ConvertService.ConvertToString(r["Goods_no"]) == ConvertService.ConvertToString(dr["货号"])
                            && ConvertService.ConvertToString(r["ColorID"]) == ConvertService.ConvertToString(dr["颜色"])
                            && ConvertService.ConvertToString(r["Long"]) == ConvertService.ConvertToString(dr["内长"])
                            && ConvertService.ConvertToString(r[ConvertService.ConvertToString(drSize["FieldName"])]) == ConvertService.ConvertToString(dr["数量"])).Count() > 0)
                        {
                            AddErrorRow(dtError, dr, "该分货规则已存在");
                            continue;
                        }
                    }
                    // A store category must exist in DictSort. A region may be blank, but a
                    // non-blank region must exist in DictRegion.
                    string sortType = ConvertService.ConvertToString(dr["店铺类型"]);
                    string region = ConvertService.ConvertToString(dr["区域"]);
                    if (dtSortType.Select(string.Format(" Sort ='{0}'", sortType)).Length == 0)
                    {
                        AddErrorRow(dtError, dr, "店铺类型不存在");
                    }
                    else if (!string.IsNullOrWhiteSpace(region) &&
                        dtRegionType.AsEnumerable().Where(r => ConvertService.ConvertToString(r["Region"]) == region).Count() == 0)
                    {
                        AddErrorRow(dtError, dr, "区域不存在");
                    }
                    else
                    {
                        // Goods data is loaded under the current user's rights. The returned set
                        // supplies the Goods, GoodsColor and GoodsLong tables that the checks
                        // below use.
                        string goodsNo = ConvertService.ConvertToString(dr["货号"]);
                        DataSet set = null;
                        if (!htExistsGoodsInfo.Contains(goodsNo))
                        {
                            set = Goods.SelectDataByRight(GlobalObject.UserID, goodsNo);
                            htExistsGoodsInfo.Add(goodsNo, set);
                        }
                        else
                        {
                            set = (DataSet)htExistsGoodsInfo[goodsNo];
                        }
                        DataTable dtGoods = null;
                        if (set != null)
                        {
                            dtGoods = set.Tables["Goods"];
                        }
                        // An empty or missing Goods table covers both an unknown goods number and
                        // one the user has no right to.
                        if (!GenericCommon.IsHasRow(dtGoods))
                        {
                            AddErrorRow(dtError, dr, "该货号不存在或者没有该货号的权限");
                            continue;
                        }
                        // The goods name comes from the database, so a 货品名称 value in the sheet is
                        // ignored.
                        string goods_Name = ConvertService.ConvertToString(dtGoods.Rows[0]["Goods_Name"]);
                        string colorID = ConvertService.ConvertToString(dr["颜色"]);
                        DataTable dtGoodsColor = set.Tables["GoodsColor"];
                        // The color code must be one of this goods' colors, and its Color text
                        // becomes the row's color description in place of the sheet's 颜色说明.
                        DataRow drGoodsColor = GenericCommon.GetDataRowByDataTableSelect(dtGoodsColor, string.Format("ColorID = '{0}'", colorID));
                        if (drGoodsColor == null)
                        {
                            AddErrorRow(dtError, dr, "颜色不存在");
                            continue;
                        }
                        string strColor = ConvertService.ConvertToString(drGoodsColor["Color"]);
                        string goodsLong = ConvertService.ConvertToString(dr["内长"]);
                        // The length must be listed in this goods' GoodsLong table.
                        DataRow FindRowGoodsLong = GenericCommon.GetDataRowByDataTableSelect(set.Tables["GoodsLong"], string.Format("long = '{0}'", goodsLong));
                        if (FindRowGoodsLong == null)
                        {
                            AddErrorRow(dtError, dr, "内长不存在");
                            continue;
                        }
                        string strSize = ConvertService.ConvertToString(dr["尺码"]);
                        DataRow FindDataRow = GenericCommon.GetDataRowByDataTableSelect(set.Tables["Goods"], "Goods_No = '" + goodsNo + "'");
                        if (FindDataRow != null)
                        {
                            // The size-cancel check takes the goods' Size_Class from its Goods
                            // row; a size already disabled for this goods, color and length is
                            // rejected.
                            if (BusinessCommon.CheckGoodsSizeCancelBySize(goodsNo, colorID, goodsLong, strSize, FindDataRow["Size_Class"].ToString()))
                            {
                                AddErrorRow(dtError, dr, "该货品尺码已经停用");
                                continue;
                            }
                        }
                        //导入尺码
                        string strSizeValue = string.Empty;
                        DataTable dtSizeType = Generic.GetTableData("DictSize");
                        DataRow drSizeType = GenericCommon.GetDataRowByDataTableSelect(dtSizeType, "Size = '" + strSize + "'");
                        DataRow drSave = null;
                        // Rows already built in dtIn with the same five-field key are reused, so
                        // the sizes of one key fold into one wide row. With sizes S and M mapped
                        // to S1 and S2, rows with quantities 3 and 4 give one row with S1=3 and
                        // S2=4, and a repeated size overwrites the earlier value.
                        var sameRows = dtIn.AsEnumerable().Where(r => ConvertService.ConvertToString(r["CustomerSort"]) == sortType
                            && ConvertService.ConvertToString(r["Region"]) == region
                            && ConvertService.ConvertToString(r["Goods_no"]) == goodsNo &&
                            ConvertService.ConvertToString(r["ColorID"]) == colorID
                            && ConvertService.ConvertToString(r["Long"]) == goodsLong);
                        // Where never returns null, so Count decides between reusing the first
                        // match and adding a new row with the key and the looked-up names.
                        if (sameRows != null && sameRows.Count() > 0)
                        {
                            drSave = sameRows.FirstOrDefault();
                        }
                        else
                        {
                            drSave = dtIn.NewRow();
                            drSave["CustomerSort"] = sortType;
                            drSave["Region"] = region;
                            drSave["Goods_no"] = goodsNo;
                            drSave["Goods_Name"] = goods_Name;
                            drSave["ColorID"] = colorID;
                            drSave["Color"] = strColor;
                            drSave["Long"] = goodsLong;
                            dtIn.Rows.Add(drSave);
                        }
                        if (drSizeType != null)
                        {
                            strSizeValue = drSizeType["FieldName"].ToString();
                            // The quantity is stored as a string in the size column; a second row
                            // for the same key and size replaces it.
                            drSave[strSizeValue] = ConvertService.ConvertToString(dr["数量"]);
                        }
                        else
                        {
                            AddErrorRow(dtError, dr, "尺码不存在");
                            continue;
                        }
                    }
                }
                // This message stays when no row passed validation.
                string strResult = "无数据可导入！";
                if (dtIn.Rows.Count > 0)
                {
                    // Overwrite mode clears the grid table only when at least one row passed, so a
                    // file in which every row failed leaves the grid unchanged.
                    if (importType == 1)
                    {
                        dtSource.Clear();
                    }
                    // Each built row is merged into the grid table by the same five-field key: a
                    // matching row is updated, and otherwise a new row is added.
                    dtIn.AsEnumerable().ToList().ForEach(r =>
                        {
                            var sameRows = dtSource.AsEnumerable().Where(dr => ConvertService.ConvertToString(dr["CustomerSort"]) == ConvertService.ConvertToString(r["CustomerSort"])
                            && ConvertService.ConvertToString(dr["Region"]) == ConvertService.ConvertToString(r["Region"])
                            && ConvertService.ConvertToString(dr["Goods_no"]) == ConvertService.ConvertToString(r["Goods_no"])
                            && ConvertService.ConvertToString(dr["ColorID"]) == ConvertService.ConvertToString(r["ColorID"])
                            && ConvertService.ConvertToString(dr["Long"]) == ConvertService.ConvertToString(r["Long"]));
                            DataRow dr1;
                            if (sameRows != null && sameRows.Count() > 0)
                                dr1 = sameRows.FirstOrDefault();
                            else
                            {
                                dr1 = dtSource.NewRow();
                                dtSource.Rows.Add(dr1);
                            }
                            // Only non-blank values are copied, so sizes missing from the import
                            // are kept. An existing S1=2, S3=1 merged with an imported S1=5 gives
                            // S1=5, S3=1.
                            foreach (DataColumn dc in dtIn.Columns)
                            {
                                if (dtSource.Columns.Contains(dc.ColumnName) &&
                                       !string.IsNullOrWhiteSpace(ConvertService.ConvertToString(r[dc.ColumnName])))
                                    dr1[dc.ColumnName] = ConvertService.ConvertToString(r[dc.ColumnName]);
                            }
                        });
                    // Accepting changes marks the merged rows Unchanged, so a later Cancel, which
                    // calls RejectChanges, no longer removes them.
                    dtSource.AcceptChanges();

                    strResult = "导入成功！";
                }
                // Failed rows are listed in their own dialog before the final message, which
                // appears whether or not anything was imported.
                if (dtError.Rows.Count > 0)
                {
                    FormImportError frm = new FormImportError(dtError);
                    frm.ShowDialog();
                }
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", strResult) + "\r\n" + strColumnName_NotImport);
            }
            finally
            {
                if (frmWaiting != null)
                {
                    frmWaiting.Close();
                }
            }
        }
        /// <summary>
        /// 把导入有问题的记录放在一个单独的Datatable，要记录错误信息
        /// </summary>
        /// <param name="ErrorTable">要插入记录的表</param>
        /// <param name="ErrorRow">数据行</param>
        /// <param name="ErrorString">错误信息，记录在错误列</param>
        private void AddErrorRow(DataTable ErrorTable, DataRow ErrorRow, string ErrorString)
        {
            // The new row is added before it is filled. Values are copied by index across the
            // source row's columns, which match the first columns of the cloned error table.
            DataRow NewRow = ErrorTable.NewRow();                //创建新行
            ErrorTable.Rows.Add(NewRow);                         //行加入表
            for (int i = 0; i < ErrorRow.Table.Columns.Count; i++)
            {
                NewRow[i] = ErrorRow[i];                         //复制数据值
            }
            NewRow["错误信息"] = ErrorString;
        }
        /// <summary>
        /// 工具条(保存)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolbarSave_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Pending cell edits and the current row are committed to the table first; without
            // this, the last typed value would be missing from the saved set.
            gvSortingRulesDetail.PostEditor();
            gvSortingRulesDetail.UpdateCurrentRow();
            // The grid table is the first table of the DataSet that ShowData loaded, so Tables[0]
            // below refers to it.
            DataSet SaveUpdateSet = ((DataTable)gvSortingRulesDetail.GridControl.DataSource).DataSet;
            DataRow dr = null;
            if (SaveUpdateSet.Tables[0] != null)
            {
                // The loop runs backwards because rows are removed from the collection inside it.
                for (int i = SaveUpdateSet.Tables[0].Rows.Count - 1; i >= 0; i--)
                {
                    dr = SaveUpdateSet.Tables[0].Rows[i];
                    // Rows already marked Deleted are taken out of the collection entirely, so
                    // they are not in the set handed to Save.
                    if (dr.RowState == DataRowState.Deleted || dr.RowState == DataRowState.Detached)
                    {
                        SaveUpdateSet.Tables[0].Rows.Remove(dr);
                        continue;
                    }
                    string goods_no = ConvertService.ConvertToString(dr["Goods_no"]).Trim();
                    if (string.IsNullOrEmpty(goods_no))
                    {
                        // Delete removes a newly added row at once, while a loaded row stays in
                        // the set in the Deleted state.
                        dr.Delete();
                        continue;
                    }
                    // In string columns, DBNull or blank values become empty strings;
                    // DBNull.ToString() is empty, so a null goods-name cell is saved as "".
                    for (int j = 0; j < SaveUpdateSet.Tables[0].Columns.Count; j++)
                    {
                        if (SaveUpdateSet.Tables[0].Columns[j].DataType == Type.GetType("System.String") && string.IsNullOrWhiteSpace(dr[j].ToString()))
                        {
                            dr[j] = "";
                        }
                    }
                }
            }
            // Save receives the whole set and the user id; if it throws, the message,
            // AcceptChanges and the switch back to browse mode below do not run.
            SortingRulesDetail.Save(SaveUpdateSet, GlobalObject.UserID);
            //1保存提示
            XtraMessageBox.Show(LanguageManager.GetLanguage("", "SaveSucceed", "保存成功！"), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // After a successful save the current values become the new baseline, so a later
            // Cancel does not undo them.
            SaveUpdateSet.AcceptChanges();
            //2设置状态
            CurrentEditStatus = EditStatus.Browse;
            // Switching back to browse mode makes the grid read-only and disables Import.
            SetControlStatus(CurrentEditStatus);
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "保存", "", "");
        }
        /// <summary>
        /// 工具条(取消)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolbarCancel_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // RejectChanges restores the table to its state at the last AcceptChanges, which
            // happens after a save or an import.
            CurrentEditStatus = EditStatus.Browse;
            SetControlStatus(CurrentEditStatus);//把编辑控件设为不可用状态
            ((DataTable)gvSortingRulesDetail.GridControl.DataSource).RejectChanges();
        }
        /// <summary>
        /// 工具条(编辑)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolbarModify_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            CurrentEditStatus = EditStatus.Modify;
            SetControlStatus(CurrentEditStatus);//把编辑控件设为可用状态
            // An empty grid gets a starter row, so there is a row to type into right after
            // switching to edit mode.
            if (gvSortingRulesDetail.RowCount == 0)
                gvSortingRulesDetail.NewRow();
        }
        /// <summary>
        /// 设置控件
        /// </summary>
        /// <param name="currentEditStatus"></param>
        private void SetControlStatus(EditStatus currentEditStatus)
        {
            // The manager sets the general button states first; the lines below then override
            // Import and Export.
            _BarManager.SetBarItemStatus(currentEditStatus);
            switch (currentEditStatus)
            {
                case EditStatus.Browse:
                    gvSortingRulesDetail.OptionsBehavior.Editable = false;
                    // Import is possible only in edit mode, and there only for users with the
                    // AddNew right on SortingByPartRules.
                    _BarManager.GetBarItem(ToolbarItems.Import).Enabled = false;
                    break;
                case EditStatus.New:
                case EditStatus.Modify:
                    gvSortingRulesDetail.OptionsBehavior.Editable = true;
                    _BarManager.GetBarItem(ToolbarItems.Import).Enabled = AccessRightManager.IsHaveRight("SortingByPartRules", "AddNew");
                    break;
            }
            // Export is enabled in every mode, because it only reads the grid table.
            _BarManager.GetBarItem(ToolbarItems.Export).Enabled = true;
        }
        private void SortingRulesDetailForm_Load(object sender, EventArgs e)
        {
            // The toolbar must exist before SetControlStatus uses it. ShowData binds the table
            // before GetData and InitEditors look up columns such as CustomerSort and ColorID by
            // field name.
            ToolbarSetting();
            SetControlStatus(CurrentEditStatus);
            // Makes the grid read-only after load, whatever the initial status.
            gvSortingRulesDetail.OptionsBehavior.Editable = false;
            ShowData();
            GetData();
            // An empty goods number builds the color and length editors before any row is chosen;
            // ValidatingEditor rebuilds them for each goods number entered.
            InitEditors("");
            BusinessCommon.RefreshGridViewTagOnCellValueChangeBySizeHorizontal(gvSortingRulesDetail);
        }
        /// <summary>
        /// 初始化店铺类别和区域
        /// </summary>
        private void GetData()
        {
            GridColumn clm = null;
            clm = gvSortingRulesDetail.Columns.ColumnByFieldName("CustomerSort");
            // DisableTextEditor lets the user pick only from the list, so a store category must be
            // one of the DictSort values.
            RepositoryItemComboBox ricb = new RepositoryItemComboBox();
            ricb.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            clm.ColumnEdit = ricb;
            gvSortingRulesDetail.OptionsCustomization.AllowSort = false;
            ricb.SelectedValueChanged += new EventHandler(ricb_SelectedValueChanged);
            gvSortingRulesDetail.Columns["CustomerSort"].ColumnEdit = ricb;
            // The choices come from the Sort column of DictSort; a null table leaves the list
            // empty.
            DataTable dsCustomSort = Generic.GetTableData("DictSort");
            if (dsCustomSort != null)
            {
                foreach (DataRow dr in dsCustomSort.Rows)
                {
                    ricb.Items.Add(dr["Sort"]);
                }
            }
            clm = gvSortingRulesDetail.Columns.ColumnByFieldName("Region");
            RepositoryItemComboBox ricbRegion = new RepositoryItemComboBox();
            ricbRegion.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            clm.ColumnEdit = ricbRegion;
            gvSortingRulesDetail.OptionsCustomization.AllowSort = false;
            ricbRegion.SelectedValueChanged += new EventHandler(ricb_SelectedValueChanged);
            gvSortingRulesDetail.Columns["Region"].ColumnEdit = ricbRegion;
            // Region choices come from the Region column of DictRegion, the same table the import
            // checks regions against.
            DataTable dsRegion = Generic.GetTableData("DictRegion");
            if (dsRegion != null)
            {
                foreach (DataRow dr in dsRegion.Rows)
                {
                    ricbRegion.Items.Add(dr["Region"]);
                }
            }
            foreach (GridColumn clm1 in gvSortingRulesDetail.Columns)
            {
                // The goods name and color description are read-only because code fills them in:
                // the goods name on goods validation, and the description on color selection.
                if (clm1.FieldName == "Goods_Name" || clm1.FieldName == "Color")
                {
                    clm1.OptionsColumn.AllowEdit = false;
                }
                else
                {
                    clm1.OptionsColumn.AllowEdit = true;
                }
            }
        }
        /// <summary>
        /// 获取尺码
        /// </summary>
        private void BindSizeClass()
        {
            // Builds a pivot of DictSize with one row per Size_Class and the size labels in their
            // S columns. Source rows (A, S1, "S") and (A, S2, "M") give row A with S1="S" and
            // S2="M".
            DataTable dt = Generic.GetTableData("DictSize");
            DataTable dtSizeClass = new DataTable("DictSize");
            int maxColCount = CacheManager.MaxSizeCount;
            dtSizeClass.Columns.Add("Size_Class", typeof(string));
            for (int j = 1; j <= maxColCount; j++)
            {
                dtSizeClass.Columns.Add("S" + j.ToString(), typeof(string));
            }
            string strFieldName = "";
            DataRow drSize_Class = null;
            foreach (DataRow drSize in dt.Rows)
            {
                // An existing row for the size class is reused, so each class appears once in the
                // lookup.
                DataRow[] FindRows = dtSizeClass.Select("Size_Class='" + ConvertService.ConvertToString(drSize["Size_Class"]) + "'");
                if (FindRows.Length == 0)
                {
                    drSize_Class = dtSizeClass.NewRow();
                    dtSizeClass.Rows.Add(drSize_Class);
                    drSize_Class["Size_Class"] = drSize["Size_Class"];
                }
                else
                {
                    drSize_Class = FindRows[0];
                }
                strFieldName = ConvertService.ConvertToString(drSize["FieldName"]);
                // A null size is written back into the source row as "" before it is copied.
                if (drSize["Size"] == DBNull.Value)
                    drSize["Size"] = "";
                drSize_Class[strFieldName] = drSize["Size"];
            }
            GridColumn clm = null;
            clm = gvSortingRulesDetail.Columns.ColumnByFieldName("Size_Class");
            // The lookup stores and shows Size_Class, and the pivoted size labels are extra
            // columns in its popup.
            ricbSize_Class = new RepositoryItemLookUpEdit();
            ricbSize_Class.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            clm.ColumnEdit = ricbSize_Class;
            ricbSize_Class.Properties.DataSource = dtSizeClass;
            ricbSize_Class.Properties.ValueMember = "Size_Class";
            ricbSize_Class.Properties.DisplayMember = "Size_Class";
            ricbSize_Class.BestFitMode = DevExpress.XtraEditors.Controls.BestFitMode.BestFitResizePopup;
            ricbSize_Class.Properties.BestFit();
            ricbSize_Class.NullText = "";
        }
        /// <summary>
        /// 店铺类型和区域修改后发生的事件
        /// </summary>
        private void ricb_SelectedValueChanged(object sender, EventArgs e)
        {
        }
        private void ShowData()
        {
            // The rows of the previous table are cleared before the new data is bound, but only if
            // a table is already bound.
            if (gvSortingRulesDetail.GridControl.DataSource != null)
                ((DataTable)gvSortingRulesDetail.GridControl.DataSource).Rows.Clear();
            DataSet ds = SortingRulesDetail.SelectAll();
            gvSortingRulesDetail.GridControl.DataSource = ds.Tables[0];
            gvSortingRulesDetail.BestFitColumns();
            // The size-cancel table is removed from the DataSet, so the DataSet that Save later
            // receives holds only the rule table.
            if (ds.Tables.Contains("GoodsSizeCancelDetail"))
            {
                _DtGoodsSizeCancel = ds.Tables["GoodsSizeCancelDetail"];
                ds.Tables.Remove("GoodsSizeCancelDetail");
                BusinessCommon.GridViewDrawCellByGoodsSizeCancel(gvSortingRulesDetail, _DtGoodsSizeCancel);
            }
        }
        /// <summary>
        /// 检查货号是否合法
        /// </summary>
        private void gvSortingRulesDetail_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
            string strGoodsNo = "";
            // Only edits in the goods-number column are checked. The value is trimmed and must
            // match at least one goods record.
            if (gvSortingRulesDetail.FocusedColumn.FieldName == "Goods_no")
            {
                strGoodsNo = ConvertService.ConvertToString(e.Value).Trim();
                DataTable dt = Goods.Select(strGoodsNo, null, "Goods_No,Goods_Name");
                if (dt.Rows.Count <= 0)
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "该货号不存在，请检查！"));
                    // Marking the value invalid keeps the editor open; the explicit message box is
                    // shown as well as the error text.
                    e.Valid = false;
                    e.ErrorText = "该货号不存在，请检查！";
                    return;
                }
                DataRow dr = dt.Rows[0];
                // The goods number is written back as stored in the database together with its
                // name, and the color and length lists are rebuilt for that goods.
                gvSortingRulesDetail.SetFocusedRowCellValue(gvSortingRulesDetail.Columns["Goods_no"], dr["Goods_No"]);
                gvSortingRulesDetail.SetFocusedRowCellValue(gvSortingRulesDetail.Columns["Goods_Name"], dr["Goods_Name"]);
                InitEditors(strGoodsNo);
            }
        }
        private void gvSortingRulesDetail_DataSourceChanged(object sender, EventArgs e)
        {
            // Gives localized captions to the seven key columns each time the data source changes;
            // size column captions are set per focused row in GetGoodsSize_Class.
            GenericCommon.GridViewSetCaption(gvSortingRulesDetail, "",
                new string[] { "CustomerSort", "Goods_no", "Goods_Name", "ColorID", "Color", "Long", "Region" },
                new string[] 
                { LanguageManager.GetLanguage("", "", "店铺类别"),LanguageManager.GetLanguage("", "", "货号"),
                    LanguageManager.GetLanguage("", "", "货品名称"),LanguageManager.GetLanguage("", "", "颜色"),
                    LanguageManager.GetLanguage("", "", "颜色说明"),LanguageManager.GetLanguage("", "", "内长"),
                    LanguageManager.GetLanguage("", "", "区域")
                });
        }
        /// <summary>
        /// 行切换时绑定尺码
        /// </summary>
        private void gvSortingRulesDetail_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            //1获取货号
            string goodsNo = ConvertService.ConvertToString(gvSortingRulesDetail.GetFocusedRowCellValue("Goods_no")).Trim();
            //2获取尺码
            GetGoodsSize_Class(goodsNo);
        }
        /// <summary>
        /// 获取尺码
        /// </summary>
        /// <param name="goodsNo"></param>
        private void GetGoodsSize_Class(string goodsNo)
        {
            // A goods number with no sizes, including an empty one, leaves the size captions from
            // the previously focused row unchanged.
            string[] size = Goods.GetGoodsSizeList(goodsNo);
            if (size == null || size.Length == 0)
            {
                return;
            }
            // The S-column headers are renamed to this goods' size labels, so the first label
            // heads S1; this matches how export maps S columns to labels.
            BusinessCommon.SetGridViewSizeFieldCaption(gvSortingRulesDetail, size, CacheManager.MaxSizeCount, true);
            // The trimmed goods number is written back into the focused row.
            gvSortingRulesDetail.SetFocusedRowCellValue(gvSortingRulesDetail.Columns["Goods_no"], goodsNo);
        }
        /// <summary>
        /// 内长，颜色下拉
        /// </summary>
        /// <param name="goods_No"></param>
        private void InitEditors(string goods_No)
        {
            //颜色
            RepositoryItemComboBox ricbColor = new RepositoryItemComboBox();
            // Color items are "ColorID:Color", so code 01 with name Red gives "01:Red"; the
            // selection handler splits this back apart.
            DataTable dt = BusinessCommon.GoodsGetColorList(goods_No);
            ricbColor.SelectedIndexChanged += new EventHandler(ricbColor_SelectedIndexChanged);
            gvSortingRulesDetail.Columns["ColorID"].ColumnEdit = ricbColor;
            ricbColor.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ricbColor.Items.Add(dr["ColorID"]?.ToString() + ":" + dr["Color"]?.ToString());
                }
            }
            //内长
            RepositoryItemComboBox ricbLong = new RepositoryItemComboBox();
            // Length choices come straight from the goods' length list; the list is used without a
            // null check.
            string[] longList = BusinessCommon.GoodsGetLongList(goods_No);
            ricbLong.SelectedIndexChanged += new EventHandler(ricbLong_SelectedIndexChanged);
            gvSortingRulesDetail.Columns["Long"].ColumnEdit = ricbLong;
            ricbLong.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            if (longList.Length != 0)
            {
                for (int i = 0; i < longList.Length; i++)
                {
                    ricbLong.Items.Add(longList[i]);
                }
            }
        }
        private void ricbLong_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void ricbSize_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void ricbColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The picked item, for example "01:Red", is split at the colon and its first part
            // becomes the cell value.
            string strColor = gvSortingRulesDetail.EditingValue.ToString().Trim();
            string[] colorlist = strColor.Split(':');
            string strColorID = colorlist[0];
            //把需要保存的ID赋给编辑框
            gvSortingRulesDetail.EditingValue = strColorID;
            // The name is looked up again in the editor items and written to the read-only Color
            // column of the focused row.
            string strSaveColorName = GetColorNameByID(strColorID);
            //把颜色名称显示到另一列中
            gvSortingRulesDetail.SetRowCellValue(gvSortingRulesDetail.FocusedRowHandle, "Color", strSaveColorName);
        }
        private string GetColorNameByID(string colorID)
        {
            // Scans the current color editor's items; with duplicate codes the last match wins,
            // and an unknown code returns "".
            RepositoryItemComboBox ricbColor = (RepositoryItemComboBox)gvSortingRulesDetail.Columns["ColorID"].ColumnEdit;
            string[] strSplitValue;
            string strSaveColorName = "";
            foreach (string strValue in ricbColor.Items)
            {
                strSplitValue = strValue.Split(':');
                // Items without a colon are skipped, since they carry no name part.
                if (strSplitValue.Length > 1)
                {
                    if (strSplitValue[0] == colorID)
                    {
                        strSaveColorName = strSplitValue[1];
                    }
                }
            }
            return strSaveColorName;
        }
        #region 检查是否有重复行

        //检查五个字段的合集是否有重复行
        private void gvSortingRulesDetail_ValidateRow(object sender, DevExpress.XtraGrid.Views.Base.ValidateRowEventArgs e)
        {
            // The five values that make up a rule's key are read from the focused row.
            string strCustomerSort = ConvertService.ConvertToString(gvSortingRulesDetail.GetFocusedRowCellValue("CustomerSort"));//店铺类别
            string strGoodsNo = ConvertService.ConvertToString(gvSortingRulesDetail.GetFocusedRowCellValue("Goods_no"));//货号    
            string strColorID = ConvertService.ConvertToString(gvSortingRulesDetail.GetFocusedRowCellValue("ColorID"));//颜色    
            string strLong = ConvertService.ConvertToString(gvSortingRulesDetail.GetFocusedRowCellValue("Long"));//内长              
            string strRegion = ConvertService.ConvertToString(gvSortingRulesDetail.GetFocusedRowCellValue("Region"));//区域

            // The check returns the index of another row with the same five values, or -1 if there
            // is none.
            int iRowIndex = GenericCommon.GridViewCheckRecordExist(new string[] { "CustomerSort", "Goods_no", "ColorID", "Long", "Region" }, new object[] { strCustomerSort, strGoodsNo, strColorID, strLong, strRegion }, gvSortingRulesDetail);
            if (iRowIndex != -1)
            {
                // The message shows the matching row as a 1-based row number.
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "店铺类别、区域、货号、颜色、内长存在重复行" + (iRowIndex + 1).ToString() + "，请检查！"));
                // Marking the row invalid keeps the focus in it until the key is changed.
                e.Valid = false;
                e.ErrorText = "店铺类别、区域、货号、颜色、内长存在重复行，请检查！";
            }
        }
        #endregion
        private void gvSortingRulesDetail_InvalidRowException(object sender, DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventArgs e)
        {
            // NoAction suppresses the grid's own error dialog, because ValidateRow has already
            // shown a message.
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction;
        }

    }
}
