/*
 * Wraps a read-only, single-row-select DataGridView in a user control that lists network
 * interfaces from a bound NetworkInterfaceViewList, showing each one's name and speed. After each
 * data binding, the grid restyles its rows and, if no cell is current, selects the first connected
 * interface. Disconnected rows are drawn gray with a second "(disconnected)" line, or hidden,
 * depending on ShowDisconnectedInterfaces. Clicks, keyboard moves and row selection all refuse to
 * land on them. The grid's selection changes are re-raised from the outer control, with the
 * control as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.UI
{
    public class NetworkInterfaceListBox : UserControl
    {
        private readonly NetworkInterfaceGrid _grid;

        /// <summary>
        /// A public field that starts as a no-op delegate, so it can be invoked without a null
        /// check; the attributes expose it to the designer under the Property Changed category.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public EventHandler SelectionChanged = (a, b) => { };

        public NetworkInterfaceListBox()
        {
            _grid = new NetworkInterfaceGrid();
            Controls.Add(_grid);

            _grid.Dock = DockStyle.Fill;
            // Re-raises the inner grid's event with this control as sender, so handlers never see
            // the private grid type.
            _grid.SelectionChanged += (sender, args) => SelectionChanged(this, args);
        }

        public NetworkInterfaceViewList Interfaces
        {
            get { return _grid.Interfaces; }
            set { _grid.Interfaces = value; }
        }

        public SimpleInterface SelectedInterface
        {
            get { return _grid.SelectedInterface; }
            set { _grid.SelectedInterface = value; }
        }

        public bool ShowDisconnectedInterfaces
        {
            get { return _grid.ShowDisconnectedInterfaces; }
            set { _grid.ShowDisconnectedInterfaces = value; }
        }

        /// <summary>
        /// Keyboard navigation assumes connected interfaces form the leading run of the bound list,
        /// which NetworkInterfaceViewList keeps through its insertion order.
        /// </summary>
        private class NetworkInterfaceGrid : DataGridView
        {
            private bool _showDisconnectedInterfaces;

            public NetworkInterfaceGrid()
            {
                ReadOnly = true;
                SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                MultiSelect = false;
                AllowUserToAddRows = false;
                AllowUserToDeleteRows = false;
                AllowUserToResizeColumns = false;
                AllowUserToResizeRows = false;
                ColumnHeadersVisible = false;
                RowHeadersVisible = false;
                BackgroundColor = Color.White;
                BorderStyle = BorderStyle.Fixed3D;
                CellBorderStyle = DataGridViewCellBorderStyle.None;
                ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
                ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                // The columns are built by hand below, so the data source's properties don't add
                // columns of their own.
                AutoGenerateColumns = false;
                StandardTab = true;

                var cell = new DataGridViewTextBoxCell();
                var nameColumn = new DataGridViewColumn
                {
                    Name = "Name",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                    CellTemplate = cell,
                    DefaultCellStyle = new DataGridViewCellStyle
                    {
                        Alignment = DataGridViewContentAlignment.MiddleLeft
                    },
                };
                // This column isn't bound; UpdateRowStyle writes its text, and wrapping plus
                // all-cells row sizing let the disconnected note show on a second line.
                var speedColumn = new DataGridViewColumn
                {
                    Name = "Speed",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                    CellTemplate = cell,
                    DefaultCellStyle = new DataGridViewCellStyle
                    {
                        Alignment = DataGridViewContentAlignment.MiddleCenter,
                        WrapMode = DataGridViewTriState.True
                    },
                };
                Columns.Add(nameColumn);
                Columns.Add(speedColumn);
                nameColumn.Bind<SimpleInterface>(si => si.Name);
                // Starts with an empty list so the property and the row handlers can index the
                // data source before a caller assigns one.
                Interfaces = new NetworkInterfaceViewList();
            }

            public NetworkInterfaceViewList Interfaces
            {
                get { return (NetworkInterfaceViewList) DataSource; }
                set { DataSource = value; }
            }

            public SimpleInterface SelectedInterface
            {
                // With full-row single selection at most one row is selected; its bound item is
                // returned, or null when nothing is selected.
                get { return SelectedRows.Count > 0 ? (SimpleInterface) SelectedRows[0].DataBoundItem : null; }
                set
                {
                    // Clearing first means a null value leaves nothing current, and the earlier
                    // selection is dropped even if the lookup below throws.
                    CurrentCell = null;
                    if (value == null)
                    {
                        return;
                    }
                    // Rows are matched by Name rather than by reference, so an updated copy of an
                    // interface still finds its row.
                    var row = GetRowForItem(value);
                    if (row == null)
                    {
                        throw new InvalidOperationException("The specified item is not in the collection");
                    }
                    CurrentCell = row.Cells[0];
                }
            }

            private DataGridViewRow GetRowForItem(SimpleInterface value)
            {
                return Rows.OfType<DataGridViewRow>().FirstOrDefault(r => ((SimpleInterface) r.DataBoundItem).Name == value.Name);
            }

            protected override void SetSelectedRowCore(int rowIndex, bool selected)
            {
                // Catches selection from any path, not just clicks, and keeps rows of down
                // interfaces unselected; the index checks guard the list lookup.
                if (rowIndex >= 0 && rowIndex < Rows.Count && !Interfaces[rowIndex].Up)
                {
                    selected = false;
                }
                base.SetSelectedRowCore(rowIndex, selected);
            }

            protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
            {
                // Swallows clicks on rows of down interfaces so they can't become current; clicks
                // outside data rows, with a row index of -1, pass through.
                if (e.RowIndex >= 0 && e.RowIndex < Rows.Count && !Interfaces[e.RowIndex].Up)
                {
                    return;
                }
                base.OnCellMouseDown(e);
            }

            protected override bool ProcessDataGridViewKey(KeyEventArgs e)
            {
                // Finds the end of the leading run of Up items; for example Up, Up, down gives 1.
                // With an empty list or a down first item it stays 0.
                int lastConnectedRowIndex = 0;
                for (int index = 0; index < Interfaces.Count; index++)
                {
                    if (!Interfaces[index].Up)
                    {
                        break;
                    }
                    lastConnectedRowIndex = index;
                }
                var isSelectedRow = CurrentCell != null && CurrentCell.RowIndex == lastConnectedRowIndex;
                // Returning false leaves Return and Down unhandled on that row, so the current
                // cell can't move into the disconnected rows below it.
                if (isSelectedRow && (e.KeyCode == Keys.Return || e.KeyCode == Keys.Down))
                {
                    return false;
                }
                else
                {
                    return base.ProcessDataGridViewKey(e);
                }
            }

            protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
            {
                base.OnDataBindingComplete(e);
                // Styles come before the default choice, so hidden rows and cleared current cells
                // are settled first.
                UpdateRowStyle();
                if (CurrentCell == null)
                {
                    SelectDefaultRow();
                }
            }

            private void SelectDefaultRow()
            {
                foreach (var row in Rows.OfType<DataGridViewRow>())
                {
                    // Indexes the list by row index, which lines up because rows come from the
                    // bound list in order.
                    if (Interfaces[row.Index].Up == true)
                    {
                        row.Selected = true;
                        CurrentCell = row.Cells[0];
                        return;
                    }
                }
            }

            private void UpdateRowStyle()
            {
                foreach (var row in Rows.OfType<DataGridViewRow>())
                {
                    var iface = ((SimpleInterface)row.DataBoundItem);
                    if (iface == null)
                    {
                        continue;
                    }

                    if (iface.Up)
                    {
                        // Up rows get the speed text and the grid's own text color, undoing any
                        // gray left from a time the interface was down.
                        row.Cells[1].Value = iface.SpeedString;
                        row.Visible = true;
                        SetRowColor(ForeColor, row);
                    }
                    else
                    {
                        if (ShowDisconnectedInterfaces)
                        {
                            row.Visible = true;
                            SetRowColor(Color.Gray, row);
                            // The CR-LF puts the note on its own line, which the speed column's
                            // wrap mode renders.
                            row.Cells[1].Value = iface.SpeedString + "\r\n(disconnected)";
                        }
                        else
                        {
                            // The current cell is cleared before the row is hidden, so a hidden
                            // row never keeps selection or focus.
                            if (row.Selected || (CurrentCell != null && CurrentCell.RowIndex == row.Index)) CurrentCell = null;
                            row.Visible = false;
                        }
                    }
                }
            }

            public bool ShowDisconnectedInterfaces
            {
                get { return _showDisconnectedInterfaces; }
                set
                {
                    // Reapplies row styles at once, so switching the flag shows or hides
                    // disconnected rows without rebinding.
                    _showDisconnectedInterfaces = value;
                    UpdateRowStyle();
                }
            }

            private static void SetRowColor(Color color, DataGridViewRow row)
            {
                foreach (var cell in row.Cells.OfType<DataGridViewCell>())
                {
                    cell.Style.ForeColor = color;
                }
            }

            /// <summary>
            /// Hidden from designer serialization so the designer doesn't write out columns that
            /// the constructor already creates.
            /// </summary>
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public new DataGridViewColumnCollection Columns { get { return base.Columns; } }
        }
    }
}
