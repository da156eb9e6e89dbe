using System;
using System.Windows.Forms;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Fenêtre fille MDI d'aperçu avant impression d'un état.
	/// </summary>
	public class Apercu : System.Windows.Forms.Form
	{
		internal CrystalDecisions.Windows.Forms.CrystalReportViewer crv;

		public Apercu()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Mono ne déclenche pas MdiChildActivate à la fermeture de la dernière fenêtre fille :
		/// le déclencher ici, comme .NET le fait.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Form parent = MdiParent;
			if (parent == null || Type.GetType("Mono.Runtime") == null) return;
			foreach (Form f in parent.MdiChildren)
				if (f != this && !f.IsDisposed) return;
			typeof(Form).GetMethod("OnMdiChildActivate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(parent, new object[] { EventArgs.Empty });
		}

		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			this.crv = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
			this.SuspendLayout();
			// 
			// crv
			// 
			this.crv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.crv.Location = new System.Drawing.Point(0, 0);
			this.crv.Name = "crv";
			this.crv.Size = new System.Drawing.Size(600, 400);
			this.crv.TabIndex = 0;
			// 
			// Apercu
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(600, 400);
			this.Controls.Add(this.crv);
			this.Name = "Apercu";
			this.Text = "Aperçu";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
