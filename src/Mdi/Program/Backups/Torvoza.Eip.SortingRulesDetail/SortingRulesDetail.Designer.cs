namespace Torvoza.Eip
{
    partial class SortingRulesDetailForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SortingRulesDetailForm));
            this.dgSortingRulesDetail = new Torvoza.Controls.DevGridControl();
            this.gvSortingRulesDetail = new Torvoza.Controls.DevGridView();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgSortingRulesDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSortingRulesDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.Images.SetKeyName(0, "First");
            this.imageList1.Images.SetKeyName(1, "Previous");
            this.imageList1.Images.SetKeyName(2, "Next");
            this.imageList1.Images.SetKeyName(3, "Last");
            this.imageList1.Images.SetKeyName(4, "New");
            this.imageList1.Images.SetKeyName(5, "Modify");
            this.imageList1.Images.SetKeyName(6, "Delete");
            this.imageList1.Images.SetKeyName(7, "Save");
            this.imageList1.Images.SetKeyName(8, "Cancel");
            this.imageList1.Images.SetKeyName(9, "Find");
            this.imageList1.Images.SetKeyName(10, "Print");
            this.imageList1.Images.SetKeyName(11, "Post");
            this.imageList1.Images.SetKeyName(12, "Exit");
            this.imageList1.Images.SetKeyName(13, "GoodsSize");
            this.imageList1.Images.SetKeyName(14, "Info");
            this.imageList1.Images.SetKeyName(15, "Barcode");
            this.imageList1.Images.SetKeyName(16, "Copy");
            this.imageList1.Images.SetKeyName(17, "Export");
            this.imageList1.Images.SetKeyName(18, "Import");
            this.imageList1.Images.SetKeyName(19, "AssignSize");
            this.imageList1.Images.SetKeyName(20, "Disabled");
            this.imageList1.Images.SetKeyName(21, "Charge");
            // 
            // dgSortingRulesDetail
            // 
            this.dgSortingRulesDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgSortingRulesDetail.Location = new System.Drawing.Point(0, 31);
            this.dgSortingRulesDetail.MainView = this.gvSortingRulesDetail;
            this.dgSortingRulesDetail.Name = "dgSortingRulesDetail";
            this.dgSortingRulesDetail.Size = new System.Drawing.Size(699, 358);
            this.dgSortingRulesDetail.TabIndex = 5;
            this.dgSortingRulesDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvSortingRulesDetail,
            this.gridView2});
            // 
            // gvSortingRulesDetail
            // 
            this.gvSortingRulesDetail.AllowAddRow = true;
            this.gvSortingRulesDetail.AllowDeleteRow = true;
            this.gvSortingRulesDetail.AllowSetEditColumnColor = true;
            this.gvSortingRulesDetail.DisplayZeros = false;
            this.gvSortingRulesDetail.GridControl = this.dgSortingRulesDetail;
            this.gvSortingRulesDetail.Name = "gvSortingRulesDetail";
            this.gvSortingRulesDetail.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDown;
            this.gvSortingRulesDetail.OptionsMenu.EnableColumnMenu = false;
            this.gvSortingRulesDetail.OptionsNavigation.EnterMoveNextColumn = true;
            this.gvSortingRulesDetail.OptionsSelection.InvertSelection = true;
            this.gvSortingRulesDetail.OptionsView.ColumnAutoWidth = false;
            this.gvSortingRulesDetail.OptionsView.ShowFooter = true;
            this.gvSortingRulesDetail.OptionsView.ShowGroupPanel = false;
            this.gvSortingRulesDetail.ShowDeleteMessage = true;
            this.gvSortingRulesDetail.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(gvSortingRulesDetail_FocusedRowChanged);
            this.gvSortingRulesDetail.InvalidRowException += new DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventHandler(gvSortingRulesDetail_InvalidRowException);
            this.gvSortingRulesDetail.ValidateRow += new DevExpress.XtraGrid.Views.Base.ValidateRowEventHandler(gvSortingRulesDetail_ValidateRow);
            this.gvSortingRulesDetail.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.gvSortingRulesDetail_ValidatingEditor);
            this.gvSortingRulesDetail.DataSourceChanged += new System.EventHandler(this.gvSortingRulesDetail_DataSourceChanged);
            // 
            // gridView2
            // 
            this.gridView2.GridControl = this.dgSortingRulesDetail;
            this.gridView2.Name = "gridView2";
            // 
            // SortingRulesDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(699, 416);
            this.Controls.Add(this.dgSortingRulesDetail);
            this.Name = "SortingRulesDetailForm";
            this.Text = "渠道分货规则";
            this.Load += new System.EventHandler(this.SortingRulesDetailForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgSortingRulesDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSortingRulesDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Torvoza.Controls.DevGridControl dgSortingRulesDetail;
        private Torvoza.Controls.DevGridView gvSortingRulesDetail;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
         
    }
}
