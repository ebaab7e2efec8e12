/*
 * A control that paints a two-colour gradient, its Text centred and a one-pixel frame into an
 * off-screen bitmap, then copies that bitmap to the screen in one draw. After that,
 * Control_LabelTools.DrawLabel paints either the title label, when one is set, or else every label
 * added through AddLabel. Setting TitleLabel also resizes the panel and moves it to the top-left
 * corner. The gradient colours swap while the control holds mouse capture, unless _ReverseGradient
 * flips that rule back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WindowsControl
{
    /// <summary>
    /// This Class is just like a regular panel, but with more advanced graphic interface
    /// </summary>
    public class Control_Panel : System.Windows.Forms.Control
    {
        private bool _bIsTitle;
        private Label _lbTitle;
        private Bitmap _DoubleBuffer;
        private bool _ReverseGradient;
        private System.ComponentModel.IContainer components;


        private List<Label> _listLabel = new List<Label>();


        private Color _EndColor = System.Drawing.Color.White;
        private Color _StartColor = System.Drawing.Color.Black;
        private GradientFill.FillDirection _FillDirection = GradientFill.FillDirection.TopToBottom;

        public Control_Panel()
        {
            InitializeComponent();
            // The default constructor makes the panel as wide as the primary screen, whatever its
            // parent is.
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.Paint += new PaintEventHandler(Control_Panel_Paint);
        }

        public Control_Panel(Size size, Point pLocation)
        {
            //
            // Requis pour la prise en charge du Concepteur Windows Forms
            //
            InitializeComponent();
            this.Size = size;
            this.Location = pLocation;
            this.Paint += new PaintEventHandler(Control_Panel_Paint);
        }

        public Control_Panel(Size size, Point pLocation, Color startColor, Color endColor)
        {
            InitializeComponent();
            this.Size = size;
            this.Location = pLocation;
            this.StartColor = startColor;
            this.EndColor = endColor;

            this.Paint += new PaintEventHandler(Control_Panel_Paint);

        }

        private void Control_Panel_Paint(object sender, PaintEventArgs e)
        {
            // Capture is passed as the pressed flag, so the gradient colours swap while the
            // control holds mouse capture.
            this.DrawPanel(e.Graphics, this.Capture);
            if (isTitle)
            {
                // The title label is resized to the client area on every paint, overriding the
                // size set in the TitleLabel setter.
                this.TitleLabel.Size = this.ClientSize;
                Control_LabelTools.DrawLabel(this.TitleLabel, e.Graphics, this.ClientSize);

            }
            else
            {
                foreach (Label myLabel in _listLabel)
                {
                    // Labels are drawn at their own sizes, in the order they were added.
                    Control_LabelTools.DrawLabel(myLabel, e.Graphics, myLabel.Size);
                }
            }

        }

        public void AddLabel(Label label)
        {
            // Duplicates are allowed. These labels are painted only while no title label is set.
            _listLabel.Add(label);
        }
        public Label TitleLabel
        {
            // for header panel simplicity
            get { return this._lbTitle; }
            set
            {
                this._lbTitle = value;
                // Assigning null goes back to painting the added labels
                if (_lbTitle != null)
                {
                    _bIsTitle = true;
                    // The height is 10% of the primary screen height, rounded by Convert.ToInt32.
                    // A 320-pixel-high screen gives 32.
                    this.TitleLabel.Size = new Size(this.Width, Convert.ToInt32(Screen.PrimaryScreen.Bounds.Height * 0.1));
                    this.TitleLabel.Dock = DockStyle.Top;
                    this.TitleLabel.TextAlign = ContentAlignment.MiddleCenter;
                    // The panel takes the label's size, so it keeps its current width and becomes
                    // as high as the title.
                    this.Size = this.TitleLabel.Size;
                    this.Location = new Point(0, 0);
                }
                else
                    _bIsTitle = false;
            }
        }

        public bool isTitle { get { return _bIsTitle; } }


        /// <summary>
        /// The buffer is created at ClientSize on first use and rebuilt when the size changes.
        /// Assigning a new bitmap disposes the old one.
        /// </summary>
        private Bitmap DoubleBufferImage
        {
            get
            {
                // The buffer is rebuilt when it is missing or no longer matches ClientSize, for
                // example after a resize.
                if (this._DoubleBuffer == null || this._DoubleBuffer.Size != this.ClientSize)
                {
                    // Assigning through the property rather than the field lets the setter dispose
                    // of the previous bitmap.
                    this.DoubleBufferImage = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                }
                return this._DoubleBuffer;
            }
            set
            {
                if (this._DoubleBuffer != null)
                {
                    this._DoubleBuffer.Dispose();
                }
                this._DoubleBuffer = value;
            }
        }


        private void DrawPanel(System.Drawing.Graphics gr, bool pressed)
        {

            Graphics tmpGr = Graphics.FromImage(this.DoubleBufferImage);
            Rectangle Recta = this.ClientRectangle;
            if (_FillDirection == GradientFill.FillDirection.TopToBottom)
            {
                Recta.X = 0;
            }
            else
            {
                Recta.Y = 0;
            }
            // The XOR swaps the colours when exactly one of pressed and _ReverseGradient is true.
            // With pressed true and reverse false, the fill runs from _EndColor to _StartColor.
            GradientFill.Fill(tmpGr, Recta, pressed ^ _ReverseGradient ? _EndColor : _StartColor, pressed ^ _ReverseGradient ? _StartColor : _EndColor, _FillDirection);


            StringFormat SFormat = new StringFormat();
            SFormat.Alignment = StringAlignment.Center;
            SFormat.LineAlignment = StringAlignment.Center;
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
                tmpGr.DrawString(this.Text, this.Font, brush, this.ClientRectangle, SFormat);
            SFormat.Dispose();

            Recta = this.ClientRectangle;
            // Shrinking by one pixel keeps the right and bottom edges of the frame inside the
            // client area, because GDI+ draws a rectangle one pixel wider and higher than its
            // size.
            Recta.Width -= 1;
            Recta.Height -= 1;
            Pen MyPen = new Pen(SystemColors.WindowFrame);
            tmpGr.DrawRectangle(MyPen, Recta);
            MyPen.Dispose();

            // All drawing is done on the buffer first, so the screen receives the finished image
            // in a single call.
            gr.DrawImage(this.DoubleBufferImage, 0, 0);
            tmpGr.Dispose();
        }


        public Color StartColor
        {
            get { return this._StartColor; }
            // Each colour setter repaints the panel at once.
            set
            {
                this._StartColor = value;
                this.Invalidate();
            }
        }
        public Color EndColor
        {
            get { return this._EndColor; }
            set
            {
                this._EndColor = value;
                this.Invalidate();
            }
        }
        public GradientFill.FillDirection FillDirection
        {
            get
            {
                return this._FillDirection;
            }
            // Unlike the colour setters, this setter does not invalidate, so a new direction shows
            // only at the next repaint.
            set
            {
                this._FillDirection = value;
            }
        }




        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Code généré par le Concepteur de composants
        /// <summary>
        /// The container created here is disposed of in Dispose.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
