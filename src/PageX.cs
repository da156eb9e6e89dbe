/*
 * A small "go to page" dialog. Valider parses the typed number into pageX and closes the form,
 * while Annuler resets pageX to 0 and closes. The caller reads Page once the dialog is closed, and
 * 0 means no page was chosen. Enter and Escape trigger the two buttons through AcceptButton and
 * CancelButton.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Summary description for PageX.
	/// </summary>
	public class PageX : System.Windows.Forms.Form
	{
		private int pageX;
		internal System.Windows.Forms.Button btnAnnuler;
		internal System.Windows.Forms.Button btnValider;
		internal System.Windows.Forms.TextBox txtPage;
		internal System.Windows.Forms.Label lblPage;

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PageX()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PageX));
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.btnValider = new System.Windows.Forms.Button();
			this.txtPage = new System.Windows.Forms.TextBox();
			this.lblPage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnAnnuler.Image = ((System.Drawing.Image)(resources.GetObject("btnAnnuler.Image")));
			this.btnAnnuler.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAnnuler.Location = new System.Drawing.Point(96, 32);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(68, 24);
			this.btnAnnuler.TabIndex = 3;
			this.btnAnnuler.Text = "Annuler";
			this.btnAnnuler.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAnnuler.Click += new System.EventHandler(this.btnAnnuler_Click);
			// 
			// btnValider
			// 
			this.btnValider.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnValider.Image = ((System.Drawing.Image)(resources.GetObject("btnValider.Image")));
			this.btnValider.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnValider.Location = new System.Drawing.Point(96, 4);
			this.btnValider.Name = "btnValider";
			this.btnValider.Size = new System.Drawing.Size(68, 24);
			this.btnValider.TabIndex = 2;
			this.btnValider.Text = "Valider";
			this.btnValider.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnValider.Click += new System.EventHandler(this.btnValider_Click);
			// 
			// txtPage
			// 
			this.txtPage.Location = new System.Drawing.Point(44, 4);
			this.txtPage.Name = "txtPage";
			this.txtPage.Size = new System.Drawing.Size(44, 20);
			this.txtPage.TabIndex = 1;
			this.txtPage.Text = "";
			// 
			// lblPage
			// 
			this.lblPage.AutoSize = true;
			this.lblPage.Location = new System.Drawing.Point(4, 8);
			this.lblPage.Name = "lblPage";
			this.lblPage.Size = new System.Drawing.Size(37, 16);
			this.lblPage.TabIndex = 0;
			this.lblPage.Text = "Page :";
			// 
			// PageX
			// 
			this.AcceptButton = this.btnValider;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(168, 60);
			this.ControlBox = false;
			this.Controls.Add(this.btnAnnuler);
			this.Controls.Add(this.btnValider);
			this.Controls.Add(this.txtPage);
			this.Controls.Add(this.lblPage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "PageX";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Atteindre";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// pageX is reset first, so a failed parse leaves 0 rather than an earlier value. For
		/// example, "12" gives 12, while "abc" shows the warning and leaves 0. The form closes
		/// either way.
		/// </summary>
		private void btnValider_Click(object sender, System.EventArgs e)
		{
			this.pageX = 0;
			
			try
			{
				this.pageX = int.Parse(this.txtPage.Text);
			}
			catch
			{
				MessageBox.Show("Saisie incorrecte !", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			this.Close();
		}

		/// <summary>
		/// Cancelling also yields 0, so the caller cannot tell it apart from invalid input.
		/// </summary>
		private void btnAnnuler_Click(object sender, System.EventArgs e)
		{
			this.pageX = 0;
			this.Close();
		}

		/// <summary>
		/// Accesseur à la page recherchée.
		/// </summary>
		public int Page
		{
			get {return this.pageX;}
		}
	}
}
