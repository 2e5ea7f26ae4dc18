using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace QuickMail.View.Controls
{
    /// <summary>
    /// Draws an arrow on a sorted column header: up for ascending, down for descending.
    /// </summary>
    public class SortAdorner : Adorner
    {
        private static readonly Geometry AscendingArrow = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        private static readonly Geometry DescendingArrow = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

        public ListSortDirection Direction { get; private set; }

        public SortAdorner(UIElement element, ListSortDirection direction) : base(element)
        {
            Direction = direction;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // No room for an arrow on a very narrow header.
            if (AdornedElement.RenderSize.Width < 20) return;

            drawingContext.PushTransform(new TranslateTransform(AdornedElement.RenderSize.Width - 15,
                                                                (AdornedElement.RenderSize.Height - 5) / 2));
            drawingContext.DrawGeometry(Brushes.Black, null,
                                        Direction == ListSortDirection.Ascending ? AscendingArrow : DescendingArrow);
            drawingContext.Pop();
        }
    }
}
