// Small working replacement, on Windows Forms, for the DotNetBarManager of the DevComponents.DotNetBar
// library: only the members that the program calls. It is not the real library. It builds its bars and
// context menus from the definition named by DefinitionName, an XML resource of the form's assembly:
//   <Definition>
//     <Barre Nom=".." Site="Haut|Gauche|Droite|Bas" Texte=".."> <Bouton Nom=".." Texte=".."> sub-items </Bouton> or <Onglet Nom=".." Texte=".."/> </Barre>
//     <Menu Nom=".."> <Bouton Nom=".."/> (an item of a bar with the same name is that very item) </Menu>
//   </Definition>
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DevComponents.DotNetBar
{
	public class Bars : CollectionBase {
		public Bar this[string nom] {
			get {
				foreach (Bar b in List) if (b.Name == nom) return b;
				return null;
			}
		}

		internal void Add(Bar bar) { List.Add(bar); }
	}

	public class DotNetBarManager : Component {
		public delegate void DockTabChangeEventHandler(object sender, DockTabChangeEventArgs e);
		public event EventHandler ItemClick;
		public event DockTabChangeEventHandler DockTabChange;

		private Form parent;
		private Bars bars;
		private Hashtable menus = new Hashtable();
		public bool AllowUserBarCustomize;
		public bool AlwaysDisplayKeyAccelerators;
		public bool ShowCustomizeContextMenu;
		public eDotNetBarStyle Style;
		public string DefinitionName = "";
		public DockSite TopDockSite;
		public DockSite BottomDockSite;
		public DockSite LeftDockSite;
		public DockSite RightDockSite;

		public DotNetBarManager(IContainer container) {
			container.Add(this);
		}

		public Form ParentForm {
			get { return parent; }
			set {
				parent = value;
				parent.KeyPreview = true;
				parent.KeyDown += Touche;
				parent.Load += delegate { Construire(); };
			}
		}

		public Bars Bars {
			get { Construire(); return bars; }
		}

		public BaseItem GetItem(string nom) {
			return Trouver(delegate(BaseItem bi) { return bi.Name == nom; });
		}

		// The first item, sub-items included, of the bars and then of the menus that matches.
		private BaseItem Trouver(Predicate<BaseItem> critere) {
			ArrayList listes = new ArrayList();
			foreach (Bar b in Bars) listes.Add(b.Items);
			listes.AddRange(menus.Values);
			foreach (SubItemsCollection items in listes) {
				BaseItem bi = Chercher(items, critere);
				if (bi != null) return bi;
			}
			return null;
		}

		private static BaseItem Chercher(SubItemsCollection items, Predicate<BaseItem> critere) {
			foreach (BaseItem bi in items) {
				if (critere(bi)) return bi;
				if (bi is PopupItem) {
					BaseItem sous = Chercher(((PopupItem)bi).SubItems, critere);
					if (sous != null) return sous;
				}
			}
			return null;
		}

		/// <summary>Gives the control the named context menu of the definition.</summary>
		public void SetContextMenuEx(Control controle, string nomMenu) {
			Construire();
			ContextMenu menu = new ContextMenu();
			Remplir(menu.MenuItems, (SubItemsCollection)menus[nomMenu]);
			controle.ContextMenu = menu;
		}

		/// <summary>What the user can change: the widths of the side dock sites and the selected tab of each docked bar.</summary>
		public string Disposition {
			get {
				string onglets = "";
				foreach (Bar b in Bars) if (b.onglets != null) onglets += b.SelectedDockTab + ",";
				return LeftDockSite.Width + ";" + RightDockSite.Width + ";" + onglets;
			}
			set {
				string[] d = value.Split(';');
				if (d.Length < 3) return;
				LeftDockSite.Width = int.Parse(d[0]);
				RightDockSite.Width = int.Parse(d[1]);
				string[] onglets = d[2].Split(',');
				int i = 0;
				foreach (Bar b in Bars) if (b.onglets != null && onglets[i] != "") b.SelectedDockTab = int.Parse(onglets[i++]);
			}
		}

		internal void Cliquer(BaseItem item) {
			if (ItemClick != null) ItemClick(item, EventArgs.Empty);
		}

		internal void Remplir(Menu.MenuItemCollection entrees, SubItemsCollection items) {
			foreach (BaseItem bi in items) {
				MenuItem mi = new MenuItem(bi.Text);
				mi.Click += bi.Cliquer;
				if (bi is PopupItem) Remplir(mi.MenuItems, ((PopupItem)bi).SubItems);
				bi.vues.Add(mi);
				bi.Actualiser();
				entrees.Add(mi);
			}
		}

		private void Touche(object sender, KeyEventArgs e) {
			BaseItem bi = Trouver(delegate(BaseItem i) { return i.Enabled && i.Shortcuts.Contient(e.KeyData); });
			if (bi == null) return;
			e.Handled = true;
			e.SuppressKeyPress = true;
			Cliquer(bi);
		}

		private void Construire() {
			if (bars != null) return;
			bars = new Bars();
			XmlDocument definition = new XmlDocument();
			foreach (string ressource in parent.GetType().Assembly.GetManifestResourceNames()) {
				if (!ressource.EndsWith(DefinitionName)) continue;
				using (Stream flux = parent.GetType().Assembly.GetManifestResourceStream(ressource)) definition.Load(flux);
			}
			foreach (XmlElement e in definition.DocumentElement.SelectNodes("Barre")) {
				Bar bar = new Bar(e.GetAttribute("Texte") != "");
				bar.Name = e.GetAttribute("Nom");
				bar.Text = e.GetAttribute("Texte");
				bar.Dock = DockStyle.Fill;
				DockSite site = e.GetAttribute("Site") == "Gauche" ? LeftDockSite : e.GetAttribute("Site") == "Droite" ? RightDockSite
					: e.GetAttribute("Site") == "Bas" ? BottomDockSite : TopDockSite;
				if (site == LeftDockSite) site.Padding = new Padding(0, 0, 4, 0);
				if (site == RightDockSite) site.Padding = new Padding(4, 0, 0, 0);
				if (e.SelectNodes("Onglet").Count > 0) {
					bar.onglets = new TabControl();
					bar.onglets.Dock = DockStyle.Fill;
					bar.onglets.Alignment = TabAlignment.Bottom;
					foreach (XmlElement o in e.SelectNodes("Onglet")) {
						DockContainerItem dci = new DockContainerItem();
						Lire(dci, o);
						bar.onglets.TabPages.Add(dci.onglet);
						bar.Items.Add(dci);
					}
					bar.onglets.SelectedIndexChanged += delegate {
						if (DockTabChange != null && bar.onglets.SelectedIndex >= 0)
							DockTabChange(this, new DockTabChangeEventArgs((DockContainerItem)((IList)bar.Items)[bar.onglets.SelectedIndex]));
					};
					bar.Controls.Add(bar.onglets);
					bar.onglets.BringToFront();
				} else {
					bar.barre = new ToolStrip();
					bar.barre.Dock = DockStyle.Fill;
					bar.barre.GripStyle = ToolStripGripStyle.Hidden;
					foreach (XmlElement b in e.SelectNodes("Bouton")) {
						ButtonItem bi = LireBouton(b);
						ToolStripButton tsb = new ToolStripButton(bi.Text);
						tsb.Click += bi.Cliquer;
						bi.vues.Add(tsb);
						bi.Actualiser();
						bar.barre.Items.Add(tsb);
						bar.Items.Add(bi);
					}
					bar.Controls.Add(bar.barre);
					bar.barre.BringToFront();
				}
				site.Controls.Add(bar);
				bars.Add(bar);
			}
			foreach (XmlElement e in definition.DocumentElement.SelectNodes("Menu")) {
				SubItemsCollection menu = new SubItemsCollection();
				foreach (XmlElement b in e.SelectNodes("Bouton")) menu.Add(GetItem(b.GetAttribute("Nom")) ?? LireBouton(b));
				menus[e.GetAttribute("Nom")] = menu;
			}
		}

		private ButtonItem LireBouton(XmlElement e) {
			ButtonItem bi = new ButtonItem();
			Lire(bi, e);
			foreach (XmlElement s in e.SelectNodes("Bouton")) bi.SubItems.Add(LireBouton(s));
			return bi;
		}

		private void Lire(BaseItem bi, XmlElement e) {
			bi.controleur = this;
			bi.Name = e.GetAttribute("Nom");
			bi.Text = e.GetAttribute("Texte");
		}
	}
}
