using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using QuanoNo;
using MultiTouchHockey;
namespace MobileGame
{
	public partial class FormGame : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed resources are released only on an explicit Dispose; the finalizer path skips
			// them and goes straight to the base class.
			if (disposing) 
			{
				// components stays null unless the designer adds a component that needs disposal.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// FormGame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "FormGame";
			this.Text = "Hockey D2 MultiTouch";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.FormGame_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormGame_MouseUp);
            this.DoubleClick += new EventHandler(FormGame_DoubleClick);
            this.Click += new EventHandler(FormGame_Click);

            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormGame_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormGame_MouseMove);
			this.ResumeLayout(false);

		}
        #endregion
    }
}
