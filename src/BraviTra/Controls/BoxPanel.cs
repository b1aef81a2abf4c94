/*
 * Arranges children in a near-square grid of equal cells. On each size allocation it picks row and
 * column counts from the child count and the panel's aspect ratio, sizes the cells and measures
 * every child; LayoutChildren then places children in reading order using the stored cell size.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Controls
{
    public class BoxPanel : Layout<View>
    {
        private int rowCount;
        private int colCount;
        private double cellWidth;
        private double cellHeight;
        private double maxCellHeight = 0;

        protected override void OnSizeAllocated(double width, double height)
        {
            var size = new Size(width, height);

            // The grid side is the square root of the child count rounded up, e.g. 5 children give
            // 3.
            var childCount = (int) Math.Ceiling(Math.Sqrt(Children.Count));

            // Panels narrower than 4:3, or with zero height, fix the row count at that side and
            // derive columns; wider ones fix columns instead. E.g. 5 children in 300x400 give 3
            // rows and ceil(5/3) = 2 columns.
            if ((size.Height == 0 ? 0m : (decimal)size.Width / (decimal)size.Height) < 4.0m / 3.0m)
            {
                rowCount = childCount;
                colCount = rowCount == 0 ? 0 : (int)Math.Ceiling(Children.Count / (decimal)rowCount);
            }
            else
            {
                colCount = childCount;
                rowCount = colCount == 0 ? 0 : (int)Math.Ceiling(Children.Count / (decimal)colCount);
            }

            // Cell width is truncated to a whole number, and an infinite height keeps the cell
            // height infinite.
            cellWidth = (int) Math.Floor(size.Width / colCount);
            cellHeight = double.IsInfinity(size.Height) ? double.PositiveInfinity : size.Height / rowCount;

            foreach (var child in Children)
            {
                var measure = child.Measure(cellWidth, cellHeight);

                // The tallest requested child height is kept for use when the height is unbounded.
                if (measure.Request.Height > maxCellHeight)
                    maxCellHeight = measure.Request.Height;
            }

            LimitUnboundedSize(size);

            base.OnSizeAllocated(width, height);
        }

        private void LimitUnboundedSize(Size input)
        {
            if (double.IsInfinity(input.Height))
            {
                input.Height = maxCellHeight * colCount;
                // With unbounded height, each cell takes the tallest child's height.
                cellHeight = maxCellHeight;
            }
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var pos = 1;
            foreach (var child in Children)
            {
                // pos is 1-based, so pos - 1 is a row-major index: the column is its remainder and
                // the row its quotient, e.g. index 4 with 2 columns lands in column 0, row 2.
                x = colCount != 0 ? ((pos - 1) % colCount) * cellWidth : 0;
                y = colCount != 0 ? ((pos - 1) / colCount) * cellHeight : 0;

                var location = new Point(x, y);
                var area = new Rectangle(location, new Size(cellWidth, cellHeight));
                child.Layout(area);

                pos++;
            }
        }

        [Obsolete]
        protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size());
        }
    }
}
