using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsControl
{
    /// <summary>
    /// Draws labels that a control paints itself instead of holding them as child controls.
    /// </summary>
    public static class Control_LabelTools
    {
        /// <summary>
        /// Draws the label's Text in its Font and ForeColor at its Location, in a box of the given
        /// size, aligned as its TextAlign says.
        /// </summary>
        public static void DrawLabel(Label label, Graphics gr, Size size)
        {
            int iAlign = (int)label.TextAlign;
            StringFormat format = new StringFormat();

            // ContentAlignment holds one bit per place: Left, Center, Right on each of the rows Top,
            // Middle, Bottom.
            if ((iAlign & (int)(ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                format.Alignment = StringAlignment.Center;
            else if ((iAlign & (int)(ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                format.Alignment = StringAlignment.Far;

            if ((iAlign & (int)(ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                format.LineAlignment = StringAlignment.Center;
            else if ((iAlign & (int)(ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                format.LineAlignment = StringAlignment.Far;

            using (SolidBrush brush = new SolidBrush(label.ForeColor))
            {
                gr.DrawString(label.Text, label.Font, brush, new RectangleF(label.Location, size), format);
            }
        }
    }
}
