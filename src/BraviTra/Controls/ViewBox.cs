/*
 * Scales its single Content by one uniform factor so the content's natural, unconstrained size
 * fits the box, then places it by its alignment. The smaller of the width and height ratios wins,
 * keeping the aspect ratio; e.g. a 200×100 child in a 100×100 box gets scale 0.5. OnChildAdded
 * sets the child's anchor from its alignment once, so scaling pivots on the aligned edge or the
 * center.
 */
using System;
using Xamarin.Forms;

namespace BraviTra.Controls
{
	public class ViewBox : ContentView
	{
		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			var size = Content.Measure(double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.IncludeMargins);

			var scaleY = height / size.Request.Height;
			var scaleX = width / size.Request.Width;
			var scale = Math.Min(scaleY, scaleX);

			// Only when both ratios are infinite, as for a zero requested size, does the scale
			// fall back to 1.
			Content.Scale = (double.IsPositiveInfinity(scale) ? 1 : scale);

			double xPos;
			double childWidth;
			double yPos;
			double childHeight;

			if (Content.HorizontalOptions.Alignment == LayoutAlignment.Fill)
			{
				xPos = x;
				childWidth = width / scale;
			}
			else if (scaleX < 1)
			{
				// Shifts left by the anchor's share of the width lost to scaling, e.g. width 200,
				// scaleX 0.5 and AnchorX 0.5 shift by 50.
				xPos = x - Content.AnchorX * (size.Request.Width - (size.Request.Width * scaleX));
				childWidth = size.Request.Width;
			}
			else
			{
				xPos = x;
				childWidth = Math.Max((size.Request.Width * Content.Scale), width);
			}

			if (Content.VerticalOptions.Alignment == LayoutAlignment.Fill)
			{
				yPos = y;
				childHeight = height / scale;
			}
			else if (scaleY < 1)
			{
				yPos = y - Content.AnchorY * (size.Request.Height - (size.Request.Height * scaleY));
				childHeight = size.Request.Height;
			}
			else
			{
				yPos = y;
				childHeight = Math.Max((size.Request.Height * Content.Scale), height);
			}

			base.LayoutChildren(xPos, yPos, childWidth, childHeight);
		}

		protected override void OnChildAdded(Element child)
		{
			if (child is View view)
			{
				switch (view.HorizontalOptions.Alignment)
				{
					case LayoutAlignment.Start:
					case LayoutAlignment.Fill:
						view.AnchorX = 0;
						break;
					case LayoutAlignment.End:
						view.AnchorX = 1;
						break;
					default:
						view.AnchorX = 0.5;
						break;
				}

				switch (view.VerticalOptions.Alignment)
				{
					case LayoutAlignment.Start:
					case LayoutAlignment.Fill:
						view.AnchorY = 0;
						break;
					case LayoutAlignment.End:
						view.AnchorY = 1;
						break;
					default:
						view.AnchorY = 0.5;
						break;
				}
			}

			base.OnChildAdded(child);
		}
	}
}
