using Xamarin.Forms;

namespace CustomerApp.Controls
{
    /// <summary>
    /// A <see cref="RepeatableFlex"/> that wraps its items into rows of
    /// <see cref="UniformColumns"/> equal columns, each item as tall as it is wide when
    /// <see cref="IsSquare"/> is set.
    /// </summary>
    public class RepeatableWrapLayout : RepeatableFlex
    {
        public RepeatableWrapLayout()
        {
            Wrap = FlexWrap.Wrap;
            AlignContent = FlexAlignContent.Start;
        }

        /// <summary>
        /// The number of items in a row; 0 leaves the items at their own width.
        /// </summary>
        public int UniformColumns { get; set; }

        /// <summary>
        /// When true, each item's height follows its column width.
        /// </summary>
        public bool IsSquare { get; set; }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            if (UniformColumns > 0)
            {
                var columnWidth = width / UniformColumns;
                foreach (var child in Children)
                {
                    SetBasis(child, new FlexBasis(1f / UniformColumns, true));
                    if (IsSquare)
                    {
                        child.HeightRequest = columnWidth;
                    }
                }
            }

            base.LayoutChildren(x, y, width, height);
        }
    }
}
