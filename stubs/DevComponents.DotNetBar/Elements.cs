// Small working replacement, on Windows Forms, for the items of the DevComponents.DotNetBar library:
// only the members that the program calls. It is not the real library.
using System;
using System.Collections;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public enum eDotNetBarStyle { Office2003 }

	public enum eTabStripStyle { OneNote }

	public enum eTabStripAlignment { Top }

	public enum eShortcut {
		AltA = Keys.Alt | Keys.A, AltE = Keys.Alt | Keys.E, AltF = Keys.Alt | Keys.F, AltI = Keys.Alt | Keys.I,
		AltO = Keys.Alt | Keys.O, AltP = Keys.Alt | Keys.P, AltQ = Keys.Alt | Keys.Q, AltR = Keys.Alt | Keys.R,
		AltX = Keys.Alt | Keys.X, AltZ = Keys.Alt | Keys.Z,
		AltUpArrow = Keys.Alt | Keys.Up, AltDownArrow = Keys.Alt | Keys.Down,
		AltLeftArrow = Keys.Alt | Keys.Left, AltRightArrow = Keys.Alt | Keys.Right
	}

	public class ShortcutsCollection : CollectionBase {
		public void Add(eShortcut raccourci) { List.Add(raccourci); }
		internal bool Contient(Keys touches) { return List.Contains((eShortcut)touches); }
	}

	/// <summary>Items of a bar, a popup or a menu, in order.</summary>
	public class SubItemsCollection : CollectionBase {
		public BaseItem this[string nom] {
			get {
				foreach (BaseItem bi in List) if (bi.Name == nom) return bi;
				return null;
			}
		}

		public int IndexOf(BaseItem item) { return List.IndexOf(item); }

		internal void Add(BaseItem item) { List.Add(item); }
	}

	public class BaseItem {
		// The toolbar buttons and menu entries that show this item.
		internal ArrayList vues = new ArrayList();
		internal DotNetBarManager controleur;
		private string texte = "";
		private bool actif = true;
		public string Name = "";
		public ShortcutsCollection Shortcuts = new ShortcutsCollection();

		public string Text {
			get { return texte; }
			set { texte = value; Actualiser(); }
		}

		public bool Enabled {
			get { return actif; }
			set { actif = value; Actualiser(); }
		}

		internal virtual void Actualiser() {
			foreach (object vue in vues) {
				if (vue is ToolStripItem) {
					((ToolStripItem)vue).Text = texte;
					((ToolStripItem)vue).Enabled = actif;
				} else {
					((MenuItem)vue).Text = texte;
					((MenuItem)vue).Enabled = actif;
				}
			}
		}

		internal void Cliquer(object sender, EventArgs e) {
			if (actif) controleur.Cliquer(this);
		}
	}

	public class PopupItem : BaseItem {
		public SubItemsCollection SubItems = new SubItemsCollection();

		/// <summary>Shows the sub-items as a menu at (x, y), in screen coordinates.</summary>
		public void Popup(int x, int y) {
			ContextMenu menu = new ContextMenu();
			controleur.Remplir(menu.MenuItems, SubItems);
			menu.Show(controleur.ParentForm, controleur.ParentForm.PointToClient(new System.Drawing.Point(x, y)));
		}
	}

	public class ButtonItem : PopupItem {
		private bool coche;

		public bool Checked {
			get { return coche; }
			set { coche = value; Actualiser(); }
		}

		internal override void Actualiser() {
			base.Actualiser();
			foreach (object vue in vues) {
				if (vue is ToolStripButton) ((ToolStripButton)vue).Checked = coche;
				else if (vue is MenuItem) ((MenuItem)vue).Checked = coche;
			}
		}
	}

	/// <summary>A tab of a docked bar, showing its Control.</summary>
	public class DockContainerItem : BaseItem {
		private Control controle;
		internal TabPage onglet = new TabPage();

		public Control Control {
			get { return controle; }
			set {
				controle = value;
				value.Dock = DockStyle.Fill;
				onglet.Controls.Add(value);
			}
		}

		public Control ContainerControl {
			get { return onglet.Parent == null ? null : onglet.Parent.Parent; }
		}

		internal override void Actualiser() { onglet.Text = Text; }
	}

	public class DockTabChangeEventArgs : EventArgs {
		public DockTabChangeEventArgs(DockContainerItem nouvel) { NewTab = nouvel; }
		public DockContainerItem NewTab;
	}
}
