// DevExpress XtraGrid 的替身：GridControl 基于 System.Windows.Forms.DataGridView，
// GridView 把 DataGridView 的事件转成 DevExpress 的事件。只有本项目调用的成员。
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// 表格控件：按数据源的字段生成列
    /// </summary>
    public class GridControl : DataGridView
    {
        private BaseView _MainView;

        public GridControl()
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            EditMode = DataGridViewEditMode.EditOnEnter;
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView
        {
            get { return _MainView; }
            set
            {
                _MainView = value;
                (value as GridView)?.Attach(this);
            }
        }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            //生成列时 DataGridView 会多次绑定，列齐了再通知视图
            IsBinding = true;
            // Every data source change drops all columns and makes one per field. The DevExpress
            // view keeps columns it already has and only creates them itself when it has none.
            Columns.Clear();
            if (List != null)
            {
                Columns.AddRange(((ITypedList)List).GetItemProperties(null).Cast<PropertyDescriptor>()
                    .Select(p => new GridColumn { FieldName = p.Name, Caption = p.Name, ValueType = p.PropertyType }).ToArray());
            }
            IsBinding = false;
            base.OnDataSourceChanged(e);
            OnCurrentCellChanged(e);
        }

        internal bool IsBinding { get; private set; }

        /// <summary>数据源的列表（DataTable 为其 DefaultView）</summary>
        internal IBindingList List => (IBindingList)((DataSource as IListSource)?.GetList() ?? DataSource);

        /// <summary>离开一行前先结束编辑并验证该行（Mono 的 DataGridView 不引发 RowValidating）</summary>
        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            if (rowIndex != CurrentCellAddress.Y && rowIndex >= 0 && CurrentCellAddress.Y >= 0 && !IsBinding)
            {
                DataGridViewCellCancelEventArgs e = new DataGridViewCellCancelEventArgs(CurrentCellAddress.X, CurrentCellAddress.Y);
                if (IsCurrentCellInEditMode && !EndEdit())
                    return false;
                OnRowValidating(e);
                if (e.Cancel)
                    return false;
            }
            return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            KeyEventArgs e = new KeyEventArgs(keyData);
            (MainView as GridView)?.OnKeyDown(e);
            return e.Handled || base.ProcessCmdKey(ref msg, keyData);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs { }

    public class ValidateRowEventArgs : EventArgs
    {
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
    }

    public class InvalidRowExceptionEventArgs : EventArgs
    {
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; }
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public object Value { get; set; }
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
        /// <summary>单元格外观（替身：DataGridViewCellStyle）</summary>
        public DataGridViewCellStyle Appearance { get; set; }
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public EditorShowMode EditorShowMode { get; set; }
    }
    public class GridOptionsCustomization { public bool AllowSort { get; set; } }
    public class GridOptionsMenu { public bool EnableColumnMenu { get; set; } }
    public class GridOptionsNavigation { public bool EnterMoveNextColumn { get; set; } }
    public class GridOptionsSelection { public bool InvertSelection { get; set; } }
    /// <summary>
    /// This stub never reads these options, nor the other option classes' flags apart from
    /// Editable. They also default to false, whereas in DevExpress ShowGroupPanel, ColumnAutoWidth,
    /// AllowSort and EnableColumnMenu default to true.
    /// </summary>
    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowGroupPanel { get; set; }
    }

    /// <summary>
    /// 表格视图：DataGridView 的行就是视图的行（RowHandle = 行号）
    /// </summary>
    public class GridView : BaseView
    {
        private int _FocusedRowHandle = -1;

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event ValidateRowEventHandler ValidateRow;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event EventHandler DataSourceChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event RowCellStyleEventHandler RowCellStyle;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event KeyEventHandler KeyDown;

        public GridColumnCollection Columns => new GridColumnCollection(GridControl);

        public int RowCount => GridControl.Rows.Count;

        public int FocusedRowHandle
        {
            // The row handle is simply the DataGridView row index, with no group or new-item rows.
            // With no current cell it is -1, not DevExpress's invalid-row-handle constant.
            get { return GridControl.CurrentCellAddress.Y; }
            set { GridControl.CurrentCell = GridControl.Rows[value].Cells[Math.Max(GridControl.CurrentCellAddress.X, 0)]; }
        }

        public GridColumn FocusedColumn => GridControl.CurrentCell?.OwningColumn as GridColumn;

        /// <summary>当前编辑器的值</summary>
        public object EditingValue
        {
            // The DevExpress view returns the editor's typed EditValue, but this stub returns the
            // editing control's text, or null when no cell is being edited.
            get { return GridControl.EditingControl?.Text; }
            set { GridControl.EditingControl.Text = Convert.ToString(value); }
        }

        internal void Attach(GridControl grid)
        {
            GridControl = grid;
            grid.DataSourceChanged += (s, e) => DataSourceChanged?.Invoke(this, e);
            grid.CellBeginEdit += (s, e) => e.Cancel = !OptionsBehavior.Editable || !Columns.ElementAt(e.ColumnIndex).OptionsColumn.AllowEdit;
            grid.CurrentCellChanged += Grid_CurrentCellChanged;
            grid.CellValidating += Grid_CellValidating;
            grid.RowValidating += Grid_RowValidating;
            grid.CellValueChanged += (s, e) =>
            {
                if (e.RowIndex >= 0)
                    CellValueChanged?.Invoke(this, new CellValueChangedEventArgs { Column = Columns.ElementAt(e.ColumnIndex), Value = grid[e.ColumnIndex, e.RowIndex].Value });
            };
            grid.CellFormatting += Grid_CellFormatting;
        }

        internal void OnKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }

        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (GridControl.IsBinding)
                return;
            int prev = _FocusedRowHandle;
            _FocusedRowHandle = FocusedRowHandle;
            if (prev != _FocusedRowHandle)
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs());
        }

        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (!GridControl.IsCurrentCellInEditMode || ValidatingEditor == null)
                return;
            BaseContainerValidateEditorEventArgs args = new BaseContainerValidateEditorEventArgs(e.FormattedValue);
            ValidatingEditor(this, args);
            // ErrorText is ignored here, whereas DevExpress shows it beside the editor. The value
            // passed in is the formatted text, not a typed value.
            e.Cancel = !args.Valid;
        }

        private void Grid_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (!OptionsBehavior.Editable || ValidateRow == null)
                return;
            ValidateRowEventArgs args = new ValidateRowEventArgs();
            ValidateRow(this, args);
            if (args.Valid)
                return;
            InvalidRowExceptionEventArgs exception = new InvalidRowExceptionEventArgs { ErrorText = args.ErrorText };
            InvalidRowException?.Invoke(this, exception);
            if (exception.ExceptionMode == ExceptionMode.DisplayError)
                XtraMessageBox.Show(exception.ErrorText, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Both modes cancel, so focus stays on the row, as DevExpress does for DisplayError
            // and NoAction. Its DisplayError dialog asks whether to correct the value rather than
            // showing this OK-only box.
            e.Cancel = true;
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            GridColumn column = Columns.ElementAt(e.ColumnIndex);
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs { RowHandle = e.RowIndex, Column = column, Appearance = e.CellStyle });
            CustomColumnDisplayTextEventArgs args = new CustomColumnDisplayTextEventArgs { Value = e.Value, DisplayText = Convert.ToString(e.Value) };
            CustomColumnDisplayText?.Invoke(this, args);
            e.Value = args.DisplayText;
            e.FormattingApplied = true;
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            if (rowHandle < 0 || rowHandle >= RowCount)
                return null;
            return GridControl[Columns[fieldName].Index, rowHandle].Value;
        }

        public object GetFocusedRowCellValue(string fieldName)
        {
            return GetRowCellValue(FocusedRowHandle, fieldName);
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            GridControl[column.Index, rowHandle].Value = value;
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            SetRowCellValue(rowHandle, Columns[fieldName], value);
        }

        public void SetFocusedRowCellValue(GridColumn column, object value)
        {
            SetRowCellValue(FocusedRowHandle, column, value);
        }

        /// <summary>把编辑器的值写入数据源</summary>
        public bool PostEditor()
        {
            return GridControl.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>结束当前行的编辑</summary>
        public bool UpdateCurrentRow()
        {
            (GridControl.CurrentRow?.DataBoundItem as IEditableObject)?.EndEdit();
            // DevExpress validates the row here and returns false on failure. This stub skips
            // validation and always returns true.
            return true;
        }

        /// <summary>在末尾新增一行并定位到该行</summary>
        public void AddNewRow()
        {
            // Works only when the list is a DataView and adds the row to its table at once.
            // DevExpress instead focuses a new-item row that reaches the source when posted, and
            // raises InitNewRow, which this stub lacks.
            DataTable table = ((DataView)GridControl.List).Table;
            table.Rows.Add(table.NewRow());
            FocusedRowHandle = RowCount - 1;
        }

        public void DeleteRow(int rowHandle)
        {
            int column = GridControl.CurrentCellAddress.X;
            GridControl.CurrentCell = null;
            GridControl.List.RemoveAt(rowHandle);
            if (RowCount > 0)
                GridControl.CurrentCell = GridControl[Math.Max(column, 0), Math.Min(rowHandle, RowCount - 1)];
        }

        public void BestFitColumns()
        {
            GridControl.AutoResizeColumns();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }

    /// <summary>
    /// 表格列（替身：DataGridViewColumn，列名即字段名）
    /// </summary>
    public class GridColumn : DataGridViewColumn
    {
        public GridColumn() : base(new GridCell()) { }

        public string FieldName
        {
            get { return DataPropertyName; }
            set { DataPropertyName = Name = value; }
        }

        public string Caption
        {
            get { return HeaderText; }
            set { HeaderText = value; }
        }

        public RepositoryItem ColumnEdit { get; set; }

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly DataGridView _Grid;

        public GridColumnCollection(DataGridView grid)
        {
            _Grid = grid;
        }

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        public GridColumn ColumnByFieldName(string fieldName)
        {
            return this.FirstOrDefault(c => c.FieldName == fieldName);
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return _Grid.Columns.Cast<GridColumn>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// 单元格：列的 ColumnEdit 是下拉框时用 ComboBoxEdit 编辑
    /// </summary>
    internal class GridCell : DataGridViewTextBoxCell
    {
        private RepositoryItemComboBox ComboBox => (OwningColumn as GridColumn)?.ColumnEdit as RepositoryItemComboBox;

        public override Type EditType => ComboBox != null ? typeof(ComboBoxEdit) : base.EditType;

        /// <summary>空文字存为空值</summary>
        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return Equals(formattedValue, "") ? DBNull.Value : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            if (DataGridView.EditingControl is ComboBoxEdit edit)
                edit.Bind(ComboBox, initialFormattedValue);
            else
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        }
    }
}
