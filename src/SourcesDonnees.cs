/*
 * Windows Forms dialog for adding, updating and deleting data source definitions. The definitions
 * live in the shared CompagnonVECR.SourcesDonnees dictionary, keyed by symbolic name, and each one
 * is mirrored as a row in a five-column list. On load the form passes itself to a
 * ContexteUtilisateur and fills the list from the dictionary; on closing it passes itself to
 * another one. Selecting a row copies its cells into the text boxes. The add button updates the
 * entry with the typed name or creates a new one, and the delete button removes the selected entry
 * after confirmation; both keep the dictionary and the list in step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALRITRA.Compagnons.VisualiseurEtatsCR;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Fenêtre de gestion des sources de données.
	/// </summary>
	public class SourcesDonnees : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblNom;
		private System.Windows.Forms.TextBox txtNom;
		private System.Windows.Forms.Label lblServeur;
		private System.Windows.Forms.TextBox txtServeur;
		private System.Windows.Forms.Label lblBaseDonnees;
		private System.Windows.Forms.TextBox txtBaseDonnees;
		private System.Windows.Forms.Label lblCompte;
		private System.Windows.Forms.TextBox txtCompte;
		private System.Windows.Forms.Label lblMotPasse;
		private System.Windows.Forms.TextBox txtMotPasse;
		private System.Windows.Forms.Button btnAjouter;
		private System.Windows.Forms.GroupBox gpbSources;
		private System.Windows.Forms.ListView lstSourcesDonnees;
		private System.Windows.Forms.ColumnHeader colNom;
		private System.Windows.Forms.ColumnHeader colServeur;
		private System.Windows.Forms.ColumnHeader colBaseDonnees;
		private System.Windows.Forms.ColumnHeader colCompte;
		private System.Windows.Forms.ColumnHeader colMotPasse;
		private System.Windows.Forms.Button btnSupprimer;
		private System.Windows.Forms.Button btnTerminer;
		private System.Windows.Forms.GroupBox gpbProprietesSource;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SourcesDonnees()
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
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SourcesDonnees));
			this.gpbProprietesSource = new System.Windows.Forms.GroupBox();
			this.btnAjouter = new System.Windows.Forms.Button();
			this.txtMotPasse = new System.Windows.Forms.TextBox();
			this.lblMotPasse = new System.Windows.Forms.Label();
			this.txtCompte = new System.Windows.Forms.TextBox();
			this.lblCompte = new System.Windows.Forms.Label();
			this.txtBaseDonnees = new System.Windows.Forms.TextBox();
			this.lblBaseDonnees = new System.Windows.Forms.Label();
			this.txtServeur = new System.Windows.Forms.TextBox();
			this.lblServeur = new System.Windows.Forms.Label();
			this.txtNom = new System.Windows.Forms.TextBox();
			this.lblNom = new System.Windows.Forms.Label();
			this.gpbSources = new System.Windows.Forms.GroupBox();
			this.btnSupprimer = new System.Windows.Forms.Button();
			this.lstSourcesDonnees = new System.Windows.Forms.ListView();
			this.colNom = new System.Windows.Forms.ColumnHeader();
			this.colServeur = new System.Windows.Forms.ColumnHeader();
			this.colBaseDonnees = new System.Windows.Forms.ColumnHeader();
			this.colCompte = new System.Windows.Forms.ColumnHeader();
			this.colMotPasse = new System.Windows.Forms.ColumnHeader();
			this.btnTerminer = new System.Windows.Forms.Button();
			this.gpbProprietesSource.SuspendLayout();
			this.gpbSources.SuspendLayout();
			this.SuspendLayout();
			// 
			// gpbProprietesSource
			// 
			this.gpbProprietesSource.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gpbProprietesSource.Controls.Add(this.btnAjouter);
			this.gpbProprietesSource.Controls.Add(this.txtMotPasse);
			this.gpbProprietesSource.Controls.Add(this.lblMotPasse);
			this.gpbProprietesSource.Controls.Add(this.txtCompte);
			this.gpbProprietesSource.Controls.Add(this.lblCompte);
			this.gpbProprietesSource.Controls.Add(this.txtBaseDonnees);
			this.gpbProprietesSource.Controls.Add(this.lblBaseDonnees);
			this.gpbProprietesSource.Controls.Add(this.txtServeur);
			this.gpbProprietesSource.Controls.Add(this.lblServeur);
			this.gpbProprietesSource.Controls.Add(this.txtNom);
			this.gpbProprietesSource.Controls.Add(this.lblNom);
			this.gpbProprietesSource.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbProprietesSource.Location = new System.Drawing.Point(8, 8);
			this.gpbProprietesSource.Name = "gpbProprietesSource";
			this.gpbProprietesSource.Size = new System.Drawing.Size(388, 168);
			this.gpbProprietesSource.TabIndex = 0;
			this.gpbProprietesSource.TabStop = false;
			this.gpbProprietesSource.Text = "Propriétés de la source de données";
			// 
			// btnAjouter
			// 
			this.btnAjouter.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnAjouter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnAjouter.Image = ((System.Drawing.Image)(resources.GetObject("btnAjouter.Image")));
			this.btnAjouter.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAjouter.Location = new System.Drawing.Point(268, 136);
			this.btnAjouter.Name = "btnAjouter";
			this.btnAjouter.Size = new System.Drawing.Size(112, 24);
			this.btnAjouter.TabIndex = 10;
			this.btnAjouter.Text = "Ajouter/Modifier";
			this.btnAjouter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAjouter.Click += new System.EventHandler(this.btnAjouter_Click);
			// 
			// txtMotPasse
			// 
			this.txtMotPasse.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtMotPasse.Location = new System.Drawing.Point(164, 112);
			this.txtMotPasse.Name = "txtMotPasse";
			this.txtMotPasse.Size = new System.Drawing.Size(216, 20);
			this.txtMotPasse.TabIndex = 9;
			this.txtMotPasse.Text = "";
			// 
			// lblMotPasse
			// 
			this.lblMotPasse.Location = new System.Drawing.Point(8, 112);
			this.lblMotPasse.Name = "lblMotPasse";
			this.lblMotPasse.Size = new System.Drawing.Size(156, 20);
			this.lblMotPasse.TabIndex = 8;
			this.lblMotPasse.Text = "Mot de passe :";
			this.lblMotPasse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCompte
			// 
			this.txtCompte.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtCompte.Location = new System.Drawing.Point(164, 88);
			this.txtCompte.Name = "txtCompte";
			this.txtCompte.Size = new System.Drawing.Size(216, 20);
			this.txtCompte.TabIndex = 7;
			this.txtCompte.Text = "";
			// 
			// lblCompte
			// 
			this.lblCompte.Location = new System.Drawing.Point(8, 88);
			this.lblCompte.Name = "lblCompte";
			this.lblCompte.Size = new System.Drawing.Size(156, 20);
			this.lblCompte.TabIndex = 6;
			this.lblCompte.Text = "Compte de connexion :";
			this.lblCompte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtBaseDonnees
			// 
			this.txtBaseDonnees.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtBaseDonnees.Location = new System.Drawing.Point(164, 64);
			this.txtBaseDonnees.Name = "txtBaseDonnees";
			this.txtBaseDonnees.Size = new System.Drawing.Size(216, 20);
			this.txtBaseDonnees.TabIndex = 5;
			this.txtBaseDonnees.Text = "";
			// 
			// lblBaseDonnees
			// 
			this.lblBaseDonnees.Location = new System.Drawing.Point(8, 64);
			this.lblBaseDonnees.Name = "lblBaseDonnees";
			this.lblBaseDonnees.Size = new System.Drawing.Size(156, 20);
			this.lblBaseDonnees.TabIndex = 4;
			this.lblBaseDonnees.Text = "Base de données :";
			this.lblBaseDonnees.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtServeur
			// 
			this.txtServeur.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtServeur.Location = new System.Drawing.Point(164, 40);
			this.txtServeur.Name = "txtServeur";
			this.txtServeur.Size = new System.Drawing.Size(216, 20);
			this.txtServeur.TabIndex = 3;
			this.txtServeur.Text = "";
			// 
			// lblServeur
			// 
			this.lblServeur.Location = new System.Drawing.Point(8, 40);
			this.lblServeur.Name = "lblServeur";
			this.lblServeur.Size = new System.Drawing.Size(156, 20);
			this.lblServeur.TabIndex = 2;
			this.lblServeur.Text = "Serveur :";
			this.lblServeur.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtNom
			// 
			this.txtNom.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtNom.Location = new System.Drawing.Point(164, 16);
			this.txtNom.Name = "txtNom";
			this.txtNom.Size = new System.Drawing.Size(216, 20);
			this.txtNom.TabIndex = 1;
			this.txtNom.Text = "";
			// 
			// lblNom
			// 
			this.lblNom.Location = new System.Drawing.Point(8, 16);
			this.lblNom.Name = "lblNom";
			this.lblNom.Size = new System.Drawing.Size(160, 20);
			this.lblNom.TabIndex = 0;
			this.lblNom.Text = "Nom symbolique de la source :";
			this.lblNom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gpbSources
			// 
			this.gpbSources.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gpbSources.Controls.Add(this.btnSupprimer);
			this.gpbSources.Controls.Add(this.lstSourcesDonnees);
			this.gpbSources.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gpbSources.Location = new System.Drawing.Point(8, 180);
			this.gpbSources.Name = "gpbSources";
			this.gpbSources.Size = new System.Drawing.Size(388, 152);
			this.gpbSources.TabIndex = 1;
			this.gpbSources.TabStop = false;
			this.gpbSources.Text = "Sources définies";
			// 
			// btnSupprimer
			// 
			this.btnSupprimer.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnSupprimer.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnSupprimer.Image = ((System.Drawing.Image)(resources.GetObject("btnSupprimer.Image")));
			this.btnSupprimer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSupprimer.Location = new System.Drawing.Point(296, 120);
			this.btnSupprimer.Name = "btnSupprimer";
			this.btnSupprimer.Size = new System.Drawing.Size(84, 24);
			this.btnSupprimer.TabIndex = 11;
			this.btnSupprimer.Text = "Supprimer";
			this.btnSupprimer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSupprimer.Click += new System.EventHandler(this.btnSupprimer_Click);
			// 
			// lstSourcesDonnees
			// 
			this.lstSourcesDonnees.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lstSourcesDonnees.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.colNom,
																								 this.colServeur,
																								 this.colBaseDonnees,
																								 this.colCompte,
																								 this.colMotPasse});
			this.lstSourcesDonnees.FullRowSelect = true;
			this.lstSourcesDonnees.GridLines = true;
			this.lstSourcesDonnees.Location = new System.Drawing.Point(8, 20);
			this.lstSourcesDonnees.MultiSelect = false;
			this.lstSourcesDonnees.Name = "lstSourcesDonnees";
			this.lstSourcesDonnees.Size = new System.Drawing.Size(372, 96);
			this.lstSourcesDonnees.TabIndex = 0;
			this.lstSourcesDonnees.View = System.Windows.Forms.View.Details;
			this.lstSourcesDonnees.SelectedIndexChanged += new System.EventHandler(this.lstSourcesDonnees_SelectedIndexChanged);
			// 
			// colNom
			// 
			this.colNom.Text = "Nom";
			this.colNom.Width = 100;
			// 
			// colServeur
			// 
			this.colServeur.Text = "Serveur";
			this.colServeur.Width = 100;
			// 
			// colBaseDonnees
			// 
			this.colBaseDonnees.Text = "Base de données";
			this.colBaseDonnees.Width = 100;
			// 
			// colCompte
			// 
			this.colCompte.Text = "Compte";
			this.colCompte.Width = 80;
			// 
			// colMotPasse
			// 
			this.colMotPasse.Text = "Mot de passe";
			this.colMotPasse.Width = 80;
			// 
			// btnTerminer
			// 
			this.btnTerminer.Anchor = (System.Windows.Forms.AnchorStyles.Bottom);
			this.btnTerminer.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnTerminer.Image = ((System.Drawing.Image)(resources.GetObject("btnTerminer.Image")));
			this.btnTerminer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnTerminer.Location = new System.Drawing.Point(160, 340);
			this.btnTerminer.Name = "btnTerminer";
			this.btnTerminer.Size = new System.Drawing.Size(80, 24);
			this.btnTerminer.TabIndex = 12;
			this.btnTerminer.Text = "Terminer";
			this.btnTerminer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnTerminer.Click += new System.EventHandler(this.btnTerminer_Click);
			// 
			// SourcesDonnees
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(402, 372);
			this.ControlBox = false;
			this.Controls.Add(this.btnTerminer);
			this.Controls.Add(this.gpbSources);
			this.Controls.Add(this.gpbProprietesSource);
			this.Name = "SourcesDonnees";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Gestion des sources de données";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SourcesDonnees_Closing);
			this.Load += new System.EventHandler(this.SourcesDonnees_Load);
			this.gpbProprietesSource.ResumeLayout(false);
			this.gpbSources.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SourcesDonnees_Load(object sender, System.EventArgs e)
		{
			// The context is built from the form's Name, and the Closing handler builds its own
			// from the same Name, so changing Name affects both calls alike.
			CALRITRA.IU.ContexteUtilisateur oContexteUtilisateur = new CALRITRA.IU.ContexteUtilisateur(this.Name);
			oContexteUtilisateur.Restaurer(this);

			foreach (SourceDonnees oSource in CompagnonVECR.SourcesDonnees.Values)
			{
				// This cell order (name, server, database, account, password) fixes the subitem
				// indexes 0 to 4 read by the selection, update and delete handlers.
				lstSourcesDonnees.Items.Add(new ListViewItem(new string[]{oSource.Nom, oSource.Serveur, oSource.BaseDonnees, oSource.Compte, oSource.MotPasse}));
			}
		}

		private void SourcesDonnees_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CALRITRA.IU.ContexteUtilisateur oContexteUtilisateur = new CALRITRA.IU.ContexteUtilisateur(this.Name);
			oContexteUtilisateur.Sauver(this);
		}

		private void lstSourcesDonnees_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so at most one row is selected. When the selection is cleared,
			// the count is 0 and the text boxes keep their previous contents.
			if (lstSourcesDonnees.SelectedItems.Count != 0)
			{
				txtNom.Text = lstSourcesDonnees.SelectedItems[0].SubItems[0].Text;
				txtServeur.Text = lstSourcesDonnees.SelectedItems[0].SubItems[1].Text;
				txtBaseDonnees.Text = lstSourcesDonnees.SelectedItems[0].SubItems[2].Text;
				txtCompte.Text = lstSourcesDonnees.SelectedItems[0].SubItems[3].Text;
				txtMotPasse.Text = lstSourcesDonnees.SelectedItems[0].SubItems[4].Text;
			}
		}

		private void btnAjouter_Click(object sender, System.EventArgs e)
		{
			// A name plus a server or a database is required; account and password may be empty.
			// For example, name "X" with database "DB" passes, while name "X" with both fields
			// empty shows the warning.
			if ((txtNom.Text != "") && ((txtServeur.Text != "") || (txtBaseDonnees.Text != "")))
			{
				SourceDonnees oSource = null;
				// The typed name decides between update and create, so changing the name of a
				// selected source adds a second entry rather than renaming it.
				if (CompagnonVECR.SourcesDonnees.ContainsKey(txtNom.Text))
				{
					oSource = (SourceDonnees)CompagnonVECR.SourcesDonnees[txtNom.Text];
					oSource.Serveur = txtServeur.Text;
					oSource.BaseDonnees = txtBaseDonnees.Text;
					oSource.Compte = txtCompte.Text;
					oSource.MotPasse = txtMotPasse.Text;

					// The row is found by comparing its first cell with the name. Names are
					// dictionary keys, so the break stops at the only match.
					foreach (ListViewItem oItem in lstSourcesDonnees.Items)
					{
						if (oItem.SubItems[0].Text == txtNom.Text)
						{
							oItem.SubItems[1].Text = txtServeur.Text;
							oItem.SubItems[2].Text = txtBaseDonnees.Text;
							oItem.SubItems[3].Text = txtCompte.Text;
							oItem.SubItems[4].Text = txtMotPasse.Text;
							break;
						}
					}
				}
				else
				{
					oSource = new SourceDonnees();
					oSource.Nom = txtNom.Text;
					oSource.Serveur = txtServeur.Text;
					oSource.BaseDonnees = txtBaseDonnees.Text;
					oSource.Compte = txtCompte.Text;
					oSource.MotPasse = txtMotPasse.Text;

					// Add would throw on an existing key, but the ContainsKey test above sends
					// existing names to the update branch.
					CompagnonVECR.SourcesDonnees.Add(oSource.Nom, oSource);
					lstSourcesDonnees.Items.Add(new ListViewItem(new string[]{oSource.Nom, oSource.Serveur, oSource.BaseDonnees, oSource.Compte, oSource.MotPasse}));
				}

				txtNom.Text = "";
				txtServeur.Text = "";
				txtBaseDonnees.Text = "";
				txtCompte.Text = "";
				txtMotPasse.Text = "";
			}
			else
			{
				MessageBox.Show("L'information <Nom symbolique> et l'une des deux informations <Serveur> et <Base de donnée> sont obligatoires !", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void btnSupprimer_Click(object sender, System.EventArgs e)
		{
			// The && short-circuits, so the confirmation box appears only when a row is selected.
			if ((lstSourcesDonnees.SelectedItems.Count != 0) && (MessageBox.Show("Confirmez-vous la suppression de la source de données <" + lstSourcesDonnees.SelectedItems[0].SubItems[0].Text + ">", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
			{
				// The name is read from the selected row before that row is removed from the list.
				CompagnonVECR.SourcesDonnees.Remove(lstSourcesDonnees.SelectedItems[0].SubItems[0].Text);
				lstSourcesDonnees.SelectedItems[0].Remove();

				txtNom.Text = "";
				txtServeur.Text = "";
				txtBaseDonnees.Text = "";
				txtCompte.Text = "";
				txtMotPasse.Text = "";
			}
		}

		private void btnTerminer_Click(object sender, System.EventArgs e)
		{
			// Close raises Closing, so the handler that passes the form to the context also runs
			// on this path.
			this.Close();
		}
	}
}
