using System;
using System.Drawing;

namespace MultiTouchHockey
{
    /// <summary>
    /// Direction vector of a player or of the puck, in pixels.
    /// </summary>
    public class VecteurDirecteur
    {
        private int _iX;
        private int _iY;

        public VecteurDirecteur(int x, int y)
        {
            this._iX = x;
            this._iY = y;
        }

        /// <summary>
        /// The move from the first point to the second.
        /// </summary>
        public VecteurDirecteur(Point pointOld, Point pointNew)
            : this(pointNew.X - pointOld.X, pointNew.Y - pointOld.Y)
        {
        }

        /// <summary>
        /// The two vectors added: the puck's new course when a moving player hits it.
        /// </summary>
        public VecteurDirecteur(VecteurDirecteur vector1, VecteurDirecteur vector2)
            : this(vector1.X + vector2.X, vector1.Y + vector2.Y)
        {
        }

        public int X
        {
            get { return this._iX; }
            set { this._iX = value; }
        }

        public int Y
        {
            get { return this._iY; }
            set { this._iY = value; }
        }
    }
}
