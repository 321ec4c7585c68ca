/*
 * Settable data for one grid tile: image strings, text, cell position with spans, a background
 * colour and a Type to navigate to.
 */
using System;
using Xamarin.Forms;

namespace caltaVo.Resources.layout.util
{
    public class WelcomeSquarePageItem
    {
        public string IconImage { get; set; }
        public string BackgroundImage { get; set; }
        public string Text { get; set; }
        public int Column { get; set; }
        /// <summary>
        /// Spans default to one cell.
        /// </summary>
        public int ColumnSpan { get; set; } = 1;
        public int Row { get; set; }
        public int RowSpan { get; set; } = 1;
        public Type NavigateType { get; set; }
        public Color BackgroundColor { get; set; }
    }
}
