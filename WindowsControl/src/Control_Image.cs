using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace WindowsControl
{
    /// <summary>
    /// Description résumée de Control_Image.
    /// </summary>
    public class Control_Image : System.Windows.Forms.Control
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Holds the caller's bitmap as given. Dispose here only releases components, so the
        /// bitmap's lifetime stays with the caller.
        /// </summary>
        private Bitmap _bmp;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants
        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Control_Image
            // 
            this.Name = "Control_Image";
            this.Size = new System.Drawing.Size(208, 177);
            this.ResumeLayout(false);
        }
        #endregion

        // Ctor
        private System.Drawing.Color _ColorTransparent = Color.White;
        public Control_Image()
        {
            //
            // Requis pour la prise en charge du Concepteur Windows Forms
            //
            InitializeComponent();


            this.Paint += new PaintEventHandler(Control_Image_Paint);

        }

        public Control_Image(System.Drawing.Size size, Point pLocation, Bitmap bmpImage)
        {
            //
            // Requis pour la prise en charge du Concepteur Windows Forms
            //
            InitializeComponent();
            this.Size = size;
            this.Location = pLocation;
            this.Image = bmpImage;

            this.Paint += new PaintEventHandler(Control_Image_Paint);

        }


        // Properties
        public Bitmap Image
        {
            get { return _bmp; }
            // A new picture is shown at once
            set { _bmp = value; this.Invalidate(); }
        }

        public Color ColorTransparent
        {
            get { return _ColorTransparent; }
            set { _ColorTransparent = value; }
        }

        /// <summary>
        /// Renders into an off-screen bitmap the size of the client area, keys out
        /// ColorTransparent, then copies the result to the screen. With no Image yet, nothing is
        /// drawn.
        /// </summary>
        private void Control_Image_Paint(object sender, PaintEventArgs paintg)
        {
            if (_bmp == null)
                return;
            Rectangle rect = this.ClientRectangle;
            Bitmap bmp = new Bitmap(rect.Width, this.ClientRectangle.Height);
            Graphics bmpgr = Graphics.FromImage(bmp);
            ImageAttributes myImageAttribute = new ImageAttributes();
            // Because the low and high keys are the same colour, only that exact colour becomes
            // transparent, not a range of colours.
            myImageAttribute.SetColorKey(_ColorTransparent, _ColorTransparent);  // On passe la couleur de transparence en fond transparent
            // A picture smaller than DpiX by DpiY pixels is drawn at its own size in the top-left
            // corner. Any other picture is rescaled to the control size. At 96 dpi, a 90x90
            // picture is drawn as it is, while a 96x50 picture goes through ResizePicture.
            if (_bmp.Width < bmpgr.DpiX && _bmp.Height < bmpgr.DpiY)
            {
                bmpgr.DrawImage(_bmp, new Rectangle(0, 0, _bmp.Width, _bmp.Height), 0, 0, _bmp.Width, _bmp.Height, System.Drawing.GraphicsUnit.Pixel, myImageAttribute);
            }
            else
            {
                // ResizePicture returns a bitmap exactly this.Size, so the source rectangle in
                // pixels matches the control size.
                using (System.Drawing.Image imgResized = ResizePicture(_bmp, this.Size))
                    bmpgr.DrawImage(imgResized, new Rectangle(0, 0, this.Width, this.Height), 0, 0, this.Width, this.Height, System.Drawing.GraphicsUnit.Pixel, myImageAttribute);
            }
            Graphics gr;
            // Output goes through a new Graphics from CreateGraphics, not the one in paintg. That
            // Graphics and both bitmaps are disposed right after.
            gr = this.CreateGraphics();
            gr.DrawImage(bmp, 0, 0, this.ClientRectangle, System.Drawing.GraphicsUnit.Pixel);
            bmp.Dispose();
            gr.Dispose();
            bmpgr.Dispose();
            myImageAttribute.Dispose();


        }
        // Resize une image aux dimension passé en param
        // Peu importe les dimensions de l'image de base
        public static Image ResizePicture(Image image, Size maxSize)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image", "Null passed to ResizePictureToMaximum");
            }
            // The two branches differ only in the zero guard on heightPercentage. In both, the
            // picture keeps its proportions, scaled by the smaller ratio, and the result is a
            // maxSize bitmap with a white background wherever the picture does not cover it.
            if (image.Width > maxSize.Width || image.Height > maxSize.Height)
            {
                System.Drawing.Image img = new Bitmap(maxSize.Width, maxSize.Height);
                using (Graphics grImg = Graphics.FromImage(img))
                {
                    grImg.Clear(Color.White);

                    // A 200 wide target over a 300 wide image gives 0.67, and over a 90 wide image
                    // gives 2.22.
                    float widthPercentage = (float)maxSize.Width / image.Width;
                    float heightPercentage = (float)maxSize.Height / image.Height;
                    int newwidth = maxSize.Width;
                    int newheight = maxSize.Height;
                    if (widthPercentage > heightPercentage)
                    {
                        if (heightPercentage != 0)
                        {
                            newwidth = (int)(Math.Ceiling(image.Width * heightPercentage));
                        }
                    }
                    else if (heightPercentage > widthPercentage)
                    {
                        newheight = (int)(Math.Ceiling(image.Height * widthPercentage));
                    }
                    grImg.DrawImage(image, new Rectangle(0, 0, newwidth, newheight), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                }
                return img;
            }
            else
            {
                System.Drawing.Image img = new Bitmap(maxSize.Width, maxSize.Height);
                using (Graphics grImg = Graphics.FromImage(img))
                {
                    grImg.Clear(Color.White);

                    float widthPercentage = (float)maxSize.Width / image.Width;
                    float heightPercentage = (float)maxSize.Height / image.Height;
                    int newwidth = maxSize.Width;
                    int newheight = maxSize.Height;
                    if (widthPercentage > heightPercentage)
                    {
                        // In this branch the image fits inside maxSize, so both ratios are at
                        // least 1.
                        newwidth = (int)(Math.Ceiling(image.Width * heightPercentage));
                    }
                    else if (heightPercentage > widthPercentage)
                    {
                        newheight = (int)(Math.Ceiling(image.Height * widthPercentage));
                    }
                    grImg.DrawImage(image, new Rectangle(0, 0, newwidth, newheight), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                }

                return img;
            }

        }


    }
}
