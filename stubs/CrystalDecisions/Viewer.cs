// Stand-in for the report runtime's viewer control (CrystalDecisions.Windows.Forms): only the members
// that the program calls. It shows the rendered text of the current page, a group tree (one group per
// page) whose double-click opens a drill-down view, and a status line "Page n de N".
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Windows.Forms
{
	public class CrystalReportViewer : UserControl {
		private class Vue {
			public string Nom;
			public ArrayList Pages = new ArrayList();
			public int Courante;
		}

		private object source;
		private string[] pages = new string[0];
		private ArrayList vues = new ArrayList();
		private int facteur = 100;
		private bool arborescence;
		private TreeView arbre = new TreeView();
		private TextBox page = new TextBox();
		private Label statut = new Label();

		public CrystalReportViewer() {
			page.Multiline = true;
			page.ReadOnly = true;
			page.WordWrap = false;
			page.ScrollBars = ScrollBars.Both;
			page.BackColor = Color.White;
			page.Dock = DockStyle.Fill;
			arbre.Dock = DockStyle.Left;
			arbre.Width = 150;
			arbre.Visible = false;
			arbre.AfterSelect += delegate(object s, TreeViewEventArgs e) { AllerGroupe(e.Node.Text); };
			arbre.NodeMouseDoubleClick += delegate(object s, TreeNodeMouseClickEventArgs e) { OuvrirVue(e.Node.Text); };
			statut.Dock = DockStyle.Bottom;
			statut.Height = 18;
			Controls.Add(page);
			Controls.Add(arbre);
			Controls.Add(statut);
			Resize += delegate { Afficher(); };
			// The page carries the viewer's menu, which the program sets on the viewer.
			ContextMenuChanged += delegate { page.ContextMenu = ContextMenu; };
		}

		/// <summary>
		/// The real viewer also accepts a report file path here, but this stub casts the value to
		/// ReportDocument, so anything else throws.
		/// </summary>
		public object ReportSource {
			get { return source; }
			set {
				source = value;
				pages = ((ReportDocument)value).Rendre();
				vues.Clear();
				Vue principale = new Vue();
				principale.Nom = "";
				for (int i = 0; i < pages.Length; i++) principale.Pages.Add(i);
				vues.Add(principale);
				arbre.Nodes.Clear();
				foreach (string g in ((ReportDocument)value).groupes)
					if (arbre.Nodes[g] == null) arbre.Nodes.Add(g, g);
				Afficher();
			}
		}

		public int ViewCount { get { return vues.Count; } }

		public int ActiveViewIndex { get { return vues.Count - 1; } }

		private Vue Active { get { return (Vue)vues[vues.Count - 1]; } }

		private void OuvrirVue(string groupe) {
			Vue v = new Vue();
			v.Nom = groupe;
			ArrayList groupes = ((ReportDocument)source).groupes;
			for (int i = 0; i < groupes.Count; i++) if ((string)groupes[i] == groupe) v.Pages.Add(i);
			vues.Add(v);
			Afficher();
		}

		private void AllerGroupe(string groupe) {
			ArrayList groupes = ((ReportDocument)source).groupes;
			int i = Active.Pages.IndexOf(groupes.IndexOf(groupe));
			if (i >= 0) Aller(i + 1);
		}

		/// <summary>
		/// The argument is ignored in this stub, which always closes the last drill-down view and
		/// never the main one.
		/// </summary>
		public void CloseView(object vue) {
			if (vues.Count > 1) vues.RemoveAt(vues.Count - 1);
			Afficher();
		}

		public void ShowFirstPage() { Aller(1); }
		public void ShowPreviousPage() { Aller(Active.Courante); }
		public void ShowNextPage() { Aller(Active.Courante + 2); }
		public void ShowLastPage() { Aller(Active.Pages.Count); }
		public void ShowNthPage(int n) { Aller(n); }

		private void Aller(int n) {
			if (n >= 1 && n <= Active.Pages.Count) Active.Courante = n - 1;
			Afficher();
		}

		public void Zoom(int f) {
			facteur = f;
			Afficher();
		}

		public bool DisplayGroupTree {
			get { return arborescence; }
			set { arborescence = value; arbre.Visible = value; }
		}

		public void ShowGroupTree() { DisplayGroupTree = true; }

		public bool SearchForText(string texte) {
			Vue v = Active;
			for (int i = 1; i <= v.Pages.Count; i++) {
				int n = (v.Courante + i) % v.Pages.Count;
				if (pages[(int)v.Pages[n]].IndexOf(texte, StringComparison.CurrentCultureIgnoreCase) >= 0) {
					Aller(n + 1);
					return true;
				}
			}
			Afficher();
			statut.Text += " - texte « " + texte + " » introuvable";
			return false;
		}

		/// <summary>
		/// Unlike the real viewer's export dialog, which offers several formats, this stub offers
		/// only .xls, and that file holds tab-separated text.
		/// </summary>
		public void ExportReport() {
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "Classeur Excel (*.xls)|*.xls";
			if (sfd.ShowDialog() == DialogResult.OK) ((ReportDocument)source).ExportToDisk(ExportFormatType.Excel, sfd.FileName);
			sfd.Dispose();
		}

		private void Afficher() {
			if (source == null) return;
			Vue v = Active;
			string texte = v.Pages.Count == 0 ? "" : pages[(int)v.Pages[v.Courante]];
			page.Text = texte;
			// 1 fits the page width, 2 the whole page, any other value is a percentage.
			float taille = 10f * facteur / 100f;
			if (facteur == 1 || facteur == 2) {
				Size mesure = TextRenderer.MeasureText(texte == "" ? " " : texte, new Font(page.Font.FontFamily, 10f));
				taille = 10f * (page.ClientSize.Width - 20) / Math.Max(1, mesure.Width);
				if (facteur == 2) taille = Math.Min(taille, 10f * (page.ClientSize.Height - 10) / Math.Max(1, mesure.Height));
				taille = Math.Max(1f, taille);
			}
			page.Font = new Font(page.Font.FontFamily, taille);
			statut.Text = (v.Nom == "" ? "" : v.Nom + " - ") + "Page " + (v.Courante + 1) + " de " + v.Pages.Count
				+ " - zoom " + (facteur == 1 ? "largeur de page" : facteur == 2 ? "page entière" : facteur + " %");
			// Under Mono the docked page keeps its one-line height after a font change until laid out again.
			PerformLayout();
		}
	}
}
