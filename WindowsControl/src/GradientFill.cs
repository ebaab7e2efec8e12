using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WindowsControl
{
    /// <summary>
    /// Fills a rectangle with a gradient from one colour to another.
    /// </summary>
    public static class GradientFill
    {
        public enum FillDirection
        {
            LeftToRight,
            TopToBottom
        }

        /// <summary>
        /// Fills rec from startColor to endColor, rightwards for LeftToRight and downwards for
        /// TopToBottom. A rectangle with no area draws nothing.
        /// </summary>
        public static void Fill(Graphics gr, Rectangle rec, Color startColor, Color endColor, FillDirection fillDirection)
        {
            if (rec.Width <= 0 || rec.Height <= 0)
                return;

            using (LinearGradientBrush brush = new LinearGradientBrush(rec, startColor, endColor,
                fillDirection == FillDirection.LeftToRight ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical))
            {
                gr.FillRectangle(brush, rec);
            }
        }
    }
}
