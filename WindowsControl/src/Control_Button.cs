/*
 * Draws a push button with a two-colour gradient, a one-pixel frame and either centred text or a
 * centred picture, and swaps the gradient's colour order while it is pressed. Each drawing is
 * built in an off-screen bitmap and then copied to the target in one step. OnPaint draws through
 * the paint Graphics, while the mouse and key handlers draw straight to the screen so the pressed
 * look shows at once. A left press captures the mouse, so the pressed look follows the cursor in
 * and out of the bounds. Enter or Space give the same press and click from the keyboard. The class
 * keeps its own enabled flag, which greys the text and blocks clicks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace WindowsControl
{
    public class Control_Button : Control
    {
        /// <summary>
        /// Picks what DrawButton puts over the gradient: the Text string, or the picture held by
        /// _ciImage.
        /// </summary>
        public enum ButtonType
        {
            TextButton = 0,
            ImageButton = 1
        }
        #region Variable

        /// <summary>
        /// Last pointer position in client coordinates while the mouse is captured. OnPaint and
        /// OnMouseMove test whether it lies inside ClientRectangle to choose the pressed or
        /// released look.
        /// </summary>
        Point lastCursorCoordinates;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set at the start of OnKeyDown and cleared there for keys the button does not handle.
        /// OnKeyUp raises a click only when it is true, so a key released without a matching
        /// key-down on this button does nothing.
        /// </summary>
        bool gotKeyDown = false;

        #region CD : Variables Double Buffer

        /// <summary>
        /// Off-screen bitmap of the client size, reached through DoubleBufferImage, which creates
        /// and disposes it.
        /// </summary>
        private Bitmap _DoubleBuffer;

        #endregion

        #region CD : Variable Link

        private Color _EndColor = Color.White;
        private Color _StartColor = Color.Black;
        private GradientFill.FillDirection _FillDirection = GradientFill.FillDirection.TopToBottom;
        private bool _ReverseGradient = false;
        /// <summary>
        /// _StartOffset and _EndOffset are the widths in pixels of solid bands before and after the
        /// gradient. With TopToBottom they are taken off the left and right edges; with any other
        /// direction they are taken off the top and bottom.
        /// </summary>
        private int _StartOffset = 0;
        private int _EndOffset = 0;
        #endregion

        #region CD : Variable Button
        /// <summary>
        /// The ForeColor saved by disableControl and restored by enableControl.
        /// </summary>
        Color initColor = new Color();
        private ButtonType _buttonType = ButtonType.TextButton;
        #endregion

        #region CD : Variables Image
        /// <summary>
        /// Holds the picture and the colour that is keyed out as transparent when the picture is
        /// drawn.
        /// </summary>
        Control_Image _ciImage = new Control_Image();

        /// <summary>
        /// This flag is the button's own enabled state; the base Control.Enabled is left untouched
        /// by it.
        /// </summary>
        private bool _Enabled = true;
        #endregion
        #endregion

        #region Initialiseur

        /// <summary>
        /// Keeps the current ForeColor as the colour to restore after the button is disabled.
        /// </summary>
        public Control_Button()
        {

            this.components = new System.ComponentModel.Container();
            this.initColor = this.ForeColor;

            this.Width = 80;
            this.Height = 20;
        }

        /// <summary>
        /// Builds a text button. Each colour setter calls Invalidate, so the first paint uses these
        /// values.
        /// </summary>
        public Control_Button(Size size, Point pLocation, Color colorStart, Color colorEnd, string strText)
        {
            this.components = new System.ComponentModel.Container();
            this.Size = size;
            this.Location = pLocation;
            this.StartColor = colorStart;
            this.EndColor = colorEnd;
            this.Text = strText;
            this.TypeButton = ButtonType.TextButton;
        }

        /// <summary>
        /// Builds a picture button. The picture is resized on every draw to fit the smaller side of
        /// the control.
        /// </summary>
        public Control_Button(Size size, Point pLocation, Color colorStart, Color colorEnd, Bitmap bmpImage)
        {
            this.components = new System.ComponentModel.Container();
            this.Size = size;
            this.Location = pLocation;
            this.StartColor = colorStart;
            this.EndColor = colorEnd;
            this.Image = bmpImage;
            this.TypeButton = ButtonType.ImageButton;
        }
        #endregion

        #region Accesseurs
        /// <summary>
        /// Direction du gradient
        /// </summary>
        public GradientFill.FillDirection FillDirection
        {
            get
            {
                return this._FillDirection;
            }
            set
            {
                this._FillDirection = value;
                // Invalidate queues a Paint, so the whole control is redrawn with the new
                // direction.
                this.Invalidate();
            }
        }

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
        /// Important du sens du gradient
        /// </summary>
        public bool ReverseGradient
        {
            get
            {
                return this._ReverseGradient;
            }
            // Unlike the other setters, this one does not call Invalidate, so the new order shows
            // on the next redraw.
            set
            {
                this._ReverseGradient = value;
            }
        }

        /// <summary>
        /// Offset de départ du gradient
        /// </summary>
        public int StartOffset
        {
            get
            {
                return this._StartOffset;
            }
            set
            {
                this._StartOffset = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Offset de fin du gradient
        /// </summary>
        public int EndOffset
        {
            get
            {
                return this._EndOffset;
            }
            set
            {
                this._EndOffset = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Disable
        /// </summary>

        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                // The property hides Control.Enabled, so the control still receives input, and the
                // mouse and click handlers check _Enabled themselves. Acting only on an actual
                // change keeps disableControl from saving DarkGray as the colour to restore when
                // false is set twice.
                if (_Enabled != value)
                {
                    _Enabled = value;

                    if (_Enabled)
                        enableControl();
                    else
                        disableControl();

                    this.Invalidate();
                }
            }
        }
        #endregion

        private Bitmap DoubleBufferImage
        {
            get
            {
                // The bitmap is created only when missing, so every draw between resizes reuses
                // the same one. OnResize clears it so the next draw builds a bitmap of the new
                // size.
                if (_DoubleBuffer == null)
                    _DoubleBuffer = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

                return _DoubleBuffer;
            }
            set
            {
                // Disposes the old bitmap before replacing it, so assigning null both frees the
                // buffer and forces it to be rebuilt.
                if (_DoubleBuffer != null)
                    _DoubleBuffer.Dispose();
                _DoubleBuffer = value;
            }
        }


        /// <summary>
        /// Conserve l'état du bouton ( Image/Texte )
        /// </summary>
        public ButtonType TypeButton
        {
            get
            {
                return this._buttonType;
            }
            // Setting Text does not switch back to TextButton; only this setter or the Image
            // setter changes the mode.
            set
            {
                this._buttonType = value;
            }
        }

        /// <summary>
        /// L'image
        /// </summary>
        public Bitmap Image
        {
            get
            {
                return this._ciImage.Image;
            }
            set
            {
                // Assigning any picture switches the button to image mode.
                this._ciImage.Image = value;

                this.TypeButton = ButtonType.ImageButton;
            }
        }

        #region Dessin animation

        #region OnResize
        protected override void OnResize(EventArgs e)
        {
            // The next draw recreates it at the new size: a size passing through zero, as when
            // Width is set before Height, makes no bitmap
            DoubleBufferImage = null;
            base.OnResize(e);
        }
        #endregion

        #region OnGotFocus
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }
        #endregion

        #region OnLostFocus
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }
        #endregion

        #region OnMouseMove
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only a drag that began with a left press on this button is tracked. Capture keeps
            // move events arriving after the pointer leaves the control.
            if (this.Capture)
            {
                Point p = new Point(e.X, e.Y);

                // Redraws only when the pointer crosses the border. On an 80-pixel-wide button,
                // moving from (10,5) to (90,5) draws it released, and moving back draws it
                // pressed.
                if (this.ClientRectangle.Contains(p) != this.ClientRectangle.Contains(lastCursorCoordinates))
                    DrawButton(this.ClientRectangle.Contains(p));

                lastCursorCoordinates = p;
            }
            base.OnMouseMove(e);
        }
        #endregion

        #region OnMouseDown
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this._Enabled)
            {
                // Storing the press point makes OnPaint draw the pressed look if a repaint comes
                // before the pointer moves.
                lastCursorCoordinates = new Point(e.X, e.Y);
                this.Capture = true;
                Focus();
                DrawButton(true);
            }
            base.OnMouseDown(e);
        }

        #endregion

        #region OnMouseUp
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // While the button is disabled, the MouseUp event is not raised either, because the
            // base call sits inside the check.
            if (this._Enabled)
            {
                // Releasing capture makes OnPaint draw the released look from now on.
                this.Capture = false;
                DrawButton(false);
                base.OnMouseUp(e);
            }
        }

        #endregion

        #region OnClick
        protected override void OnClick(EventArgs e)
        {
            // The toolkit raises Click on mouse-up, and OnKeyUp calls it, whatever _Enabled says.
            if (this._Enabled)
                base.OnClick(e);
        }
        #endregion

        #region OnKeyDown
        protected override void OnKeyDown(KeyEventArgs e)
        {
            this.gotKeyDown = true;
            switch (e.KeyCode)
            {
                // Enter and Space only show the pressed look here; the click comes from OnKeyUp.
                case Keys.Enter:
                case Keys.Space:
                    DrawButton(true);
                    break;
                // Arrow keys move focus among the parent's child controls: backward for Left and
                // Up, forward for Right and Down. The move ignores tab stops, enters nested
                // containers and wraps at the ends. These keys never reach the base handler, so
                // KeyDown is not raised for them.
                case Keys.Left:
                case Keys.Up:
                    Parent.SelectNextControl(this, false, false, true, true);
                    break;
                case Keys.Right:
                case Keys.Down:
                    Parent.SelectNextControl(this, true, false, true, true);
                    break;
                default:
                    // Any other key clears the flag and goes to the base handler as usual.
                    this.gotKeyDown = false;
                    base.OnKeyDown(e);
                    break;
            }
        }
        #endregion

        #region OnKeyUp
        protected override void OnKeyUp(KeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;
            // Keys.Return and Keys.Enter have the same value, so this matches the Enter case in
            // OnKeyDown.
            if (keyCode == Keys.Space || keyCode == Keys.Return)
            {
                if (this.gotKeyDown)
                {
                    DrawButton(false);
                    // OnClick still checks _Enabled, so a disabled button draws the press but
                    // raises no Click.
                    OnClick(EventArgs.Empty);
                    gotKeyDown = false;
                }
            }
            else
                base.OnKeyUp(e);
        }
        #endregion

        #region OnPaintBackground
        /// <summary>
        /// Left empty because DrawButton paints the client area from the buffer in one copy.
        /// Erasing first would only add a visible flash.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            // The pressed look is drawn only while the mouse is captured and its last position
            // lies inside the bounds.
            DrawButton(e.Graphics, (this.Capture && ClientRectangle.Contains(lastCursorCoordinates)));
        }

        /// <summary>
        /// Draws through CreateGraphics so a press or release shows at once, without waiting for a
        /// Paint message. Any exception is dropped; the next paint draws the button again.
        /// </summary>
        private void DrawButton(bool pressed)
        {
            try
            {
                Graphics gr = this.CreateGraphics();
                DrawButton(gr, pressed);
                gr.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the whole image in DoubleBufferImage, then copies it to gr. The XOR of pressed
        /// and _ReverseGradient picks the colour order. With neither flag set, the gradient runs
        /// from StartColor to EndColor. Either flag alone swaps the order, and both together
        /// restore it.
        /// </summary>
        private void DrawButton(Graphics gr, bool pressed)
        {
            Graphics grPaint = Graphics.FromImage(this.DoubleBufferImage);

            // The start band takes the gradient's first colour, so band and gradient join without
            // a visible edge.
            if (_StartOffset > 0)
            {
                using (SolidBrush brush = new SolidBrush((pressed ^ _ReverseGradient ? this.EndColor : this.StartColor)))
                {
                    if (_FillDirection == GradientFill.FillDirection.TopToBottom)
                        grPaint.FillRectangle(brush, 0, 0, _StartOffset, this.Height);
                    else
                        grPaint.FillRectangle(brush, 0, 0, this.Width, _StartOffset);
                }
            }

            Rectangle rec;
            rec = this.ClientRectangle;

            // Example with TopToBottom, width 80, StartOffset 10 and EndOffset 5: the start band
            // covers pixels 0 to 9, the gradient has X 10 and width 65, and the end band starts at
            // X 75 with width 5.
            if (_FillDirection == GradientFill.FillDirection.TopToBottom)
            {
                rec.X = _StartOffset;
                rec.Width = rec.Width - _StartOffset - _EndOffset;
            }
            else
            {
                rec.Y = _StartOffset;
                rec.Height = rec.Height - _StartOffset - _EndOffset;
            }

            GradientFill.Fill(grPaint, rec, (pressed ^ _ReverseGradient) ? EndColor : StartColor, (pressed ^ _ReverseGradient) ? StartColor : EndColor, _FillDirection);

            // The end band starts where the gradient rectangle ends and uses the gradient's last
            // colour.
            if (_EndOffset > 0)
            {
                using (SolidBrush brush = new SolidBrush((pressed ^ _ReverseGradient ? this.StartColor : this.EndColor)))
                {
                    if (_FillDirection == GradientFill.FillDirection.TopToBottom)
                        grPaint.FillRectangle(brush, rec.X + rec.Width, 0, _EndOffset, this.Height);
                    else
                        grPaint.FillRectangle(brush, 0, rec.Y + rec.Height, this.Width, _EndOffset);
                }
            }

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            // DrawRectangle covers one pixel more than the width and height it is given. Shrinking
            // the rectangle by one keeps the right and bottom lines inside the control.
            rec = this.ClientRectangle;
            rec.Width -= 1;
            rec.Height -= 1;

            Pen p = new Pen(SystemColors.WindowFrame);

            grPaint.DrawRectangle(p, rec);
            p.Dispose();

            // Draw str : type button
            if (TypeButton == ButtonType.TextButton)
            {
                // The text is drawn in ForeColor, centred both ways in the full client rectangle;
                // this ForeColor is DarkGray while the button is disabled.
                using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    grPaint.DrawString(this.Text, this.Font, brush, this.ClientRectangle, format); // Background
            }
            else
            {
                ImageAttributes ia = new ImageAttributes();
                // Pixels of exactly ColorTransparent are left undrawn, so the gradient shows
                // through them.
                ia.SetColorKey(_ciImage.ColorTransparent, _ciImage.ColorTransparent);
                int iWidthPicture;

                // The picture is a square of 85% of the smaller side. For 80 by 20,
                // Convert.ToInt32(20 * 0.85) gives 17.
                if (this.Width == this.Height)
                    iWidthPicture = Convert.ToInt32(this.Width * 0.85);
                else if (this.Width > this.Height)
                    iWidthPicture = Convert.ToInt32(this.Height * 0.85);
                else
                    iWidthPicture = Convert.ToInt32(this.Width * 0.85);



                // The destination and source rectangles have the same size, so the resized picture
                // is drawn unscaled with its top-left corner at the centred point. For 80 by 20
                // that point is (40 - 8, 10 - 8) = (32, 2).
                using (Image imgResized = Control_Image.ResizePicture(_ciImage.Image, new Size(iWidthPicture, iWidthPicture)))
                    grPaint.DrawImage(imgResized, new Rectangle(this.Width / 2 - iWidthPicture / 2, this.Height / 2 - iWidthPicture / 2,
                        this.Width, this.Height), 0, 0, this.Width, this.Height, GraphicsUnit.Pixel, ia);
                ia.Dispose();
            }
            format.Dispose();

            // Draw double buffer
            gr.DrawImage(this.DoubleBufferImage, 0, 0);
            grPaint.Dispose();
        }
        #endregion

        #region Infra

        /// <summary>
        /// When disposing is true and the container exists, the components container and the buffer
        /// bitmap are released; the buffer goes through the DoubleBufferImage setter, which
        /// disposes it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                this.DoubleBufferImage = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Evenements Contrôle

        /// <summary>
        /// Called by the Enabled setter on a change to false. It keeps the current ForeColor so
        /// enableControl can restore it, then greys the text.
        /// </summary>
        protected void disableControl()
        {
            this.initColor = this.ForeColor;
            this.ForeColor = Color.DarkGray;
        }

        protected void enableControl()
        {
            this.ForeColor = this.initColor;
        }
        #endregion
    }
}
