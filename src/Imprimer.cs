/*
 * A modal print-options dialog. When it loads, it fills a drop-down with the installed printers
 * and selects the default one. After the dialog closes, the caller reads the chosen printer, page
 * range, number of copies and duplex style through read-only properties. Typing in either page box
 * switches the range buttons by itself. Both page bounds report 0 when "Tout" is checked or the
 * text is not an integer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Description résumée de Imprimer.
	/// </summary>
	public class Imprimer : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.GroupBox gbxCopies;
		internal System.Windows.Forms.NumericUpDown nudCopies;
		internal System.Windows.Forms.Label lblCopies;
		internal System.Windows.Forms.GroupBox gbxZoneImpression;
		internal System.Windows.Forms.TextBox txtA;
		internal System.Windows.Forms.Label lblA;
		internal System.Windows.Forms.TextBox txtDe;
		internal System.Windows.Forms.Label lblDe;
		internal System.Windows.Forms.RadioButton rbnPages;
		internal System.Windows.Forms.RadioButton rbnTout;
		internal System.Windows.Forms.Button btnAnnuler;
		internal System.Windows.Forms.Button btnOk;
		internal System.Windows.Forms.Label lblImprimante;
		internal System.Windows.Forms.ComboBox cboImprimante;
		internal System.Windows.Forms.GroupBox gbxStyleImpression;
		private System.Windows.Forms.RadioButton rbnRectoVersoV;
		private System.Windows.Forms.RadioButton rbnRectoVersoH;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Imprimer()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Imprimer));
			this.gbxCopies = new System.Windows.Forms.GroupBox();
			this.nudCopies = new System.Windows.Forms.NumericUpDown();
			this.lblCopies = new System.Windows.Forms.Label();
			this.gbxZoneImpression = new System.Windows.Forms.GroupBox();
			this.txtA = new System.Windows.Forms.TextBox();
			this.lblA = new System.Windows.Forms.Label();
			this.txtDe = new System.Windows.Forms.TextBox();
			this.lblDe = new System.Windows.Forms.Label();
			this.rbnPages = new System.Windows.Forms.RadioButton();
			this.rbnTout = new System.Windows.Forms.RadioButton();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.lblImprimante = new System.Windows.Forms.Label();
			this.cboImprimante = new System.Windows.Forms.ComboBox();
			this.gbxStyleImpression = new System.Windows.Forms.GroupBox();
			this.rbnRectoVersoV = new System.Windows.Forms.RadioButton();
			this.rbnRectoVersoH = new System.Windows.Forms.RadioButton();
			this.gbxCopies.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudCopies)).BeginInit();
			this.gbxZoneImpression.SuspendLayout();
			this.gbxStyleImpression.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbxCopies
			// 
			this.gbxCopies.Controls.Add(this.nudCopies);
			this.gbxCopies.Controls.Add(this.lblCopies);
			this.gbxCopies.Location = new System.Drawing.Point(196, 32);
			this.gbxCopies.Name = "gbxCopies";
			this.gbxCopies.Size = new System.Drawing.Size(112, 64);
			this.gbxCopies.TabIndex = 3;
			this.gbxCopies.TabStop = false;
			this.gbxCopies.Text = "Copies";
			// 
			// nudCopies
			// 
			this.nudCopies.Location = new System.Drawing.Point(8, 36);
			this.nudCopies.Minimum = new System.Decimal(new int[] {
																	  1,
																	  0,
																	  0,
																	  0});
			this.nudCopies.Name = "nudCopies";
			this.nudCopies.Size = new System.Drawing.Size(40, 20);
			this.nudCopies.TabIndex = 1;
			this.nudCopies.Value = new System.Decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			// 
			// lblCopies
			// 
			this.lblCopies.AutoSize = true;
			this.lblCopies.Location = new System.Drawing.Point(8, 20);
			this.lblCopies.Name = "lblCopies";
			this.lblCopies.Size = new System.Drawing.Size(102, 16);
			this.lblCopies.TabIndex = 0;
			this.lblCopies.Text = "Nombre de &copies :";
			// 
			// gbxZoneImpression
			// 
			this.gbxZoneImpression.Controls.Add(this.txtA);
			this.gbxZoneImpression.Controls.Add(this.lblA);
			this.gbxZoneImpression.Controls.Add(this.txtDe);
			this.gbxZoneImpression.Controls.Add(this.lblDe);
			this.gbxZoneImpression.Controls.Add(this.rbnPages);
			this.gbxZoneImpression.Controls.Add(this.rbnTout);
			this.gbxZoneImpression.Location = new System.Drawing.Point(4, 32);
			this.gbxZoneImpression.Name = "gbxZoneImpression";
			this.gbxZoneImpression.Size = new System.Drawing.Size(188, 64);
			this.gbxZoneImpression.TabIndex = 2;
			this.gbxZoneImpression.TabStop = false;
			this.gbxZoneImpression.Text = "Zone d\'impression";
			// 
			// txtA
			// 
			this.txtA.Location = new System.Drawing.Point(148, 36);
			this.txtA.Name = "txtA";
			this.txtA.Size = new System.Drawing.Size(32, 20);
			this.txtA.TabIndex = 5;
			this.txtA.Text = "";
			this.txtA.TextChanged += new System.EventHandler(this.txtDeA_TextChanged);
			// 
			// lblA
			// 
			this.lblA.AutoSize = true;
			this.lblA.Location = new System.Drawing.Point(132, 40);
			this.lblA.Name = "lblA";
			this.lblA.Size = new System.Drawing.Size(10, 16);
			this.lblA.TabIndex = 4;
			this.lblA.Text = "&à";
			// 
			// txtDe
			// 
			this.txtDe.Location = new System.Drawing.Point(92, 36);
			this.txtDe.Name = "txtDe";
			this.txtDe.Size = new System.Drawing.Size(32, 20);
			this.txtDe.TabIndex = 3;
			this.txtDe.Text = "";
			this.txtDe.TextChanged += new System.EventHandler(this.txtDeA_TextChanged);
			// 
			// lblDe
			// 
			this.lblDe.AutoSize = true;
			this.lblDe.Location = new System.Drawing.Point(72, 40);
			this.lblDe.Name = "lblDe";
			this.lblDe.Size = new System.Drawing.Size(17, 16);
			this.lblDe.TabIndex = 2;
			this.lblDe.Text = "&de";
			// 
			// rbnPages
			// 
			this.rbnPages.Location = new System.Drawing.Point(8, 40);
			this.rbnPages.Name = "rbnPages";
			this.rbnPages.Size = new System.Drawing.Size(60, 16);
			this.rbnPages.TabIndex = 1;
			this.rbnPages.Text = "&Pages";
			// 
			// rbnTout
			// 
			this.rbnTout.Checked = true;
			this.rbnTout.Location = new System.Drawing.Point(8, 20);
			this.rbnTout.Name = "rbnTout";
			this.rbnTout.Size = new System.Drawing.Size(60, 16);
			this.rbnTout.TabIndex = 0;
			this.rbnTout.TabStop = true;
			this.rbnTout.Text = "&Tout";
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnAnnuler.Image = ((System.Drawing.Image)(resources.GetObject("btnAnnuler.Image")));
			this.btnAnnuler.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAnnuler.Location = new System.Drawing.Point(316, 68);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(68, 24);
			this.btnAnnuler.TabIndex = 5;
			this.btnAnnuler.Text = "Annuler";
			this.btnAnnuler.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOk.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Image")));
			this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOk.Location = new System.Drawing.Point(316, 36);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(68, 24);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "Ok";
			this.btnOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblImprimante
			// 
			this.lblImprimante.AutoSize = true;
			this.lblImprimante.Location = new System.Drawing.Point(5, 8);
			this.lblImprimante.Name = "lblImprimante";
			this.lblImprimante.Size = new System.Drawing.Size(67, 16);
			this.lblImprimante.TabIndex = 0;
			this.lblImprimante.Text = "&Imprimante :";
			// 
			// cboImprimante
			// 
			this.cboImprimante.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboImprimante.Location = new System.Drawing.Point(77, 4);
			this.cboImprimante.Name = "cboImprimante";
			this.cboImprimante.Size = new System.Drawing.Size(308, 21);
			this.cboImprimante.TabIndex = 1;
			// 
			// gbxStyleImpression
			// 
			this.gbxStyleImpression.Controls.Add(this.rbnRectoVersoH);
			this.gbxStyleImpression.Controls.Add(this.rbnRectoVersoV);
			this.gbxStyleImpression.Location = new System.Drawing.Point(4, 100);
			this.gbxStyleImpression.Name = "gbxStyleImpression";
			this.gbxStyleImpression.Size = new System.Drawing.Size(188, 68);
			this.gbxStyleImpression.TabIndex = 6;
			this.gbxStyleImpression.TabStop = false;
			this.gbxStyleImpression.Text = "Style d\'impression";
			// 
			// rbnRectoVersoV
			// 
			this.rbnRectoVersoV.Location = new System.Drawing.Point(8, 16);
			this.rbnRectoVersoV.Name = "rbnRectoVersoV";
			this.rbnRectoVersoV.Size = new System.Drawing.Size(132, 24);
			this.rbnRectoVersoV.TabIndex = 0;
			this.rbnRectoVersoV.Text = "Recto verso vertical";
			// 
			// rbnRectoVersoH
			// 
			this.rbnRectoVersoH.Location = new System.Drawing.Point(8, 40);
			this.rbnRectoVersoH.Name = "rbnRectoVersoH";
			this.rbnRectoVersoH.Size = new System.Drawing.Size(136, 24);
			this.rbnRectoVersoH.TabIndex = 1;
			this.rbnRectoVersoH.Text = "Recto verso horizontal";
			// 
			// Imprimer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(390, 172);
			this.ControlBox = false;
			this.Controls.Add(this.gbxStyleImpression);
			this.Controls.Add(this.gbxCopies);
			this.Controls.Add(this.gbxZoneImpression);
			this.Controls.Add(this.btnAnnuler);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblImprimante);
			this.Controls.Add(this.cboImprimante);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Imprimer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Imprimer";
			this.Load += new System.EventHandler(this.Imprimer_Load);
			this.gbxCopies.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudCopies)).EndInit();
			this.gbxZoneImpression.ResumeLayout(false);
			this.gbxStyleImpression.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs once when the form loads. The printer names come from the system list, and the
		/// default printer is then selected by assigning its name to the combo's Text.
		/// </summary>
		private void Imprimer_Load(object sender, System.EventArgs e)
		{
			//Charger les imprimantes
			foreach (string sImprimante in PrinterSettings.InstalledPrinters)
			{
				this.cboImprimante.Items.Add(sImprimante);
			}
			
			//Sélectionner l'imprimante par défaut
			PrintDocument fDoc = new PrintDocument();
			this.cboImprimante.Text = fDoc.DefaultPageSettings.PrinterSettings.PrinterName;
		}

		/// <summary>
		/// Shared by both page boxes. Any text in either box checks Pages, and clearing both
		/// switches back to Tout. The two buttons sit in the same group box, so checking one
		/// unchecks the other.
		/// </summary>
		private void txtDeA_TextChanged(object sender, System.EventArgs e)
		{
			if (this.txtDe.Text != "" || this.txtA.Text != "")
				this.rbnPages.Checked = true;
			else
				this.rbnTout.Checked = true;
		}

		/// <summary>
		/// Accesseurs aux propriétés de la boîte de dialogue.
		/// </summary>
		
		public string NomImprimante
		{
			get { return this.cboImprimante.Text; }
		}

		/// <summary>
		/// Here 0 means no bound. It is returned when Tout is checked or when parsing fails: "5"
		/// gives 5, and "5a" or an empty box gives 0. An entered 0 looks the same as no bound.
		/// </summary>
		public int PageDe
		{
			get { 
			if (this.rbnTout.Checked) return 0;
			try
			{
				return int.Parse(this.txtDe.Text);
			}
			catch
			{
				return 0;
			}
			}
		}

		public int PageA
		{
			get { 
				if (this.rbnTout.Checked) return 0;
				try
				{
					return int.Parse(this.txtA.Text);
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// The spin box minimum is 1, so this is at least 1.
		/// </summary>
		public int Copies
		{
			get { return (int)this.nudCopies.Value; }
		}

		/// <summary>
		/// Neither duplex button starts checked, so both properties returning false means no duplex
		/// style was chosen.
		/// </summary>
		public bool RectoVersoVertical
		{
			get { return this.rbnRectoVersoV.Checked; }
		}

		public bool RectoVersoHorizontal
		{
			get { return this.rbnRectoVersoH.Checked; }
		}
	}
}
