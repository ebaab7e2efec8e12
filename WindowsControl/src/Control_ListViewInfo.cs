using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsControl
{
    /// <summary>
    /// Liste des infos détaillé pour les déléments d'un panel
    /// </summary>
    public class Control_ListViewInfo : UserControl
    {
        #region CD : variable

        /// <summary>
        /// Panels are kept in ID order, the order AddInfosPanel appends them. SetPanelLocation
        /// needs that order to add up the heights of earlier panels.
        /// </summary>
        private List<Control_PanelInformationFold> _listPanelInformation = new List<Control_PanelInformationFold>();

        private Control_PanelInformationFold.FoldSpeedEffect _foldEffect = Control_PanelInformationFold.FoldSpeedEffect.None;

        #endregion

        #region Initialiseur

        /// <summary>
        /// Initialie la taille du contrôle avec le paramêtre sinon l'emplacement restera celui par défaut
        /// </summary>
        /// <param name="sizeControl">Taille du contrôle</param>
        public Control_ListViewInfo(Size sizeControl)
        {
            this.InitializeComponent(sizeControl); // Initialise la taille ainsi que les composants
            this.Paint += new PaintEventHandler(Control_ListViewInfo_Paint);
        }

        /// <summary>
        /// Initialie l'emplacement ainsi que la taille du contrôle avec les paramêtres
        /// </summary>
        /// <param name="sizeControl">Taille du contrôle</param>
        /// <param name="pLocation">Emplacement du contrôle</param>
        public Control_ListViewInfo(Size sizeControl, Point pLocation)
        {
            this.InitializeComponent(sizeControl); // Initialise la taille ainsi que les composants
            this.Paint += new PaintEventHandler(Control_ListViewInfo_Paint);
            this.Location = pLocation; // Initialise la position du contrôle
        }
        #endregion



        #region CD : Methodes

        /// <summary>
        /// Gère l'affichage
        /// </summary>
        private void Control_ListViewInfo_Paint(object sender, PaintEventArgs e)
        {
            // Each control is first passed as a Label to Control_LabelTools.DrawLabel with this
            // control's graphics. A control that is not a Label fails the cast, and any control
            // that throws is added to the panel's _panelInfos instead.
            foreach (Control_PanelInformationFold panelFold in _listPanelInformation)
            {
                foreach (Control control in panelFold._listControlPanelInfos)
                {
                    try
                    {
                        Control_LabelTools.DrawLabel((Label)control, e.Graphics, this.ClientSize);
                    }
                    catch
                    {
                        panelFold._panelInfos.Controls.Add(control);
                    }
                }
            }
        }
        #region CD : Fonctions liés à l'ajout de panel


        /// <summary>
        /// Ajout un panel conteneur d'infos
        /// </summary>
        /// <param name="strName">Nom du panel</param>
        public void AddInfosPanel(string strName)
        {
            Control_PanelInformationFold panelInformation = new Control_PanelInformationFold();

            panelInformation.RefreshEvent += new Control_PanelInformationFold.Event(panelInformation_RefreshEvent);

            // Header is 40 pixels high and details are 100. The 40 must match the offset used for
            // the details in SetPanelLocation.
            panelInformation._panelLite.Size = new Size(this.Width, 40);
            // Every new panel starts with the list's own FoldEffect.
            panelInformation.FoldEffect = this._foldEffect;
            panelInformation._panelInfos.Size = new Size(this.Width, 100);
            panelInformation._iMaxSizePanelID = panelInformation._panelInfos.Size.Height;
            panelInformation.NameControl = strName;

            _listPanelInformation.Add(panelInformation);

            // IDs are 1-based: the first panel gets 1. They stay equal to list position plus one
            // only while panels are only appended.
            panelInformation._iPanelID = _listPanelInformation.Count; // permet d'attribuer un numéro a chaque panel

            // On actualise tous les panels
            Point[] pLocation = this.SetPanelLocation(panelInformation._iPanelID, false, true);

            panelInformation._panelLite.Location = pLocation[0];
            panelInformation._panelInfos.Location = pLocation[1];
            panelInformation._panelInfos.Name = strName;
            panelInformation._panelLite.Name = strName;

            this.AddControlPanel(panelInformation); // Ajout les controles au panel du controles lui même

        }

        /// <summary>
        /// Rafraichit les panels
        /// </summary>
        public void RefreshPanel()
        {
            this.Refresh();
        }

        /// <summary>
        /// Moves the panels from iPanelID on. Update forces an immediate repaint when a fold effect
        /// is set, so each step of the animation is shown.
        /// </summary>
        private void panelInformation_RefreshEvent(int iPanelID, bool bFold)
        {
            this.SetPanelLocation(iPanelID, true, bFold);

            if (this.FoldEffect != Control_PanelInformationFold.FoldSpeedEffect.None)
                this.Update();
        }

        /// <summary>
        /// Gère l'affichage des panels suivant leur position et leur état 
        /// </summary>
        /// <param name="iPanelID">Numéro du panel</param>
        private Point[] SetPanelLocation(int iPanelID, bool bUpdate, bool bFold)
        {
            // Y adds up the header height of each earlier panel, plus its details height when
            // deployed. With one folded panel (40) and one deployed panel (140) before it, the
            // target header goes at 180 and its details at 220.
            int Y = 0; // position Y
            Point[] pLocation = new Point[2]; // On prend l'emplacement panel
            bool bUpdateData = false; // On defini si l'on doit mettre a jour la position des prochains panels 

            // Pour tous les panels
            foreach (Control_PanelInformationFold panelInformation in _listPanelInformation)
            {
                if (panelInformation._iPanelID >= iPanelID) // Si l'ID du panel actuel dans la boucle est supérieur ou egal à celui en param 
                {
                    panelInformation.Location = new Point(0, Y); // On change l'emplacement du panel

                    // Set only after the target panel has been reached, so only the panels after
                    // it are shifted by GetFoldValue. They move up when folding and down when
                    // unfolding.
                    if (bUpdateData) // Si l'on doit mettre a jour alors on met à jour les prochains panels
                    {
                        if (bFold)
                        {
                            panelInformation._panelLite.Location = new Point(0, panelInformation._panelLite.Location.Y - panelInformation.GetFoldValue()); // On déplace le panel un cran plus bas
                            panelInformation._panelInfos.Location = new Point(0, panelInformation._panelInfos.Location.Y - panelInformation.GetFoldValue()); // On déplace le panel infos un cran plus bas
                        }
                        else
                        {
                            panelInformation._panelLite.Location = new Point(0, panelInformation._panelLite.Location.Y + panelInformation.GetFoldValue()); // On déplace le panel un cran plus bas
                            panelInformation._panelInfos.Location = new Point(0, panelInformation._panelInfos.Location.Y + panelInformation.GetFoldValue()); // On déplace le panel infos un cran plus bas
                        }

                    }

                    if (panelInformation._iPanelID == iPanelID) // Si l'on trouve le panel en question
                    {
                        // On actualise l'emplacement 
                        pLocation[0] = new Point(0, Y);
                        pLocation[1] = new Point(0, Y + 40);

                        // Without an update the loop stops at the target, and panels after it keep
                        // their positions.
                        if (!bUpdate)
                            break;
                        // On indique que l'on doit mettre a jour les prochains panels depuis l'index de ce panel
                        bUpdateData = true;
                    }


                }
                else // PanelID est < qu'à index en param
                {
                    if (panelInformation.DeployedInfos) // Si les infos sont déployées
                    {
                        Y += panelInformation._panelLite.Size.Height; // Ajoute : taille du panel lite
                        Y += panelInformation._panelInfos.Size.Height; // Ajoute : taille du panel infos
                    }
                    else
                        Y += panelInformation._panelLite.Size.Height; // Ajoute : taille du panel lite
                }
            }

            return pLocation; // on retourne position du panel actuel en cours d'édition
        }

        private void AddControlPanel(Control_PanelInformationFold panelinformation)
        {
            // Header and details are direct children of this control, so AutoScroll covers them.
            this.Controls.Add(panelinformation._panelLite);
            this.Controls.Add(panelinformation._panelInfos);
        }
        #endregion

        /// <summary>
        /// Pushes the current effect to every panel already in the list.
        /// </summary>
        private void FoldEffectChange()
        {
            foreach (Control_PanelInformationFold panelFold in _listPanelInformation)
            {
                panelFold.FoldEffect = _foldEffect;
            }
        }
        #endregion

        #region Composants Infra.
        private System.ComponentModel.IContainer components;

        // <summary>
        // Clean up any resources being used.
        // </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoScroll lets panels that extend below the bottom edge be reached by scrolling.
        /// </summary>
        private void InitializeComponent(Size size)
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "Control_ListViewInfo";
            this.Size = size;
            this.ResumeLayout(false);
        }
        #endregion

        #region CD : Accesseurs

        public Control_PanelInformationFold.FoldSpeedEffect FoldEffect
        {
            get
            {
                return _foldEffect;
            }
            set
            {
                _foldEffect = value;
                this.FoldEffectChange();
            }
        }

        public List<Control_PanelInformationFold> ListPanel
        {
            get
            {
                return _listPanelInformation;
            }
            set
            {
                // Replacing the list leaves Controls as it is. Only panels in the new list are
                // laid out and painted.
                _listPanelInformation = value;
            }
        }

        #endregion
    }

    
}
