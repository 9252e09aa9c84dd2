/*
 * Lets a data grid column decorate individual cells. After the normal text paint, the column style
 * raises CheckCellContains with the cell's row and column, and the handler sets a ChangeType that
 * picks the extra drawing. NoChange, the default, adds nothing. DataGridEnableEventArgs carries
 * the cell position to the handler and carries its answer back to Paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Controls
{
    public enum ChangeType
    {
        CanBeChanged,
        HasAvailableChange,
        NoChange
    }

    public class DataGridEnableEventArgs : EventArgs
    {
        int _column;
        int _row;
        ChangeType _changeType;

        public ChangeType ChangeType
        {
            get { return _changeType; }
            set { _changeType = value; }
        }

        public DataGridEnableEventArgs(int row, int col, ChangeType changeType)
        {
            _row = row;
            _column = col;
            this.ChangeType = changeType;
        }

        public int Column
        {
            get
            {
                return _column;
            }
            set
            {
                _column = value;
            }
        }

        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }
    }

    public class FormatableDataGridColumnStyle : DataGridTextBoxColumn
    {
        public event CheckCellEventHandler CheckCellContains = null;

        private int _col;

        /// <summary>
        /// The column index is fixed at construction and reported in every event, because Paint
        /// itself only receives the row.
        /// </summary>
        public FormatableDataGridColumnStyle(int column)
        {
            _col = column;
        }

        protected override void Paint(Graphics g, System.Drawing.Rectangle Bounds, CurrencyManager Source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
        {
            base.Paint(g, Bounds, Source, RowNum, BackBrush, ForeBrush, AlignToRight);

            // With no subscriber, the cell is painted exactly as a plain text column.
            if (CheckCellContains != null)
            {
                DataGridEnableEventArgs ea = new DataGridEnableEventArgs(RowNum, _col, ChangeType.NoChange);

                CheckCellContains(this, ea);

                // Decorations are drawn over the text that is already painted. For bounds (100,
                // 20, 80, 16) the border rectangle is (101, 21, 78, 14), kept 1 pixel inside the
                // cell. The yellow mark for HasAvailableChange is a 5 by 5 ellipse at (90, 25), 10
                // pixels left of the cell.
                switch (ea.ChangeType)
                {
                    case ChangeType.CanBeChanged:
                        BackBrush = new SolidBrush(Color.LightBlue);
                        ForeBrush = new SolidBrush(Color.Black);
                        g.DrawRectangle(new Pen(Color.Gray, 2), Bounds.X + 1, Bounds.Y + 1, Bounds.Width - 2, Bounds.Height - 2);
                        break;

                    case ChangeType.HasAvailableChange:
                        BackBrush = new SolidBrush(Color.Yellow);
                        ForeBrush = new SolidBrush(Color.Black);
                        g.DrawEllipse(new Pen(Color.Yellow, 2), Bounds.X - 10, Bounds.Y + 5, 5, 5);
                        g.DrawRectangle(new Pen(Color.Orange, 2), Bounds.X + 1, Bounds.Y + 1, Bounds.Width - 2, Bounds.Height - 2);
                        break;
                }
            }
        }
    }
}
