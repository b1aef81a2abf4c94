/*
 * Arranges visible children left to right, in rows that wrap at the available width. GetLayoutData
 * does the row splitting. OnMeasure and LayoutChildren both rebuild it from the width they are
 * given, so the rows that are measured match the rows that are placed. Changing either spacing
 * invalidates the layout.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Controls
{
    /// <summary>
    /// Lays its children out left to right and starts a new row when the next child would not fit
    /// the width.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(WrapLayout), 5d,
            propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(WrapLayout), 5d,
            propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());

        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

        private LayoutData GetLayoutData(double width)
        {
            var rows = new List<RowLayoutData>();
            var cells = new List<CellLayoutData>();
            double rowWidth = 0;
            // Hidden children take neither space nor spacing, and are never placed.
            foreach (var child in Children.Where(m => m.IsVisible))
            {
                var cell = new CellLayoutData(child);
                // A child wider than the whole width still gets a row of its own.
                if (cells.Count > 0 && rowWidth + ColumnSpacing + cell.TotalSize.Width > width)
                {
                    // With width 100 and ColumnSpacing 5, children 40, 40 and 30 give rowWidth 40,
                    // then 85, and the third would make 120, so it starts a second row.
                    rows.Add(new RowLayoutData(cells));
                    cells = new List<CellLayoutData>();
                    rowWidth = 0;
                }

                // Spacing is only added between cells, never before a row's first cell.
                rowWidth += (cells.Count > 0 ? ColumnSpacing : 0) + cell.TotalSize.Width;
                cells.Add(cell);
            }

            if (cells.Count > 0)
            {
                rows.Add(new RowLayoutData(cells));
            }

            return new LayoutData(width, 0, rows);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var data = GetLayoutData(widthConstraint);
            // With no visible children the layout asks for zero size.
            return data.Rows.Count == 0 ? new SizeRequest(Size.Zero) : data.GetSizeRequest(RowSpacing, ColumnSpacing);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            double top = y;
            foreach (var row in GetLayoutData(width).Rows)
            {
                double left = x;
                // The row is as tall as its tallest cell; shorter cells keep their own height at
                // the row's top.
                double rowHeight = row.Cells.Max(m => m.TotalSize.Height);
                foreach (var cell in row.Cells)
                {
                    LayoutChildIntoBoundingRegion(cell.View, new Rectangle(left, top, cell.TotalSize.Width, cell.TotalSize.Height));
                    // Advancing by width plus spacing mirrors the sum used when the rows were
                    // split.
                    left += cell.TotalSize.Width + ColumnSpacing;
                }

                // RowSpacing is also added after the last row, but nothing is placed there.
                top += rowHeight + RowSpacing;
            }
        }
    }
}
