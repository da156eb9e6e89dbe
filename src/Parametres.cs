/*
 * Lets the user view and edit the parameters of a report (Etat) and then builds a Crystal Reports
 * document from them. Initialiser loads a report, puts a data-source choice at index 0 of its
 * parameters, restores saved values and fills lstParametres with one row per parameter. Selecting
 * a row calls initialiserSaisie, which shows one entry control suited to the parameter's kind.
 * Before another parameter or report takes over, validerSaisie copies that entry back into the
 * parameter's values. The fields etat, parametre and indiceParametre hold the report, the
 * parameter being edited and its row, and every handler works through them. DocumentCrystalReports
 * commits and saves the values, checks that none is empty, loads the report, connects it to the
 * chosen source and applies the values.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CALRITRA.Compagnons.Partagees;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
    public class Parametres : System.Windows.Forms.UserControl
    {

        #region Définitions

        /// <summary>
        /// Name of the data-source entry expected at index 0. Initialiser checks it to avoid
        /// inserting a second one, and DocumentCrystalReports skips parameters with this name when
        /// passing values to the report.
        /// </summary>
        private const string nomParametreSourceDonnees = "sourceDonnees";
        /// <summary>
        /// First data-source choice. When the saved choice equals this label,
        /// DocumentCrystalReports does not call connecter, so the report keeps the connection
        /// stored in its file.
        /// </summary>
        private const string intituleSourceDonneesDefaut = "Source par défaut";
        /// <summary>
        /// Report currently shown. It stays null until Initialiser receives a non-null report, and
        /// DocumentCrystalReports does not check it for null.
        /// </summary>
        private Etat etat;
        /// <summary>
        /// Parameter whose entry is on screen. Null means nothing is pending, and the code checks
        /// for null before every call to validerSaisie.
        /// </summary>
        private Parametre parametre;
        /// <summary>
        /// Row of parametre in lstParametres. Rows are added in the order of etat.Parametres, so
        /// this is also its index there; the label refreshes rewrite this row.
        /// </summary>
        private int indiceParametre;
        internal System.Windows.Forms.ListView lstParametres;
        internal System.Windows.Forms.Splitter splH2;
        internal System.Windows.Forms.Panel pnlParametre;
        internal System.Windows.Forms.ListView lstValeursMultiples;
        internal System.Windows.Forms.DateTimePicker dtpValeur;
        internal System.Windows.Forms.TextBox txtValeur;
        internal System.Windows.Forms.Button btnSupprimer;
        internal System.Windows.Forms.Button btnAjouter;
        internal System.Windows.Forms.Label lblValeursMultiples;
        internal System.Windows.Forms.Label lblValeurDiscrete;
        internal System.Windows.Forms.ComboBox cboValeur;
        internal System.Windows.Forms.ColumnHeader col2;
        internal System.Windows.Forms.ColumnHeader col1;
        private System.ComponentModel.Container components;

        #endregion

        #region Constructeur et destructeur

        public Parametres()
        {
            //Cet appel est requis par le Concepteur Windows.Forms.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Code généré par le Concepteur Windows Form

        //REMARQUE : la procédure suivante est requise par le Concepteur Windows Form
        //Elle peut être modifiée en utilisant le Concepteur Windows Form.  
        //Ne la modifiez pas en utilisant l'éditeur de code.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Parametres));
            this.lstParametres = new System.Windows.Forms.ListView();
            this.col1 = new System.Windows.Forms.ColumnHeader();
            this.splH2 = new System.Windows.Forms.Splitter();
            this.pnlParametre = new System.Windows.Forms.Panel();
            this.lstValeursMultiples = new System.Windows.Forms.ListView();
            this.col2 = new System.Windows.Forms.ColumnHeader();
            this.dtpValeur = new System.Windows.Forms.DateTimePicker();
            this.txtValeur = new System.Windows.Forms.TextBox();
            this.btnSupprimer = new System.Windows.Forms.Button();
            this.btnAjouter = new System.Windows.Forms.Button();
            this.lblValeursMultiples = new System.Windows.Forms.Label();
            this.lblValeurDiscrete = new System.Windows.Forms.Label();
            this.cboValeur = new System.Windows.Forms.ComboBox();
            this.pnlParametre.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstParametres
            // 
            this.lstParametres.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstParametres.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                             this.col1});
            this.lstParametres.Dock = System.Windows.Forms.DockStyle.Top;
            this.lstParametres.FullRowSelect = true;
            this.lstParametres.GridLines = true;
            this.lstParametres.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstParametres.HideSelection = false;
            this.lstParametres.Location = new System.Drawing.Point(0, 0);
            this.lstParametres.MultiSelect = false;
            this.lstParametres.Name = "lstParametres";
            this.lstParametres.Size = new System.Drawing.Size(232, 76);
            this.lstParametres.TabIndex = 5;
            this.lstParametres.View = System.Windows.Forms.View.Details;
            this.lstParametres.SizeChanged += new System.EventHandler(this.lstParametres_SizeChanged);
            this.lstParametres.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstParametres_KeyPress);
            this.lstParametres.SelectedIndexChanged += new System.EventHandler(this.lstParametres_SelectedIndexChanged);
            // 
            // col1
            // 
            this.col1.Text = "";
            this.col1.Width = 100;
            // 
            // splH2
            // 
            this.splH2.Dock = System.Windows.Forms.DockStyle.Top;
            this.splH2.Location = new System.Drawing.Point(0, 76);
            this.splH2.Name = "splH2";
            this.splH2.Size = new System.Drawing.Size(232, 3);
            this.splH2.TabIndex = 8;
            this.splH2.TabStop = false;
            // 
            // pnlParametre
            // 
            this.pnlParametre.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlParametre.Controls.Add(this.lstValeursMultiples);
            this.pnlParametre.Controls.Add(this.dtpValeur);
            this.pnlParametre.Controls.Add(this.txtValeur);
            this.pnlParametre.Controls.Add(this.btnSupprimer);
            this.pnlParametre.Controls.Add(this.btnAjouter);
            this.pnlParametre.Controls.Add(this.lblValeursMultiples);
            this.pnlParametre.Controls.Add(this.lblValeurDiscrete);
            this.pnlParametre.Controls.Add(this.cboValeur);
            this.pnlParametre.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlParametre.Location = new System.Drawing.Point(0, 79);
            this.pnlParametre.Name = "pnlParametre";
            this.pnlParametre.Size = new System.Drawing.Size(232, 225);
            this.pnlParametre.TabIndex = 9;
            this.pnlParametre.SizeChanged += new System.EventHandler(this.pnlParametre_SizeChanged);
            // 
            // lstValeursMultiples
            // 
            this.lstValeursMultiples.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
																						 | System.Windows.Forms.AnchorStyles.Left) 
																						| System.Windows.Forms.AnchorStyles.Right));
            this.lstValeursMultiples.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                                  this.col2});
            this.lstValeursMultiples.FullRowSelect = true;
            this.lstValeursMultiples.GridLines = true;
            this.lstValeursMultiples.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstValeursMultiples.Location = new System.Drawing.Point(4, 84);
            this.lstValeursMultiples.MultiSelect = false;
            this.lstValeursMultiples.Name = "lstValeursMultiples";
            this.lstValeursMultiples.Size = new System.Drawing.Size(221, 134);
            this.lstValeursMultiples.TabIndex = 14;
            this.lstValeursMultiples.View = System.Windows.Forms.View.Details;
            this.lstValeursMultiples.Visible = false;
            this.lstValeursMultiples.SizeChanged += new System.EventHandler(this.lstValeursMultiples_SizeChanged);
            // 
            // col2
            // 
            this.col2.Text = "";
            // 
            // dtpValeur
            // 
            this.dtpValeur.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpValeur.Location = new System.Drawing.Point(90, 4);
            this.dtpValeur.Name = "dtpValeur";
            this.dtpValeur.Size = new System.Drawing.Size(90, 20);
            this.dtpValeur.TabIndex = 10;
            this.dtpValeur.Visible = false;
            this.dtpValeur.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dtpValeur_KeyPress);
            this.dtpValeur.ValueChanged += new System.EventHandler(this.dtpValeur_ValueChanged);
            // 
            // txtValeur
            // 
            this.txtValeur.AutoSize = false;
            this.txtValeur.Location = new System.Drawing.Point(90, 4);
            this.txtValeur.Name = "txtValeur";
            this.txtValeur.Size = new System.Drawing.Size(135, 20);
            this.txtValeur.TabIndex = 8;
            this.txtValeur.Text = "";
            this.txtValeur.Visible = false;
            this.txtValeur.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValeur_KeyPress);
            this.txtValeur.TextChanged += new System.EventHandler(this.txtValeur_TextChanged);
            // 
            // btnSupprimer
            // 
            this.btnSupprimer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSupprimer.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSupprimer.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnSupprimer.Image")));
            this.btnSupprimer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSupprimer.Location = new System.Drawing.Point(141, 56);
            this.btnSupprimer.Name = "btnSupprimer";
            this.btnSupprimer.Size = new System.Drawing.Size(84, 24);
            this.btnSupprimer.TabIndex = 12;
            this.btnSupprimer.Text = "&Supprimer";
            this.btnSupprimer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSupprimer.Visible = false;
            this.btnSupprimer.Click += new System.EventHandler(this.btnSupprimer_Click);
            // 
            // btnAjouter
            // 
            this.btnAjouter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAjouter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAjouter.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnAjouter.Image")));
            this.btnAjouter.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAjouter.Location = new System.Drawing.Point(141, 28);
            this.btnAjouter.Name = "btnAjouter";
            this.btnAjouter.Size = new System.Drawing.Size(84, 24);
            this.btnAjouter.TabIndex = 11;
            this.btnAjouter.Text = "&Ajouter";
            this.btnAjouter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAjouter.Visible = false;
            this.btnAjouter.Click += new System.EventHandler(this.btnAjouter_Click);
            // 
            // lblValeursMultiples
            // 
            this.lblValeursMultiples.AutoSize = true;
            this.lblValeursMultiples.Location = new System.Drawing.Point(4, 64);
            this.lblValeursMultiples.Name = "lblValeursMultiples";
            this.lblValeursMultiples.Size = new System.Drawing.Size(46, 16);
            this.lblValeursMultiples.TabIndex = 13;
            this.lblValeursMultiples.Text = "Valeurs:";
            this.lblValeursMultiples.Visible = false;
            // 
            // lblValeurDiscrete
            // 
            this.lblValeurDiscrete.AutoSize = true;
            this.lblValeurDiscrete.Location = new System.Drawing.Point(2, 7);
            this.lblValeurDiscrete.Name = "lblValeurDiscrete";
            this.lblValeurDiscrete.Size = new System.Drawing.Size(83, 16);
            this.lblValeurDiscrete.TabIndex = 7;
            this.lblValeurDiscrete.Text = "Valeur discrète:";
            this.lblValeurDiscrete.Visible = false;
            // 
            // cboValeur
            // 
            this.cboValeur.Location = new System.Drawing.Point(90, 4);
            this.cboValeur.Name = "cboValeur";
            this.cboValeur.Size = new System.Drawing.Size(135, 21);
            this.cboValeur.TabIndex = 9;
            this.cboValeur.Visible = false;
            this.cboValeur.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboValeur_KeyPress);
            this.cboValeur.TextChanged += new System.EventHandler(this.cboValeur_TextChanged);
            // 
            // Parametres
            // 
            this.Controls.Add(this.pnlParametre);
            this.Controls.Add(this.splH2);
            this.Controls.Add(this.lstParametres);
            this.Name = "Parametres";
            this.Size = new System.Drawing.Size(232, 304);
            this.VisibleChanged += new System.EventHandler(this.Parametres_VisibleChanged);
            this.pnlParametre.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Interface d'utilisateur
        /// <summary>
        /// Passing the report already loaded (same NomFichier) returns at once and keeps the
        /// current edits. Otherwise the pending entry is committed and the previous report's
        /// parameters are saved before anything is cleared. Passing null just empties the control.
        /// </summary>
        public void Initialiser(Etat etat) {
            if (this.etat != null) {
                if (etat != null && etat.NomFichier == this.etat.NomFichier) {
                    return;
                }
                if (parametre != null) {
                    validerSaisie();
                }
                this.etat.SauverParametres();
            }
            
            this.etat = null;
            // Cleared before the entries are reset below. Setting txtValeur.Text raises
            // TextChanged, and with parametre null actualiserValeurParametre does nothing instead
            // of writing to a row that Items.Clear has removed.
            parametre = null;
            lstParametres.Items.Clear();
            lblValeurDiscrete.Visible = false;
            txtValeur.Visible = false;
            txtValeur.Text="";
            cboValeur.Visible = false;
            cboValeur.Items.Clear();
            dtpValeur.Visible = false;
            btnAjouter.Visible = false;
            btnSupprimer.Visible = false;
            lblValeursMultiples.Visible = false;
            lstValeursMultiples.Visible = false;
            lstValeursMultiples.Items.Clear();

            if (etat!=null) {

                this.etat = etat;
    
                //Insertion du paramètre "fictif" source de données et valeurs par défaut
                if (this.etat.Parametres.Count==0 || ((Parametre)this.etat.Parametres[0]).Nom!=nomParametreSourceDonnees) {
                    // Index 0 always holds the data-source entry after this, and every later use
                    // of etat.Parametres[0] depends on that.
                    this.etat.Parametres.Insert(0,new Parametre(null));
                }
                // Runs before RestaurerParametres, so the source choices already exist when saved
                // values are restored.
                ActualiserSourcesDonnees();

                //Restauration des valeurs des paramètres de l'état
                this.etat.RestaurerParametres();             
                
                //Remplissage de la liste avec les paramètres
                lstParametres.BeginUpdate();
                foreach (Parametre pr in this.etat.Parametres) {
                    // Image index by parameter kind. Kinds not listed keep -1, and their row is
                    // added without an image.
                    int im = -1;
                    switch (pr.Type) {
                        case ParameterValueKind.StringParameter: im = 2;
                            break;
                        case ParameterValueKind.BooleanParameter: im = 3;
                            break;
                        case ParameterValueKind.NumberParameter: im = 4;
                            break;
                        case ParameterValueKind.CurrencyParameter: im = 5;
                            break;
                        case ParameterValueKind.DateParameter: im = 6;
                            break;
                        case ParameterValueKind.DateTimeParameter: im = 7;
                            break;
                        case ParameterValueKind.TimeParameter: im = 8;
                            break;
                    }
                    // Row label: prompt, " -> ", first value, then "..." when there are more
                    // values. For example, prompt "Client" with values "A" and "B" gives "Client
                    // -> A...". Valeurs must hold at least one string.
                    string libelle = pr.TexteInvite + " -> " + (string)pr.Valeurs[0] + (pr.Valeurs.Count>1?"...":"") ;
                    if (im==-1) {
                        lstParametres.Items.Add(libelle);
                    }
                    else {
                        lstParametres.Items.Add(libelle,im);
                    }
                }
                lstParametres.EndUpdate();
            }

        }

        /// <summary>
        /// Rebuilds the choices of the index-0 entry: the default label first, then each key of
        /// CompagnonVECR.SourcesDonnees. If that entry is being edited with its combo shown, the
        /// combo items are reloaded too. It does nothing before a report is loaded.
        /// </summary>
        public void ActualiserSourcesDonnees() {
            if (etat!=null) {

                //Actualisation des sources de données
                ((Parametre) etat.Parametres[0]).ValeursParDefauts.Clear();
                ((Parametre) etat.Parametres[0]).ValeursParDefauts.Add(intituleSourceDonneesDefaut);
                foreach (string ccSourceDonnees in CompagnonVECR.SourcesDonnees.Keys) {
                    ((Parametre) etat.Parametres[0]).ValeursParDefauts.Add(ccSourceDonnees);
                }
                if (indiceParametre == 0 && cboValeur.Visible) {
                    cboValeur.Items.Clear();
                    foreach (string s in ((Parametre)etat.Parametres[0]).ValeursParDefauts) {
                        cboValeur.Items.Add(s);
                    }
                }

            }
        }
        
        /// <summary>
        /// Reselecting the parameter already being edited (same Nom) is a no-op; otherwise the
        /// previous entry is committed first. A row must be selected, because its index is read
        /// from the selection and not looked up from the parameter.
        /// </summary>
        private void initialiserSaisie(Parametre parametre) {
            if (this.parametre!=null) {
                if (this.parametre.Nom==parametre.Nom) {
                    return;
                }
                validerSaisie();
            }

            //Initialisation du paramètre
            this.parametre = parametre;
            indiceParametre = lstParametres.SelectedIndices[0];

            //Valeurs multiples ?                
            if (this.parametre.ValeursMultiples) {
                btnAjouter.Visible = true;
                btnSupprimer.Visible = true;
                lblValeursMultiples.Visible = true;
                lstValeursMultiples.Visible = true;
                lstValeursMultiples.Items.Clear();
                // Empty strings are skipped, so the single "" that validerSaisie stores for an
                // empty list does not show up as a row.
                foreach (string s in this.parametre.Valeurs) {
                    if (s!="") {
                        lstValeursMultiples.Items.Add(s);
                    }
                }
            }
            else {
                btnAjouter.Visible = false;
                btnSupprimer.Visible = false;
                lblValeursMultiples.Visible = false;
                lstValeursMultiples.Visible = false;
            }

            //Contrôle de saisie adéquat
            lblValeurDiscrete.Visible = true;
            txtValeur.Visible = false;
            cboValeur.Visible = false;
            cboValeur.Items.Clear();
            dtpValeur.Visible = false;
            // Date, time and date-time kinds use the picker with the current culture's pattern.
            // Booleans use the combo with Vrai/Faux. Other kinds use the combo when default values
            // exist and the text box otherwise.
            switch (this.parametre.Type) {
                case ParameterValueKind.DateParameter: 
                    dtpValeur.Visible = true;
                    dtpValeur.CustomFormat = Application.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    break;
                case ParameterValueKind.TimeParameter: 
                    dtpValeur.Visible = true;
                    dtpValeur.CustomFormat = Application.CurrentCulture.DateTimeFormat.ShortTimePattern;
                    break;
                case ParameterValueKind.DateTimeParameter: 
                    dtpValeur.Visible = true;
                    dtpValeur.CustomFormat = Application.CurrentCulture.DateTimeFormat.FullDateTimePattern;
                    break;
                case ParameterValueKind.BooleanParameter: 
                    cboValeur.Items.Clear();
                    cboValeur.Text = "";
                    cboValeur.Items.Add("Vrai");
                    cboValeur.Items.Add("Faux");
                    cboValeur.Visible = true;                    
                    break;
                default:                     
                    if (this.parametre.ValeursParDefauts.Count==0) {
                        txtValeur.Visible = true;
                    }
                    else {
                        cboValeur.Visible = true;
                        cboValeur.Text="";
                        foreach (string s in this.parametre.ValeursParDefauts) {
                            cboValeur.Items.Add(s);
                        }
                    }
                    break;
            }
            
            //Initialisation des valeurs
            if (!this.parametre.ValeursMultiples) {
               if (txtValeur.Visible) {
                    txtValeur.Text = (string)this.parametre.Valeurs[0];
                }
                else {
                    if (cboValeur.Visible) {
                        cboValeur.Text = (string)this.parametre.Valeurs[0];
                    }
                    else {
                        dtpValeur.Text = (string)this.parametre.Valeurs[0];
                    }
                }
            }
    
        }

        /// <summary>
        /// Multiple values are replaced by the list rows, or by a single "" when the list is empty.
        /// Valeurs therefore never ends up empty, and DocumentCrystalReports reports the "" as a
        /// missing value. Single values overwrite Valeurs[0], which must already exist.
        /// </summary>
        private void validerSaisie() {
            if (parametre.ValeursMultiples) {
                parametre.Valeurs.Clear();
                if (lstValeursMultiples.Items.Count == 0) {
                    parametre.Valeurs.Add("");
                }
                else {
                    foreach (ListViewItem lvi in lstValeursMultiples.Items) {
                        parametre.Valeurs.Add(lvi.Text);
                    }
                }
            }
            else {
                // The value is read from the entry initialiserSaisie chose for the parameter's kind,
                // even while the Paramètres tab is hidden and none of the entries is Visible.
                switch (parametre.Type) {
                    // These three kinds keep the picker's displayed text, formatted with the
                    // CustomFormat set in initialiserSaisie.
                    case ParameterValueKind.DateParameter:
                    case ParameterValueKind.TimeParameter:
                    case ParameterValueKind.DateTimeParameter:
                        parametre.Valeurs[0] = dtpValeur.Text;
                        break;
                    case ParameterValueKind.BooleanParameter:
                        parametre.Valeurs[0] = cboValeur.Text;
                        break;
                    default:
                        // Mirrors the default branch of initialiserSaisie, which chose between the
                        // text box and the combo.
                        parametre.Valeurs[0] = parametre.ValeursParDefauts.Count==0 ? txtValeur.Text : cboValeur.Text;
                        break;
                }
            }

            //Modification du libellé dans la liste des paramètres
            lstParametres.Items[indiceParametre].Text = parametre.TexteInvite + " -> " + (string)parametre.Valeurs[0] + (parametre.Valeurs.Count>1?"...":"") ;
        }
        
        /// <summary>
        /// Refreshes the row label while the user types, without changing Valeurs; sender is the
        /// entry that changed. For multiple values the label shows the first list row, not what is
        /// in the entry.
        /// </summary>
        private void actualiserValeurParametre(Control sender) {
            if (parametre!=null) {
                string s = parametre.TexteInvite + " -> " ;
                if (parametre.ValeursMultiples) {
                    s = s + (lstValeursMultiples.Items.Count==0?"":lstValeursMultiples.Items[0].Text);
                    if (lstValeursMultiples.Items.Count > 1) {
                        s = s + "...";
                    }
                }
                else {
                    s = s + sender.Text;
                }
                lstParametres.Items[indiceParametre].Text = s;
            }
        }   
       
        #endregion

        #region Accès aux propriétés

        /// <summary>
        /// Reading this property commits the pending entry and saves the parameters. On an empty
        /// value or any exception it shows a warning and returns null; otherwise each read loads a
        /// new ReportDocument for the caller.
        /// </summary>
        public ReportDocument DocumentCrystalReports {
            get {
                if (parametre!=null) {
                    validerSaisie();
                }
                etat.SauverParametres();
                foreach (Parametre pr in etat.Parametres) {
                    foreach (string s in pr.Valeurs) {
                        if (s=="") {
                            MessageBox.Show("Tous les paramètres ne sont pas renseignés !",Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                            return null;
                        }
                    }
                }

                ReportDocument rptX = null;
                try {
                    
                    //Déclenche un logiciel de préparation dans le cas des états dynamiques
                    if (etat.Programme!="") {
                        ProcessStartInfo psi;
                        // Starts etat.Programme with etat's arguments in the report file's folder,
                        // and blocks until that program exits before the report is loaded.
                        psi = new ProcessStartInfo(etat.Programme,etat.ObtenirArguments());
                        psi.WorkingDirectory = new System.IO.FileInfo(etat.NomFichier).DirectoryName;
                        using (System.Diagnostics.Process prc = System.Diagnostics.Process.Start(psi)) {
                            prc.WaitForExit();
                        }
                    }     
             
                    //Création du document et connexion à la source de données
                    rptX = new ReportDocument();
                    rptX.Load(etat.NomFichier);
                    // The index-0 value selects the source. The default label keeps the file's
                    // connection; any other value is used as a key into
                    // CompagnonVECR.SourcesDonnees.
                    if ((string) ((Parametre) etat.Parametres[0]).Valeurs[0] != intituleSourceDonneesDefaut) {
                        connecter(rptX,(SourceDonnees)CompagnonVECR.SourcesDonnees[(string) ((Parametre) etat.Parametres[0]).Valeurs[0]]);
                    }
    
                    //Définition des paramètres
                    foreach (Parametre pr in etat.Parametres) {
                        // The data-source entry has already been used by connecter and is not
                        // passed to the report.
                        if (pr.Nom!=nomParametreSourceDonnees) {
                            ParameterValues pvs = rptX.DataDefinition.ParameterFields[pr.Nom].CurrentValues;
                            foreach (string s in pr.Valeurs) {
                                ParameterDiscreteValue pdv = new ParameterDiscreteValue();
                                // Booleans are true only for the exact text "Vrai". Dates and
                                // numbers are parsed with the current culture, so with a comma
                                // separator "3,5" reads as 3.5. Text that fails to parse throws
                                // and ends in the catch below.
                                switch (pr.Type) {
                                    case ParameterValueKind.BooleanParameter: pdv.Value = s=="Vrai";
                                        break;
                                    case ParameterValueKind.DateTimeParameter: 
                                    case ParameterValueKind.DateParameter: 
                                    case ParameterValueKind.TimeParameter: pdv.Value = DateTime.Parse(s);
                                        break;
                                    case ParameterValueKind.CurrencyParameter:
                                    case ParameterValueKind.NumberParameter : pdv.Value = Double.Parse(s);
                                        break;
                                    default: pdv.Value = s; 
                                        break; 
                                }
                                pvs.Add(pdv);     
                            }
                            rptX.DataDefinition.ParameterFields[pr.Nom].ApplyCurrentValues(pvs);
                        }
                    }

                    return rptX;
                }
                catch (Exception ex) {
                    // Closes the half-built document so it is not returned or left open.
                    if (rptX!=null) rptX.Close();
                    MessageBox.Show(ex.Message,Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                }
                return null;               
            }
        }

        /// <summary> Connecte le document Crystal Reports pointé en paramètre, ainsi que ses sous-états,
        /// à la source de données indiquée </summary>
        private void connecter(ReportDocument rptX, SourceDonnees sourceDonnees) {
            // For each table, sets server and database. The user is set only when Compte is
            // non-empty, and the password only when both Compte and MotPasse are non-empty.
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in rptX.Database.Tables) {
                TableLogOnInfo logOnInfo = table.LogOnInfo;
                foreach (NameValuePair2 nvp2 in (ArrayList) logOnInfo.ConnectionInfo.Attributes.Collection) {
                    Console.WriteLine(nvp2.Name + " = " + nvp2.Value.ToString());
                }
                logOnInfo.ConnectionInfo.ServerName = sourceDonnees.Serveur;
                logOnInfo.ConnectionInfo.DatabaseName = sourceDonnees.BaseDonnees;
                if (sourceDonnees.Compte!="") {
                    logOnInfo.ConnectionInfo.UserID = sourceDonnees.Compte;
                    if (sourceDonnees.MotPasse!="") {
                        logOnInfo.ConnectionInfo.Password = sourceDonnees.MotPasse;
                    }
                }
                table.ApplyLogOnInfo(logOnInfo);
                if (!table.Location.StartsWith("Command")) {
                    table.Location=table.Location;
                }
            }
            // Subreports are opened and connected recursively to the same source.
            foreach (ReportObject objet in rptX.ReportDefinition.ReportObjects) {
                if (objet.GetType() == typeof(SubreportObject)) {
                    connecter(((SubreportObject) objet).OpenSubreport(((SubreportObject) objet).SubreportName),sourceDonnees);
                }
            }
        }
        #endregion

        #region Gestionnaires d'évènements

        /// <summary>
        /// When the control becomes visible, selects the first row and opens its entry. If the
        /// selection already raised SelectedIndexChanged, this second call returns early because
        /// the name matches.
        /// </summary>
        private void Parametres_VisibleChanged(object sender, System.EventArgs e)
        {
            if (this.Visible && lstParametres.Items.Count>0) {            
                lstParametres.Items[0].Selected = true;
                initialiserSaisie((Parametre)etat.Parametres[0]);
            }
        }

        private void lstParametres_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (lstParametres.SelectedIndices.Count > 0) {
                // The selected row index is used directly as the index into etat.Parametres.
                initialiserSaisie((Parametre)etat.Parametres[lstParametres.SelectedIndices[0]]);
            }
        }

        private void lstParametres_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter moves focus to the visible entry. When neither the text box nor the picker is
            // shown, focus goes to the combo.
            if (e.KeyChar=='\r') {
                if (txtValeur.Visible) {
                    txtValeur.Focus();
                }
                else {
                    if (dtpValeur.Visible) {
                        dtpValeur.Focus();
                    }
                    else {
                        cboValeur.Focus();    
                    }
                }
            }
        }

        /// <summary>
        /// Adds the visible entry's value to the list; empty values are ignored and duplicates are
        /// allowed.
        /// </summary>
        private void btnAjouter_Click(object sender, System.EventArgs e)
        {
            string valeur = "";
            if (txtValeur.Visible) {
                valeur = txtValeur.Text;
            }
            else {
                if (cboValeur.Visible) {
                    valeur = cboValeur.Text;
                    // When the value is one of the combo items, the combo moves to the next item,
                    // or to blank after the last one. For example, with items A, B, C and text B,
                    // B is added and C is shown.
                    if (cboValeur.Items.Contains(valeur)) {
                        int i = cboValeur.Items.IndexOf(valeur) + 1;
                        if (i < cboValeur.Items.Count) {
                            cboValeur.Text = (string)cboValeur.Items[i];
                        }
                        else {
                            cboValeur.Text = "";
                        }
                    }
                }
                else {
                    // Formatted with the picker's own pattern, so the list matches how
                    // validerSaisie reads single dates.
                    valeur = dtpValeur.Value.ToString(dtpValeur.CustomFormat);
                }
            }
            if (valeur!="") {
                lstValeursMultiples.Items.Add(valeur);
            }
        }

        private void btnSupprimer_Click(object sender, System.EventArgs e)
        {
            // After removal, selects the row that moved into the gap, or the new last row. For
            // example, deleting row 2 of 3 selects row 1; deleting the only row selects nothing.
            if (lstValeursMultiples.SelectedItems.Count>0) {
                int i = lstValeursMultiples.SelectedItems[0].Index;
                lstValeursMultiples.Items.RemoveAt(i);
                if (i>=lstValeursMultiples.Items.Count) {
                    i--;
                }
                if (i>=0) {
                    lstValeursMultiples.Items[i].Selected = true;
                    lstValeursMultiples.Focus();
                }
            }
        }

        private void txtValeur_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // For number and currency parameters, '.' is typed as ',' to match the comma
            // Double.Parse expects under a comma culture. Enter returns focus to the parameter
            // list.
            if (parametre.Type==ParameterValueKind.NumberParameter|| parametre.Type==ParameterValueKind.CurrencyParameter) {
                if (e.KeyChar=='.') {
                    e.KeyChar = ',';
                }        
            }
            if (e.KeyChar=='\r') {
                lstParametres.Focus();
            }
        }

        private void dtpValeur_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter returns focus to the parameter list.
            if (e.KeyChar=='\r') {
                lstParametres.Focus();
            }
        }

        private void cboValeur_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (parametre.Type==ParameterValueKind.NumberParameter|| parametre.Type==ParameterValueKind.CurrencyParameter) {
                if (e.KeyChar=='.') {
                    e.KeyChar = ',';
                }        
            }
            // Enter is left alone while the drop-down is open, so it can pick an item.
            if (e.KeyChar=='\r' && !cboValeur.DroppedDown) {
                lstParametres.Focus();
            }
        }

        private void pnlParametre_SizeChanged(object sender, System.EventArgs e)
        {
            // Each entry stretches to 4 pixels from the panel's right edge; for example, a
            // 232-wide panel with left 90 gives a width of 138.
            dtpValeur.Width = pnlParametre.Width - dtpValeur.Left - 4;
            txtValeur.Width = pnlParametre.Width - txtValeur.Left - 4;
            cboValeur.Width = pnlParametre.Width - cboValeur.Left - 4;
        }

        private void lstParametres_SizeChanged(object sender, System.EventArgs e)
        {
            // The single column fills the whole width, since headers are hidden.
            lstParametres.Columns[0].Width = lstParametres.Width; 	
        }

        private void lstValeursMultiples_SizeChanged(object sender, System.EventArgs e)
        {
            // The single column fills the whole width, since headers are hidden.
            lstValeursMultiples.Columns[0].Width = lstValeursMultiples.Width; 	        
        }

        private void dtpValeur_ValueChanged(object sender, System.EventArgs e)
        {
            // Each change updates the row label at once.
            actualiserValeurParametre((Control) sender);
        }

        private void txtValeur_TextChanged(object sender, System.EventArgs e)
        {
            actualiserValeurParametre((Control) sender);        
        }

        private void cboValeur_TextChanged(object sender, System.EventArgs e)
        {
            actualiserValeurParametre((Control) sender);        
        }

        #endregion

    }
}
