/*
 * Shows a header panel with an information panel beneath it, and clicking the header folds the
 * information panel away or expands it again. Folding and unfolding change the information panel's
 * height in a synchronous loop, using a step chosen from FoldEffect, down to zero or up to
 * _iMaxSizePanelID, and raise RefreshEvent with the panel ID after every step. The _bDeployed flag
 * decides which way the next click goes. Painting goes through DrawPanel, which fills a shared
 * buffer with a gradient and a border and then copies it out. Each panel's paint handler sets the
 * shared colour fields first and then draws the labels registered for that panel, and the
 * control's own Paint composes both panels into one off-screen bitmap.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.WindowsMobile.Status;

namespace WindowsControl
{
    public class Control_PanelInformationFold : Control
    {

        /// <summary>
        /// Selects the height step GetFoldValue returns: 10, 5 or 1 pixels, or for None the whole
        /// height, so the change finishes in one step.
        /// </summary>
        public enum FoldSpeedEffect
        {
            Fast,
            Normal,
            Slow,
            None
        }

        private IContainer components;

        public Panel _panelLite;

        public Panel _panelInfos;

        /// <summary>
        /// Passed unchanged to RefreshEvent handlers, so one handler can tell several of these
        /// controls apart.
        /// </summary>
        public int _iPanelID;

        /// <summary>
        /// Starts true, so the first click folds; it records direction, not the actual height, and
        /// DeployedInfos can change it without moving the panel.
        /// </summary>
        private bool _bDeployed = true;

        /// <summary>
        /// Label entries are drawn onto the header at paint time; any other entry is added to the
        /// header's Controls instead.
        /// </summary>
        private List<Control> _listControlPanelLite = new List<Control>();

        /// <summary>
        /// Every entry is hidden on each fold step and shown on each unfold step.
        /// </summary>
        public List<Control> _listControlPanelInfos = new List<Control>();

        /// <summary>
        /// Target height of an unfold; an unfold changes nothing once the height is already at or
        /// above it.
        /// </summary>
        public int _iMaxSizePanelID;

        private string _strInfosName;

        private Control_PanelInformationFold.FoldSpeedEffect _FoldSpeed;

        public delegate void Event(int iPanelID, bool bFold);

        /// <summary>
        /// Null while no handler is attached, which both fold loops check before invoking.
        /// </summary>
        private Control_PanelInformationFold.Event _refreshEvent;

        /// <summary>
        /// Shared by both panels' DrawPanel calls and recreated whenever the requested size
        /// differs, so with a 240x30 header and a 240x100 info panel each composite paint allocates
        /// it twice.
        /// </summary>
        private Bitmap _DoubleBuffer;

        private Color _EndColor = Color.White;

        private Color _StartColor = Color.Black;

        /// <summary>
        /// When true, swaps the gradient's start and end colours; holding mouse capture swaps them
        /// back.
        /// </summary>
        private bool _ReverseGradient;

        private GradientFill.FillDirection _FillDirection = GradientFill.FillDirection.TopToBottom;

        /// <summary>
        /// Only wires handlers and positions; the info panel sits at y=30 under the header, and
        /// sizes are set later through SizePanelLite and SizePanelInfos.
        /// </summary>
        public Control_PanelInformationFold()
        {
            this._panelLite = new Panel();
            this._panelLite.Click += new EventHandler(this._panelLite_Click);
            this._panelLite.Location = new Point(0, 0);
            this._panelLite.Paint += new PaintEventHandler(this._panelLite_Paint);
            this._panelInfos = new Panel();
            this._panelInfos.Location = new Point(0, 30);
            this._panelInfos.Paint += new PaintEventHandler(this._panelInfos_Paint);
            this.Paint += new PaintEventHandler(this.Control_PanelInformationFold_Paint);
        }

        private void Control_PanelInformationFold_Paint(object sender, PaintEventArgs e)
        {
            // A fresh bitmap per paint, separate from _DoubleBuffer; DrawPanel draws at the
            // origin, so the header, painted second, lies over the top of the info panel's image.
            Bitmap bitmap = new Bitmap(base.ClientRectangle.Width, base.ClientRectangle.Height);
            Graphics graphic = Graphics.FromImage(bitmap);
            this._panelInfos_Paint(this._panelInfos, new PaintEventArgs(graphic, base.ClientRectangle));
            this._panelLite_Paint(this._panelLite, new PaintEventArgs(graphic, base.ClientRectangle));
            e.Graphics.DrawImage(bitmap, 0, 0);
            graphic.Dispose();
            bitmap.Dispose();
        }

        public void _panelLite_Click(object sender, EventArgs e)
        {
            if (this._bDeployed)
            {
                this.FoldPanelInfos();
            }
            else
            {
                this.UnFoldPanelInfos();
            }
            // Repaints once, after the whole fold or unfold loop has run.
            base.Refresh();
        }

        private void FoldPanelInfos()
        {
            int foldValue = this.GetFoldValue();
            // Runs with no delay or repaint between steps: a 100-pixel panel on Normal takes 20
            // steps and fires RefreshEvent 20 times with bFold true, stopping once the height is
            // no longer above zero.
            while (this._panelInfos.Size.Height > 0)
            {
                foreach (Control control in this._listControlPanelInfos)
                {
                    control.Visible = false;
                }
                this._panelInfos.Visible = false;
                this._panelInfos.Size = new Size(this._panelInfos.Size.Width, this._panelInfos.Size.Height - foldValue);
                if (this._refreshEvent != null)
                {
                    this._refreshEvent.Invoke(this._iPanelID, true);
                }
            }
            this._bDeployed = false;
        }

        public int GetFoldValue()
        {
            int i;
            switch (this._FoldSpeed)
            {
                case Control_PanelInformationFold.FoldSpeedEffect.Fast:
                    {
                        i = 10;
                        break;
                    }
                case Control_PanelInformationFold.FoldSpeedEffect.Normal:
                    {
                        i = 5;
                        break;
                    }
                case Control_PanelInformationFold.FoldSpeedEffect.Slow:
                    {
                        i = 1;
                        break;
                    }
                case Control_PanelInformationFold.FoldSpeedEffect.None:
                    {
                        // One step equal to the full height means a fold or unfold finishes in a
                        // single pass. With no maximum set, the height shown now is the full one.
                        i = Math.Max(this._iMaxSizePanelID, this._panelInfos.Height);
                        break;
                    }
                // Values outside the enum, reachable by casting an int, fall back to the Normal
                // step.
                default:
                    {
                        i = 5;
                        break;
                    }
            }
            return i;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        public event Control_PanelInformationFold.Event RefreshEvent
        {
            // Synchronized on an instance accessor locks the control itself while the delegate is
            // combined or removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._refreshEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._refreshEvent -= value;
            }
        }

        public bool DeployedInfos
        {
            get
            {
                return this._bDeployed;
            }
            set
            {
                this._bDeployed = value;
            }
        }

        public Control_PanelInformationFold.FoldSpeedEffect FoldEffect
        {
            get
            {
                return this._FoldSpeed;
            }
            set
            {
                this._FoldSpeed = value;
            }
        }

        public string NameControl
        {
            get
            {
                return this._strInfosName;
            }
            set
            {
                this._strInfosName = value;
            }
        }

        /// <summary>
        /// Only queued here; the control is drawn or added to the header at paint time.
        /// </summary>
        public void AddControlPanelLite(Control control)
        {
            this._listControlPanelLite.Add(control);
        }

        public void AddControlPanelInfos(Control control)
        {
            this._listControlPanelInfos.Add(control);
        }

        /// <summary>
        /// Called by the header panel or by the control's own Paint; in the latter case the
        /// graphics belongs to the composite bitmap.
        /// </summary>
        private void _panelLite_Paint(object sender, PaintEventArgs e)
        {
            // The colours are shared fields, so each paint handler sets its own pair before
            // DrawPanel. The fields are set, not the properties, which would invalidate the
            // control again.
            this._StartColor = Color.Gray;
            this._EndColor = Color.Silver;
            Size clientSize = ((Panel)sender).ClientSize;
            this.DrawPanel(e.Graphics, base.Capture, clientSize);
            foreach (Control control in this._listControlPanelLite)
            {
                // A non-Label entry throws on the cast and reaches the catch, which adds it to the
                // header as a child control; any other exception inside the try does the same.
                try
                {
                    ((Label)control).Size = clientSize;
                    if (this._panelLite.Visible)
                    {
                        Control_LabelTools.DrawLabel((Label)control, e.Graphics, clientSize);
                    }
                }
                catch
                {
                    this._panelLite.Controls.Add(control);
                }
            }
        }

        private void _panelInfos_Paint(object sender, PaintEventArgs e)
        {
            // A fully folded panel draws nothing, not even its gradient.
            if (this._panelInfos.Height != 0)
            {
                this._StartColor = Color.Silver;
                this._EndColor = Color.White;
                Size clientSize = ((Panel)sender).ClientSize;
                if (this._panelInfos.Visible)
                {
                    this.DrawPanel(e.Graphics, base.Capture, clientSize);
                    foreach (Control control in this._listControlPanelInfos)
                    {
                        // Failures, including non-Label entries, are swallowed, so such controls
                        // never appear in the info panel.
                        try
                        {
                            Control_LabelTools.DrawLabel((Label)control, e.Graphics, clientSize);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        public Size SizePanelInfos
        {
            get
            {
                return this._panelInfos.Size;
            }
            set
            {
                this._panelInfos.Size = value;
            }
        }

        public Size SizePanelLite
        {
            get
            {
                return this._panelLite.Size;
            }
            set
            {
                this._panelLite.Size = value;
            }
        }

        private void UnFoldPanelInfos()
        {
            int foldValue = this.GetFoldValue();
            // Grows by whole steps and can pass the maximum: from 0 toward 12 on Fast the height
            // goes to 10, then to 20, and stays at 20.
            while (this._panelInfos.Size.Height < this._iMaxSizePanelID)
            {
                this._panelInfos.Size = new Size(this._panelInfos.Size.Width, this._panelInfos.Size.Height + foldValue);
                // The width becomes the sum of both panel widths, while the control keeps its
                // current height.
                base.Size = new Size(this._panelLite.Size.Width + this._panelInfos.Size.Width, base.Size.Height);
                foreach (Control control in this._listControlPanelInfos)
                {
                    control.Visible = true;
                }
                this._panelInfos.Visible = true;
                if (this._refreshEvent != null)
                {
                    this._refreshEvent.Invoke(this._iPanelID, false);
                }
            }
            // Set even when the loop did not run because the height had already reached the
            // maximum.
            this._bDeployed = true;
        }

        public void UpdatePanel()
        {
        }

        /// <summary>
        /// The setter disposes the previous bitmap before storing the new one, so assigning null
        /// frees it; Dispose relies on this.
        /// </summary>
        private Bitmap DoubleBufferImage
        {
            get
            {
                // DrawPanel sets it at the size of the area it paints.
                if (this._DoubleBuffer == null)
                {
                    this._DoubleBuffer = new Bitmap(base.ClientSize.Width, base.ClientSize.Height);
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

        /// <summary>
        /// The pressed argument comes from base.Capture, so the gradient is reversed while the
        /// control holds mouse capture.
        /// </summary>
        private void DrawPanel(Graphics gr, bool pressed, Size size)
        {
            Graphics bufferImage;
            Rectangle clientRectangle;
            // The buffer takes the size of the area being painted; the control keeps its own.
            if (this._DoubleBuffer == null || this._DoubleBuffer.Size != size)
                this.DoubleBufferImage = new Bitmap(size.Width, size.Height);
            bufferImage = Graphics.FromImage(this.DoubleBufferImage);
            clientRectangle = new Rectangle(Point.Empty, size);
            if (this._FillDirection == GradientFill.FillDirection.LeftToRight)
            {
                clientRectangle.X = 0;
            }
            else
            {
                clientRectangle.Y = 0;
            }
            // XOR sets the order: pressed true with _ReverseGradient false, or the reverse, draws
            // from EndColor to StartColor, while equal flags draw from StartColor to EndColor.
            GradientFill.Fill(bufferImage, clientRectangle, (pressed ^ this._ReverseGradient ? this._EndColor : this._StartColor), (pressed ^ this._ReverseGradient ? this._StartColor : this._EndColor), this._FillDirection);
            clientRectangle = new Rectangle(Point.Empty, size);
            // One pixel comes off each dimension because DrawRectangle covers width+1 by height+1
            // pixels, which would put the right and bottom edges outside the bitmap.
            clientRectangle.Width = clientRectangle.Width - 1;
            clientRectangle.Height = clientRectangle.Height - 1;
            Pen pen = new Pen(SystemColors.WindowFrame);
            bufferImage.DrawRectangle(pen, clientRectangle);
            pen.Dispose();
            // Copied to the target's origin, whatever area the caller is painting.
            gr.DrawImage(this.DoubleBufferImage, 0, 0);
            bufferImage.Dispose();
        }

        /// <summary>
        /// Invalidate repaints, but both paint handlers reassign the colour fields before drawing,
        /// so a value set here is replaced on the next paint.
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
                base.Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            // Goes through the setter so that the buffer bitmap is disposed.
            if (disposing)
                this.DoubleBufferImage = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting this does not invalidate; the new direction shows on the next paint.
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
            }
        }

        /// <summary>
        /// As with EndColor, the paint handlers overwrite this field before each DrawPanel.
        /// </summary>
        public Color StartColor
        {
            get
            {
                return this._StartColor;
            }
            set
            {
                this._StartColor = value;
                base.Invalidate();
            }
        }

    }

}
