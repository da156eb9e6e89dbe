/*
 * A find dialog that stays open and on top. Each Suivant click raises RechercheDemandee with the
 * typed text, so the owner can run the search again and again. Only Fermer, or Escape through
 * CancelButton, closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Summary description for Rechercher.
	/// </summary>
	public class Rechercher : System.Windows.Forms.Form
	{
		/// <summary>
		/// Handlers receive the text box content exactly as typed; it is not trimmed.
		/// </summary>
		public delegate void RechercheDemandeeEventHandler(string texte);
		public event RechercheDemandeeEventHandler RechercheDemandee;
		internal System.Windows.Forms.Button btnFermer;
		internal System.Windows.Forms.Button btnSuivant;
		internal System.Windows.Forms.TextBox txtTexte;
		internal System.Windows.Forms.Label lblTexte;

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Rechercher()
		{
			//
			// Requis pour la prise en charge du concepteur Windows Forms
			//
			InitializeComponent();
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne pas modifier
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rechercher));
			this.btnFermer = new System.Windows.Forms.Button();
			this.btnSuivant = new System.Windows.Forms.Button();
			this.txtTexte = new System.Windows.Forms.TextBox();
			this.lblTexte = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnFermer
			// 
			this.btnFermer.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnFermer.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnFermer.Image = ((System.Drawing.Image)(resources.GetObject("btnFermer.Image")));
			this.btnFermer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFermer.Location = new System.Drawing.Point(200, 32);
			this.btnFermer.Name = "btnFermer";
			this.btnFermer.Size = new System.Drawing.Size(68, 24);
			this.btnFermer.TabIndex = 3;
			this.btnFermer.Text = "Fermer";
			this.btnFermer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnFermer.Click += new System.EventHandler(this.btnFermer_Click);
			// 
			// btnSuivant
			// 
			this.btnSuivant.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnSuivant.Image = ((System.Drawing.Image)(resources.GetObject("btnSuivant.Image")));
			this.btnSuivant.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSuivant.Location = new System.Drawing.Point(200, 4);
			this.btnSuivant.Name = "btnSuivant";
			this.btnSuivant.Size = new System.Drawing.Size(68, 24);
			this.btnSuivant.TabIndex = 2;
			this.btnSuivant.Text = "Suivant";
			this.btnSuivant.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSuivant.Click += new System.EventHandler(this.btnSuivant_Click);
			// 
			// txtTexte
			// 
			this.txtTexte.Location = new System.Drawing.Point(44, 4);
			this.txtTexte.Name = "txtTexte";
			this.txtTexte.Size = new System.Drawing.Size(148, 20);
			this.txtTexte.TabIndex = 1;
			this.txtTexte.Text = "";
			// 
			// lblTexte
			// 
			this.lblTexte.AutoSize = true;
			this.lblTexte.Location = new System.Drawing.Point(4, 8);
			this.lblTexte.Name = "lblTexte";
			this.lblTexte.Size = new System.Drawing.Size(39, 16);
			this.lblTexte.TabIndex = 0;
			this.lblTexte.Text = "Texte :";
			// 
			// Rechercher
			// 
			this.AcceptButton = this.btnSuivant;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnFermer;
			this.ClientSize = new System.Drawing.Size(272, 60);
			this.ControlBox = false;
			this.Controls.Add(this.btnFermer);
			this.Controls.Add(this.btnSuivant);
			this.Controls.Add(this.txtTexte);
			this.Controls.Add(this.lblTexte);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Rechercher";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Rechercher";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		private void btnSuivant_Click(object sender, System.EventArgs e)
		{
			// Nothing happens when the box is empty or no handler is attached. The null test keeps
			// the event from being raised with no subscribers.
			if (this.txtTexte.Text != "" && this.RechercheDemandee != null)
				this.RechercheDemandee(this.txtTexte.Text);
		}

		private void btnFermer_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
