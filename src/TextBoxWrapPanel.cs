/*
 * Lays out its children by fixed index instead of as a normal wrap panel. Child 0 takes the width
 * left over, children 1 and 2 sit after it at their natural widths, child 3 gets the path slot,
 * and the last slot holds the search element. That element is child 5 when no WPF Application
 * object exists and child 4 otherwise. In narrow mode the layout uses two rows; in wide mode it
 * uses a single row. Child 3's height sets every row's height, and the measure step reads indices
 * 0 through 5, so six children must be present.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Connect
{
	public class TextBoxWrapPanel : WrapPanel
	{
		/// <summary>
		/// Gap in pixels between the two rows in narrow mode, and before child 3 in wide mode.
		/// </summary>
		private const int kInnerMargin = 2;

		public static readonly DependencyProperty NarrowViewModeProperty
				= DependencyProperty.Register("NarrowViewMode", typeof(bool), typeof(TextBoxWrapPanel),
				new FrameworkPropertyMetadata(false, OnNarrowViewModeChanged));

		static TextBoxWrapPanel()
		{
			// Makes the panel look up a default style keyed to its own type.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxWrapPanel), new FrameworkPropertyMetadata(typeof(TextBoxWrapPanel)));
		}


		public bool NarrowViewMode
		{
			get { return (bool)GetValue(NarrowViewModeProperty); }
			set { SetValue(NarrowViewModeProperty, value); }
		}

		private static void OnNarrowViewModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			var p = (TextBoxWrapPanel)obj;
			// Switching modes changes the height between one row and two, so measuring again is
			// needed, and an arrange pass follows it.
			p.InvalidateMeasure();
		}

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			// Picks which child is the search element; its width is reserved at the right end of
			// the row that holds child 3.
			bool isTriLayout = (Application.Current == null);
			double searchWidth = 0;
			if (isTriLayout)
			{
				searchWidth = Children[5].DesiredSize.Width;
			}
			else
			{
				searchWidth = Children[4].DesiredSize.Width;
			}

			double pathWidth, folderNameWidth;
			if (NarrowViewMode)
			{
				// Arrange UI children in two rows for vertical and
				// minimal horizontal space.
				pathWidth = Math.Max(0, arrangeSize.Width - searchWidth);
				// Example: with width 600, a search element 100 wide and children 1 and 2 at 30
				// and 20, the path gets 500 and child 0 gets 550. The first row then runs 0–550,
				// 550–580 and 580–600.
				folderNameWidth = Math.Max(0, arrangeSize.Width - Children[1].DesiredSize.Width - Children[2].DesiredSize.Width);

				// Every child gets child 3's height so that the items in a row line up.
				Children[0].Arrange(new Rect(0, 0, folderNameWidth, Children[3].DesiredSize.Height));
				Children[1].Arrange(new Rect(folderNameWidth, 0, Children[1].DesiredSize.Width, Children[3].DesiredSize.Height));
				Children[2].Arrange(new Rect(folderNameWidth + Children[1].DesiredSize.Width, 0, Children[2].DesiredSize.Width, Children[3].DesiredSize.Height));
				// The second row starts one row height plus the margin down, and the search
				// element follows at x = pathWidth.
				Children[3].Arrange(new Rect(0, Children[3].DesiredSize.Height + kInnerMargin, pathWidth, Children[3].DesiredSize.Height));
				if (isTriLayout)
				{
					Children[5].Arrange(new Rect(pathWidth, Children[3].DesiredSize.Height + kInnerMargin, Children[5].DesiredSize.Width, Children[3].DesiredSize.Height));
				}
				else
				{
					Children[4].Arrange(new Rect(pathWidth, Children[3].DesiredSize.Height + kInnerMargin, Children[4].DesiredSize.Width, Children[3].DesiredSize.Height));
				}
			}
			else
			{
				// Arrange UI children in a single row for wide
				// horizontal space.
				pathWidth = Math.Max(0, (arrangeSize.Width - kInnerMargin - searchWidth) / 3);
				// Example: with width 602 and a search element 100 wide, the path gets
				// (602−2−100)/3 ≈ 166.7. Child 0 gets 333.3−30−20 ≈ 283.3, child 3 starts at ≈
				// 335.3, and the search element at ≈ 502, ending at 602.
				folderNameWidth = Math.Max(0, pathWidth * 2 - Children[1].DesiredSize.Width - Children[2].DesiredSize.Width);

				Children[0].Arrange(new Rect(0, 0, folderNameWidth, Children[3].DesiredSize.Height));
				Children[1].Arrange(new Rect(folderNameWidth, 0, Children[1].DesiredSize.Width, Children[3].DesiredSize.Height));
				Children[2].Arrange(new Rect(folderNameWidth + Children[1].DesiredSize.Width, 0, Children[2].DesiredSize.Width, Children[3].DesiredSize.Height));
				Children[3].Arrange(new Rect(folderNameWidth + Children[1].DesiredSize.Width + Children[2].DesiredSize.Width + kInnerMargin, 0, pathWidth, Children[3].DesiredSize.Height));
				if (isTriLayout)
				{
					Children[5].Arrange(new Rect(folderNameWidth + Children[1].DesiredSize.Width + Children[2].DesiredSize.Width + kInnerMargin + pathWidth, 0, Children[5].DesiredSize.Width, Children[3].DesiredSize.Height));
				}
				else
				{
					Children[4].Arrange(new Rect(folderNameWidth + Children[1].DesiredSize.Width + Children[2].DesiredSize.Width + kInnerMargin + pathWidth, 0, Children[4].DesiredSize.Width, Children[3].DesiredSize.Height));
				}
			}
			// Claims the whole space given, whatever the children used.
			return arrangeSize;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			Size res = new Size();

			// Vertical layout:
			//   Children[3] goes on row below Children[0..2] so
			//   it can get the row's width beside the search box.
			// Horizontal layout:
			//   Children[3] is in row with Children[0..2] to a
			//   specific percentage of available width so primarily
			//   need to measure for height.
			Children[0].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Children[1].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Children[2].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Children[3].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			Children[4].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			// Measuring with unlimited space makes each DesiredSize the child's natural size,
			// which ArrangeOverride then relies on.
			Children[5].Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			// Returned height is based on mode: two rows or one
			if (NarrowViewMode)
			{
				// Return total of two rows
				res.Height = Children[3].DesiredSize.Height + Children[3].DesiredSize.Height + kInnerMargin;
			}
			else
			{
				// Return row height
				res.Height = Children[3].DesiredSize.Height;
			}

			// Accept as much width as given
			res.Width = constraint.Width;

			// Example: if child 3 is 24 high, the panel asks for 50 in narrow mode (24+24+2) and
			// 24 in wide mode.
			return res;
		}
	}
}
