// Small working replacement, on Windows Forms, for the bars, dock sites and MDI tab strip of the
// DevComponents.DotNetBar library: only the members that the program calls. It is not the real library.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>A toolbar (its items as buttons) or a docked bar (its DockContainerItems as tabs), under a caption.</summary>
	public class Bar : Control {
		private Label titre = new Label();
		internal ToolStrip barre;
		internal TabControl onglets;
		public SubItemsCollection Items = new SubItemsCollection();

		internal Bar(bool avecTitre) {
			titre.Dock = DockStyle.Top;
			titre.Height = 18;
			titre.BackColor = SystemColors.ActiveCaption;
			titre.ForeColor = SystemColors.ActiveCaptionText;
			titre.Visible = avecTitre;
			Controls.Add(titre);
		}

		protected override void OnTextChanged(EventArgs e) {
			titre.Text = Text;
			base.OnTextChanged(e);
		}

		public int SelectedDockTab {
			get { return onglets == null ? -1 : onglets.SelectedIndex; }
			set { onglets.SelectedIndex = value; }
		}
	}

	/// <summary>A docking area along an edge of the form; the user drags its inner edge to resize it.</summary>
	public class DockSite : Panel {
		private bool glisser;
		public byte BackgroundImageAlpha;

		protected override void OnMouseDown(MouseEventArgs e) {
			glisser = Dock == DockStyle.Left || Dock == DockStyle.Right;
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			if (Dock == DockStyle.Left || Dock == DockStyle.Right) Cursor = Cursors.VSplit;
			if (glisser) Width = Math.Max(30, Dock == DockStyle.Left ? e.X + 2 : Width - e.X);
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			glisser = false;
			base.OnMouseUp(e);
		}
	}

	/// <summary>A tab per MDI child of MdiForm: picking a tab activates the child, the close button closes it.</summary>
	public class TabStrip : UserControl {
		private TabControl onglets = new TabControl();
		private Button fermer = new Button();
		private Form mdi;
		private Hashtable pages = new Hashtable();
		private bool miseAJour;
		public bool CanReorderTabs;
		public bool MdiTabbedDocuments;
		public eTabStripStyle Style;
		public eTabStripAlignment TabAlignment;

		public TabStrip() {
			onglets.Dock = DockStyle.Fill;
			fermer.Dock = DockStyle.Right;
			fermer.Width = 23;
			fermer.Text = "x";
			fermer.Click += delegate { if (mdi != null && mdi.ActiveMdiChild != null) mdi.ActiveMdiChild.Close(); };
			onglets.SelectedIndexChanged += delegate {
				if (!miseAJour && onglets.SelectedTab != null) ((Form)onglets.SelectedTab.Tag).Activate();
			};
			Controls.Add(onglets);
			Controls.Add(fermer);
		}

		public bool CloseButtonVisible {
			get { return fermer.Visible; }
			set { fermer.Visible = value; }
		}

		public TabPage SelectedTab {
			get { return onglets.SelectedTab; }
			set { if (value != null) onglets.SelectedTab = value; }
		}

		public Form MdiForm {
			get { return mdi; }
			set {
				mdi = value;
				mdi.MdiChildActivate += delegate { Actualiser(); };
			}
		}

		private void Actualiser() {
			miseAJour = true;
			foreach (Form f in mdi.MdiChildren) {
				if (pages.Contains(f)) continue;
				TabPage tp = new TabPage(f.Text);
				tp.Tag = f;
				pages[f] = tp;
				f.TextChanged += delegate { tp.Text = f.Text; };
				f.FormClosed += delegate { onglets.TabPages.Remove(tp); pages.Remove(f); };
				onglets.TabPages.Add(tp);
			}
			if (mdi.ActiveMdiChild != null) onglets.SelectedTab = (TabPage)pages[mdi.ActiveMdiChild];
			miseAJour = false;
		}
	}
}
