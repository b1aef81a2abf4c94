/*
 * Holds one measurement pass of a wrapping layout: LayoutData is a set of rows, each row a set of
 * cells, and each cell a view with its natural size plus margins. GetSizeRequest turns this into a
 * size whose width is the widest row and whose height adds each row's tallest cell plus spacing
 * between rows.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Controls
{
	internal struct LayoutData
	{
		public double Width { get; }
		public double Height { get; }
		public IReadOnlyCollection<RowLayoutData> Rows { get; }

		public LayoutData(double width, double height, IReadOnlyCollection<RowLayoutData> rows)
		{
			Width = width;
			Height = height;
			Rows = rows;
		}

		public SizeRequest GetSizeRequest(double rowSpacing, double columnSpacing)
		{
			var widthSelector = Rows.Select(row => row.GetRowWidth(columnSpacing));
			var heightSelector = Rows.Select(row => row.Cells.Max(m => m.TotalSize.Height));
			double width = widthSelector.Max();
			// E.g. rows whose tallest cells are 20 and 30, with row spacing 5, give 55.
			double height = Rows.Count > 0 ? heightSelector.Sum() + ((Rows.Count - 1) * rowSpacing) : 0;
			var size = new Size(width, height);

			return new SizeRequest(size);
		}
	}
	internal struct RowLayoutData
	{
		public IReadOnlyCollection<CellLayoutData> Cells { get; }

		public RowLayoutData(IReadOnlyCollection<CellLayoutData> cells)
		{
			Cells = cells;
		}

		public double GetRowWidth(double columnSpacing)
		{
			// Spacing falls only between cells, e.g. widths 40 and 50 with spacing 10 give 100.
			return Cells.Sum(m => m.TotalSize.Width) + ((Cells.Count - 1) * columnSpacing);
		}
	}
	internal struct CellLayoutData
	{
		public View View { get; }
		public Size TotalSize { get; }

		public CellLayoutData(View view)
		{
			// Measured unconstrained and without margins, which are added by hand below.
			var measure = view.Measure(double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.None);

			var viewWidth = measure.Request.Width + view.Margin.Left + view.Margin.Right;
			var viewHeight = measure.Request.Height + view.Margin.Top + view.Margin.Bottom;

			View = view;
			TotalSize = new Size(viewWidth, viewHeight);
		}
	}
}
