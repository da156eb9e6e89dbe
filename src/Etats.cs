/*
 * Builds a tree of reports from a folder and shows the description of the selected one.
 * Initialiser fills the tree through remplir, which recurses into the subfolders in sorted order,
 * then adds one leaf per readable XML description and then one per .rpt file that no description
 * already covers. Each leaf carries its Etat in Tag, while folder nodes carry none. Selecting a
 * node copies that Etat's title, author and comments into the three labels, stores it as EtatActif
 * and raises EtatSelectionne.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Liste des états du dossier, par sous-dossier, avec la description de l'état sélectionné.
	/// </summary>
	public class Etats : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Handlers receive null when a folder node, which has no Etat, is selected.
		/// </summary>
		public delegate void EtatSelectionneEventHandler(Etat etat);
		public event EtatSelectionneEventHandler EtatSelectionne;

		private Etat etatActif = null;
		internal System.Windows.Forms.TreeView tvwEtats;
		internal System.Windows.Forms.Splitter splH1;
		internal System.Windows.Forms.Panel pnlDescription;
		internal System.Windows.Forms.Label lblTitre;
		internal System.Windows.Forms.Label lblAuteur;
		internal System.Windows.Forms.Label lblCommentaires;

		public Etats()
		{
			//Cet appel est requis par le Concepteur Windows.Forms.
			InitializeComponent();
		}

		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			this.tvwEtats = new System.Windows.Forms.TreeView();
			this.splH1 = new System.Windows.Forms.Splitter();
			this.pnlDescription = new System.Windows.Forms.Panel();
			this.lblTitre = new System.Windows.Forms.Label();
			this.lblAuteur = new System.Windows.Forms.Label();
			this.lblCommentaires = new System.Windows.Forms.Label();
			this.pnlDescription.SuspendLayout();
			this.SuspendLayout();
			// 
			// tvwEtats
			// 
			this.tvwEtats.Dock = System.Windows.Forms.DockStyle.Top;
			this.tvwEtats.HideSelection = false;
			this.tvwEtats.Location = new System.Drawing.Point(0, 0);
			this.tvwEtats.Name = "tvwEtats";
			this.tvwEtats.Size = new System.Drawing.Size(232, 200);
			this.tvwEtats.TabIndex = 0;
			this.tvwEtats.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwEtats_AfterSelect);
			// 
			// splH1
			// 
			this.splH1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splH1.Location = new System.Drawing.Point(0, 200);
			this.splH1.Name = "splH1";
			this.splH1.Size = new System.Drawing.Size(232, 3);
			this.splH1.TabIndex = 1;
			this.splH1.TabStop = false;
			// 
			// pnlDescription
			// 
			this.pnlDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlDescription.Controls.Add(this.lblCommentaires);
			this.pnlDescription.Controls.Add(this.lblAuteur);
			this.pnlDescription.Controls.Add(this.lblTitre);
			this.pnlDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlDescription.Location = new System.Drawing.Point(0, 203);
			this.pnlDescription.Name = "pnlDescription";
			this.pnlDescription.Size = new System.Drawing.Size(232, 101);
			this.pnlDescription.TabIndex = 2;
			// 
			// lblTitre
			// 
			this.lblTitre.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblTitre.Name = "lblTitre";
			this.lblTitre.Size = new System.Drawing.Size(230, 20);
			this.lblTitre.Text = "";
			// 
			// lblAuteur
			// 
			this.lblAuteur.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblAuteur.Name = "lblAuteur";
			this.lblAuteur.Size = new System.Drawing.Size(230, 18);
			this.lblAuteur.Text = "";
			// 
			// lblCommentaires
			// 
			this.lblCommentaires.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblCommentaires.Name = "lblCommentaires";
			this.lblCommentaires.Text = "";
			// 
			// Etats
			// 
			this.Controls.Add(this.pnlDescription);
			this.Controls.Add(this.splH1);
			this.Controls.Add(this.tvwEtats);
			this.Name = "Etats";
			this.Size = new System.Drawing.Size(232, 304);
			this.pnlDescription.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// L'état sélectionné, ou null.
		/// </summary>
		public Etat EtatActif
		{
			get { return this.etatActif; }
		}

		/// <summary>
		/// Remplit l'arborescence avec les états du dossier et de ses sous-dossiers.
		/// </summary>
		public void Initialiser(string dossier)
		{
			tvwEtats.BeginUpdate();
			tvwEtats.Nodes.Clear();
			// Clearing first and filling inside BeginUpdate/EndUpdate lets Initialiser be called
			// again to reload the tree without keeping old nodes.
			remplir(tvwEtats.Nodes, dossier);
			tvwEtats.EndUpdate();
		}

		private void remplir(TreeNodeCollection noeuds, string dossier)
		{
			// Subfolders become nodes ahead of this folder's reports, so folders are listed first
			// at every level.
			string[] sousDossiers = Directory.GetDirectories(dossier);
			Array.Sort(sousDossiers);
			foreach (string sd in sousDossiers)
				remplir(noeuds.Add(Path.GetFileName(sd)).Nodes, sd);

			//Etats dynamiques : descriptions XML, dont l'état nommé n'est listé qu'une fois
			ArrayList decrits = new ArrayList();
			// Holds the full paths of the reports already covered by a description, so that the
			// .rpt loop below can skip them.
			XmlSerializer xs = new XmlSerializer(typeof(Etat));
			foreach (string f in Directory.GetFiles(dossier, "*.xml"))
			{
				try
				{
					Etat etat;
					using (StreamReader sr = new StreamReader(f)) etat = (Etat)xs.Deserialize(sr);
					// NomFichier in the description is relative to the folder that holds the XML.
					// For example, Ventes.rpt described in C:\Etats becomes C:\Etats\Ventes.rpt,
					// and that full path is what the .rpt loop compares against.
					etat.NomFichier = Path.Combine(dossier, etat.NomFichier);
					decrits.Add(Path.GetFullPath(etat.NomFichier));
					ajouter(noeuds, etat);
				}
				catch (Exception) {}
			}

			string[] fichiers = Directory.GetFiles(dossier, "*.rpt");
			Array.Sort(fichiers);
			foreach (string f in fichiers)
			{
				// Comparing full paths lets a relative name from a description match the path that
				// GetFiles returns.
				if (decrits.Contains(Path.GetFullPath(f))) continue;
				try
				{
					// A report whose Etat cannot be built is left out of the tree without any
					// message.
					ajouter(noeuds, new Etat(f));
				}
				catch (Exception) {}
			}
		}

		private void ajouter(TreeNodeCollection noeuds, Etat etat)
		{
			TreeNode tn = noeuds.Add(etat.Titre);
			tn.Tag = etat;
		}

		private void tvwEtats_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// The as cast turns a folder node's empty Tag into null, so the labels are cleared
			// instead of throwing.
			this.etatActif = e.Node.Tag as Etat;
			lblTitre.Text = etatActif == null ? "" : etatActif.Titre;
			lblAuteur.Text = etatActif == null ? "" : etatActif.Auteur;
			lblCommentaires.Text = etatActif == null ? "" : etatActif.Commentaires;
			if (EtatSelectionne != null) EtatSelectionne(this.etatActif);
		}
	}
}
