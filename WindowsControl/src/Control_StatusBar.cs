/*
 * Paints a phone-style status bar: a gradient background with a frame, a signal-strength picture
 * on the left, the operator name, the current time in the centre and a battery picture on the
 * right. Each reading comes from SystemState when the bar paints. The two pictures are loaded from
 * bitmaps embedded in this assembly on every paint and disposed once drawn. Everything is drawn
 * into an off-screen bitmap kept at the client size, then copied to the screen in one step. New
 * readings appear whenever the bar repaints, for example after a colour setter calls Invalidate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Status;

namespace WindowsControl
{
    public class Control_StatusBar : Control
    {
        #region Variable
        /// <summary>
        /// Container created by InitializeComponent and released by Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The assembly that contains this class; its manifest resources hold the signal and
        /// battery bitmaps.
        /// </summary>
        private Assembly _asm = Assembly.GetExecutingAssembly();

        #region CD : Variable CD

        /// <summary>
        /// Loaded and disposed within each OnPaint, so they hold no usable picture between paints.
        /// </summary>
        private Bitmap _bmpNetwork;
        private Bitmap _bmpBattery;

        #endregion

        #region CD : Variables Double Buffer

        /// <summary>
        /// Created at the client size on first use and kept between paints of the same size.
        /// </summary>
        private Bitmap _DoubleBuffer;

        #endregion

        #region CD : Variable Link

        /// <summary>
        /// Gradient colours and direction used by OnPaint; by default the gradient runs from black
        /// to white, top to bottom.
        /// </summary>
        private Color _EndColor = Color.White;
        private Color _StartColor = Color.Black;
        private GradientFill.FillDirection _FillDirection = GradientFill.FillDirection.TopToBottom;

        #endregion

        #endregion

        #region Initialiser

        /// <summary>
        /// Places the bar at the top-left corner of its parent.
        /// </summary>
        public Control_StatusBar()
        {
            this.InitializeComponent();
            this.Location = new Point(0, 0);
        }

        public Control_StatusBar(Size size)
        {
            this.InitializeComponent();

            this.Size = size;
            this.Location = new Point(0, 0);

            SystemState.CellularSystemConnectedEdge.ToString();
            SystemState.CellularSystemConnectedGprs.ToString();
            SystemState.CellularSystemConnectedHsdpa.ToString();
        }

        /// <summary>
        /// Adding itself to the container means that disposing the container also disposes this
        /// bar.
        /// </summary>
        public Control_StatusBar(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        /// <summary>
        /// Drawing order is gradient, frame, signal picture, operator name, time, battery picture,
        /// then one copy to the screen. Later steps draw over earlier ones.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics grDraw = Graphics.FromImage(this.DoubleBufferImage);

            Rectangle rec;
            rec = this.ClientRectangle;

            if (_FillDirection == GradientFill.FillDirection.TopToBottom)
                rec.X = 0;
            else
                rec.Y = 0;

            // The gradient runs from _StartColor to _EndColor across the whole client area.
            GradientFill.Fill(grDraw, rec, _StartColor, _EndColor, _FillDirection);

            // DrawRectangle covers one pixel more than the given size, so shrinking by one keeps
            // the frame inside the control.
            rec = this.ClientRectangle;
            rec.Width -= 1;
            rec.Height -= 1;

            Pen p = new Pen(SystemColors.WindowFrame);

            grDraw.DrawRectangle(p, rec);
            p.Dispose();

            #region Draw image network
            
            // The strength, from 0 to 100, is rounded up to one of 20, 40, 60, 80 and 100, each
            // with its own embedded bitmap: 0 to 20 is 20, 21 to 40 is 40. The names must match
            // the full manifest resource names, namespace included.
            switch (Math.Min(100, Math.Max(20, (SystemState.PhoneSignalStrength + 19) / 20 * 20)))
            {
                // The Min and Max clamp make every strength land on one of these five cases. For
                // example, 55 gives (55 + 19) / 20 * 20 = 60, the Medium picture; negative values
                // give 20, and values over 100 give 100.
                case 20:
                    _bmpNetwork = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Reseau.VeryLow.bmp"));
                    break;
                case 40:
                    _bmpNetwork = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Reseau.Low.bmp"));
                    break;
                case 60:
                    _bmpNetwork = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Reseau.Medium.bmp"));
                    break;
                case 80:
                    _bmpNetwork = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Reseau.High.bmp"));
                    break;
                case 100:
                    _bmpNetwork = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Reseau.VeryHigh.bmp"));
                    break;
            }

            // White pixels in both pictures are left undrawn, so the gradient shows through.
            ImageAttributes ia = new ImageAttributes();
            ia.SetColorKey(Color.White, Color.White);

            int iWidthPicture = 0;
            int iHeightPicture = 0;

            // A picture whose height differs from the bar's either way is scaled to 30% of the bar
            // width and 90% of its height, drawn at x 3 and 10% down. For 240 by 26 that is 72 by
            // 23 at (3, 3).
            if ((_bmpNetwork.Height > this.Height) || (_bmpNetwork.Height < this.Height))
            {
                iWidthPicture = Convert.ToInt32(this.Width * 0.3);
                iHeightPicture = Convert.ToInt32(this.Height * 0.9);

                using (Image imgResized = Control_Image.ResizePicture(_bmpNetwork, new System.Drawing.Size(iWidthPicture, iHeightPicture)))
                    grDraw.DrawImage(imgResized,
                        new Rectangle(3, Convert.ToInt32(this.Height * 0.1), iWidthPicture, iHeightPicture),
                        0,
                        0,
                        iWidthPicture,
                        iHeightPicture,
                        GraphicsUnit.Pixel,
                        ia);
            }
            else
            {
                // A picture as tall as the bar is drawn unscaled at x 0, 10% down.
                grDraw.DrawImage(_bmpNetwork,
                    new Rectangle(0, Convert.ToInt32(this.Height * 0.1), _bmpNetwork.Width, _bmpNetwork.Height),
                    0,
                    0,
                    _bmpNetwork.Width,
                    _bmpNetwork.Height,
                    GraphicsUnit.Pixel,
                    ia);
            }

            // Disposed here; the next paint loads the bitmap again.
            _bmpNetwork.Dispose();

            #endregion

            // The operator name starts at 10% of the width and 20% of the height, which is 24 and
            // 5 for a bar of 240 by 26.
            Font fontOperator = new Font("Arial", 7, FontStyle.Bold);
            SolidBrush brushText = new SolidBrush(Color.Black);
            grDraw.DrawString(SystemState.PhoneOperatorName, fontOperator,
                brushText,
                new RectangleF(Convert.ToInt32(this.Width * 0.1), Convert.ToInt32(Height * 0.2), this.Width, this.Height));
            fontOperator.Dispose();

            DateTime currentTime = SystemState.Time;

            System.String currentMin;
            // Minutes are padded by hand and hours are not: 9 h 5 min shows as 9:05, and 14 h 30
            // min as 14:30.
            if (currentTime.Minute < 10)
                currentMin = currentTime.Hour + ":0" + currentTime.Minute;
            else
                currentMin = currentTime.Hour + ":" + currentTime.Minute;

            Font fontTime = new Font("Arial", 7, FontStyle.Bold);

            // The time is centred by starting half its measured width left of the middle.
            // MeasureString uses the same font as DrawString so the two widths agree.
            grDraw.DrawString(currentMin, fontTime,
                brushText,
                new RectangleF(this.Width / 2 - Convert.ToInt32((grDraw.MeasureString(currentMin, fontTime).Width) / 2),
                    Convert.ToInt32(Height * 0.2), this.Width, this.Height));
            fontTime.Dispose();
            brushText.Dispose();

            #region Draw image battery

            // Each of the five BatteryLevel values maps to its own embedded bitmap; the names are
            // full manifest names, like the signal ones.
            switch (SystemState.PowerBatteryStrength)
            {
                case BatteryLevel.VeryLow:
                    _bmpBattery = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Batterie.10Pourcent.bmp"));
                    break;
                case BatteryLevel.Low:
                    _bmpBattery = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Batterie.30Pourcent.bmp"));
                    break;
                case BatteryLevel.Medium:
                    _bmpBattery = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Batterie.50Pourcent.bmp"));
                    break;
                case BatteryLevel.High:
                    _bmpBattery = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Batterie.80Pourcent.bmp"));
                    break;
                case BatteryLevel.VeryHigh:
                    _bmpBattery = new Bitmap(_asm.GetManifestResourceStream("WindowsControl.Resources.Batterie.100Pourcent.bmp"));
                    break;
            }

            // The same attributes object is reused for the battery picture, still keying out
            // white.
            ia.SetColorKey(Color.White, Color.White);

            // When scaled, the battery picture is 70% of the bar height and centred vertically,
            // 5 pixels from the right edge. For 240 by 26 it is 72 by 18 at (163, 4).
            if ((_bmpBattery.Height > this.Height) || (_bmpBattery.Height < this.Height))
            {
                iWidthPicture = Convert.ToInt32(this.Width * 0.3);
                iHeightPicture = Convert.ToInt32(this.Height * 0.7);

                using (Image imgResized = Control_Image.ResizePicture(_bmpBattery, new Size(iWidthPicture, iHeightPicture)))
                    grDraw.DrawImage(imgResized,
                        new Rectangle(this.Width - iWidthPicture - 5, Convert.ToInt32(this.Height * 0.5) - iHeightPicture / 2,
                        iWidthPicture,
                        iHeightPicture),
                        0,
                        0,
                        iWidthPicture,
                        iHeightPicture,
                        GraphicsUnit.Pixel,
                        ia);
            }
            else
            {
                // When drawn at its own size, the picture sits 5 pixels from the right edge,
                // centred vertically.
                grDraw.DrawImage(_bmpBattery,
                    new Rectangle(Width - _bmpBattery.Width - 5, Convert.ToInt32(this.Height * 0.5) - _bmpBattery.Height / 2, _bmpBattery.Width, _bmpBattery.Height),
                    0,
                    0,
                    _bmpBattery.Width,
                    _bmpBattery.Height,
                    GraphicsUnit.Pixel,
                    ia);
            }

            // The battery bitmap is disposed after every paint; the attributes object is freed
            // once both pictures are drawn.
            _bmpBattery.Dispose();
            ia.Dispose();

            #endregion

            // Copies the finished image to the screen in one step, then releases the buffer's
            // Graphics.
            e.Graphics.DrawImage(this.DoubleBufferImage, 0, 0);

            grDraw.Dispose();

        }

        #region CD : Double buffer

        /// <summary>
        /// The getter creates the buffer at the client size if there is none or its size has
        /// changed. The setter disposes the old buffer before storing the new one.
        /// </summary>
        private Bitmap DoubleBufferImage
        {
            get
            {
                // Assigns through the setter, so a buffer of the old size is disposed before the
                // new one is stored. This size check lets the bar follow resizes without a resize
                // handler.
                if (_DoubleBuffer == null || _DoubleBuffer.Size != this.ClientSize)
                    DoubleBufferImage = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

                return _DoubleBuffer;
            }
            set
            {
                if (_DoubleBuffer != null)
                    _DoubleBuffer.Dispose();
                _DoubleBuffer = value;
            }
        }
        #endregion

        #region CD : Methodes

        /// <summary>
        /// Couleur de départ du gradient
        /// </summary>
        public Color StartColor
        {
            get { return this._StartColor; }
            set 
            { 
                this._StartColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Couleur de fin du gradient
        /// </summary>
        public Color EndColor
        {
            get
            {
                return this._EndColor;
            }
            set
            {
                this._EndColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Direction du gradient
        /// </summary>
        public GradientFill.FillDirection FillDirection
        {
            get
            {
                return this._FillDirection;
            }
            // Unlike the colour setters, this one does not call Invalidate, so the new direction
            // shows on the next paint.
            set
            {
                this._FillDirection = value;
               
            }
        }

        #endregion
    }
}
