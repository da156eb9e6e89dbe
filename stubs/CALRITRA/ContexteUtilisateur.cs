// Stand-in for the maker's shared per-user memory (CALRITRA.IU.ContexteUtilisateur): only the members that
// the program calls. Values are kept under HKEY_CURRENT_USER\Software\CALRITRA\<name of the context>.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using DevComponents.DotNetBar;

namespace CALRITRA.IU
{
	public class ContexteUtilisateur {
		private string nom;

		public ContexteUtilisateur(string nom) {
			this.nom = nom;
		}

		private RegistryKey Cle() {
			return Registry.CurrentUser.CreateSubKey("Software\\CALRITRA\\" + nom);
		}

		public void Sauver(string valeur, string cle) {
			using (RegistryKey k = Cle()) k.SetValue(cle, valeur);
		}

		public void Sauver(bool valeur, string cle) {
			Sauver(valeur.ToString(), cle);
		}

		/// <summary>The stored value, or "" when nothing is stored.</summary>
		public string Restaurer(string cle) {
			using (RegistryKey k = Cle()) return Convert.ToString(k.GetValue(cle, ""));
		}

		public void Sauver(Form fenetre) {
			Rectangle r = fenetre.WindowState == FormWindowState.Normal ? fenetre.Bounds : fenetre.RestoreBounds;
			FormWindowState etat = fenetre.WindowState == FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
			Sauver(r.X + ";" + r.Y + ";" + r.Width + ";" + r.Height + ";" + (int)etat, "Fenetre");
		}

		public void Restaurer(Form fenetre) {
			string[] d = Restaurer("Fenetre").Split(';');
			if (d.Length < 5) return;
			fenetre.StartPosition = FormStartPosition.Manual;
			fenetre.Bounds = new Rectangle(int.Parse(d[0]), int.Parse(d[1]), int.Parse(d[2]), int.Parse(d[3]));
			fenetre.WindowState = (FormWindowState)int.Parse(d[4]);
		}

		// The control that the splitter sizes: the one docked on the same side just before it.
		private static Control Cible(Splitter separateur) {
			int i = separateur.Parent.Controls.GetChildIndex(separateur) + 1;
			return separateur.Parent.Controls[i];
		}

		public void Sauver(Splitter separateur) {
			Control c = Cible(separateur);
			bool vertical = separateur.Dock == DockStyle.Left || separateur.Dock == DockStyle.Right;
			Sauver((vertical ? c.Width : c.Height).ToString(), separateur.Name);
		}

		public void Restaurer(Splitter separateur) {
			string taille = Restaurer(separateur.Name);
			if (taille == "") return;
			Control c = Cible(separateur);
			if (separateur.Dock == DockStyle.Left || separateur.Dock == DockStyle.Right) c.Width = int.Parse(taille);
			else c.Height = int.Parse(taille);
		}

		public void Sauver(DotNetBarManager barres, bool disposition) {
			Sauver(barres.Disposition, "Barres");
		}

		public void Restaurer(DotNetBarManager barres, bool disposition) {
			string d = Restaurer("Barres");
			if (d != "") barres.Disposition = d;
		}
	}
}
