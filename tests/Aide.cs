using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using CALRITRA.Compagnons.VisualiseurEtatsCR;
using DNB = DevComponents.DotNetBar;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CompagnonVECR.Tests
{
	/// <summary>Starts the program as Main does and works it through its toolbar, menus and dialogs.</summary>
	static class Aide
	{
		const BindingFlags Tout = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static T Champ<T>(object o, string nom) {
			return (T)(o as Type ?? o.GetType()).GetField(nom, Tout).GetValue(o is Type ? null : o);
		}

		/// <summary>Calls a method the user or the system reaches only through an event (OnKeyDown, OnActivated...), or Main.</summary>
		public static void Appeler(object cible, Type declarant, string methode, object argument) {
			declarant.GetMethod(methode, Tout).Invoke(cible, new object[] { argument });
		}

		/// <summary>Sets a static field of the main form, as Main does from its arguments.</summary>
		public static void Argument(string champ, object valeur) {
			typeof(CALRITRA.Compagnons.VisualiseurEtatsCR.CompagnonVECR).GetField(champ, Tout).SetValue(null, valeur);
		}

		/// <summary>Runs a test body on its own STA thread, as Windows Forms wants.</summary>
		public static void Executer(Action corps) {
			Exception erreur = null;
			Thread t = new Thread(() => { try { corps(); } catch (Exception e) { erreur = e; } });
			t.SetApartmentState(ApartmentState.STA);
			t.CurrentCulture = t.CurrentUICulture = new System.Globalization.CultureInfo("fr-FR");
			t.Start();
			if (!t.Join(60000)) {
				string ouvertes = "";
				foreach (Form d in Application.OpenForms) ouvertes += d.GetType().Name + " ";
				throw new TimeoutException("Fenêtres ouvertes : " + ouvertes);
			}
			if (erreur != null) ExceptionDispatchInfo.Capture(erreur).Throw();
		}

		/// <summary>A fresh copy of the sample reports folder, and no stored user context.</summary>
		public static string Echantillon() {
			Registry.CurrentUser.DeleteSubKeyTree("Software\\CALRITRA", false);
			string source = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(source, "stubs", "Etats"))) source = Path.GetDirectoryName(source);
			string cible = Path.Combine(Path.GetTempPath(), "Etats-" + Guid.NewGuid().ToString("N"));
			Copier(Path.Combine(source, "stubs", "Etats"), cible);
			return cible;
		}

		static void Copier(string de, string a) {
			Directory.CreateDirectory(a);
			foreach (string f in Directory.GetFiles(de)) File.Copy(f, Path.Combine(a, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(de)) Copier(d, Path.Combine(a, Path.GetFileName(d)));
		}

		public static CALRITRA.Compagnons.VisualiseurEtatsCR.CompagnonVECR Demarrer(string dossier) {
			Argument("dossierEtats", dossier);
			CALRITRA.Compagnons.VisualiseurEtatsCR.CompagnonVECR.SourcesDonnees.Clear();
			var f = new CALRITRA.Compagnons.VisualiseurEtatsCR.CompagnonVECR();
			f.Show();
			Application.DoEvents();
			return f;
		}

		public static DNB.DotNetBarManager Barres(Form f) { return Champ<DNB.DotNetBarManager>(f, "dnbControleur"); }

		public static DNB.BaseItem Item(Form f, string nom) { return Barres(f).GetItem(nom); }

		/// <summary>Clicks the toolbar button of the item, as the user does.</summary>
		public static void Cliquer(Form f, string nom) {
			DNB.Bar barre = Barres(f).Bars["dnbBarreOutils"];
			ToolStrip ts = (ToolStrip)barre.Controls[0];
			ts.Items[barre.Items.IndexOf(Item(f, nom))].PerformClick();
			Application.DoEvents();
		}

		/// <summary>Clicks the entry of a context menu, by its path of texts.</summary>
		public static void Menu(Control c, params string[] chemin) {
			Menu m = c.ContextMenu;
			foreach (string texte in chemin)
				foreach (MenuItem mi in m.MenuItems) if (mi.Text == texte) { m = mi; break; }
			((MenuItem)m).PerformClick();
			Application.DoEvents();
		}

		/// <summary>Answers the next dialog of type T (by type name for the framework's own) once it shows.</summary>
		public static void Repondre(string type, Action<Form> reponse) {
			var t = new System.Windows.Forms.Timer { Interval = 100 };
			t.Tick += (s, e) => {
				foreach (Form d in Application.OpenForms)
					if (d.Visible && d.GetType().Name == type) { t.Stop(); t.Dispose(); reponse(d); return; }
			};
			t.Start();
		}

		/// <summary>Answers the next save dialog with that file, as the user types it and clicks Save.</summary>
		public static void Enregistrer(string fichier) {
			Repondre("DialogForm", d => {
				foreach (Control c in d.Controls) if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = fichier;
				foreach (Control c in d.Controls) if (c.Text == "Save") { ((Button)c).PerformClick(); return; }
			});
		}

		/// <summary>The text a message box shows, after closing it with the button of that text.</summary>
		public static void RepondreMessage(Action<string> texte, string bouton = null) {
			Repondre("MessageBoxForm", d => {
				texte(Champ<string>(d, "msgbox_text"));
				foreach (Control c in d.Controls) if (c is Button && (bouton == null || c.Text.Contains(bouton))) { ((Button)c).PerformClick(); return; }
			});
		}

		public static Parametres Parametres(Form f) { return Champ<Parametres>(f, "cuParametres"); }

		public static Etats Etats(Form f) { return Champ<Etats>(f, "cuEtats"); }

		/// <summary>A key pressed in the main window.</summary>
		public static void Touche(Form f, Keys touches) {
			Appeler(f, typeof(Control), "OnKeyDown", new KeyEventArgs(touches));
			Application.DoEvents();
		}

		/// <summary>Selects a node of the report tree by its path of texts.</summary>
		public static void Selectionner(Form f, params string[] chemin) {
			TreeNodeCollection noeuds = Etats(f).tvwEtats.Nodes;
			TreeNode n = null;
			foreach (string texte in chemin) { foreach (TreeNode tn in noeuds) if (tn.Text == texte) n = tn; noeuds = n.Nodes; }
			Etats(f).tvwEtats.SelectedNode = n;
			Application.DoEvents();
		}

		/// <summary>Enters values in the Paramètres tab, row by row from the data source, staying in that tab; "a|b" adds several values.</summary>
		public static void Saisir(Form f, params string[] valeurs) {
			Touche(f, Keys.Alt | Keys.P);
			Parametres p = Parametres(f);
			for (int i = 0; i < valeurs.Length; i++) {
				p.lstParametres.Items[i].Selected = true;
				Application.DoEvents();
				Control saisie = p.txtValeur.Visible ? p.txtValeur : p.cboValeur.Visible ? (Control)p.cboValeur : p.dtpValeur;
				foreach (string v in valeurs[i].Split('|')) {
					if (saisie == p.dtpValeur) p.dtpValeur.Value = DateTime.Parse(v); else saisie.Text = v;
					if (p.btnAjouter.Visible) p.btnAjouter.PerformClick();
				}
			}
		}

		public static CrystalDecisions.Windows.Forms.CrystalReportViewer Visualiseur(Form f) { return ((Apercu)f.ActiveMdiChild).crv; }

		/// <summary>The text of the previewed page and the viewer's status line.</summary>
		public static string Page(Form f) { return Visualiseur(f).Controls[0].Text; }

		public static string Statut(Form f) { return Visualiseur(f).Controls[2].Text; }

		/// <summary>Runs the action and gives the text of the PDF that the printer stand-in writes for it.</summary>
		public static string Imprime(Action action) {
			string dossier = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
			Directory.CreateDirectory(dossier);
			int avant = Directory.GetFiles(dossier).Length;
			action();
			for (int i = 0; i < 300 && Directory.GetFiles(dossier).Length == avant; i++) Thread.Sleep(100);
			string[] pdfs = Directory.GetFiles(dossier);
			Array.Sort(pdfs, (a, b) => File.GetLastWriteTime(a).CompareTo(File.GetLastWriteTime(b)));
			Thread.Sleep(500);
			var texte = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdfs[pdfs.Length - 1] + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
			return texte.StandardOutput.ReadToEnd();
		}
	}
}
