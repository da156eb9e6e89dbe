// Stand-ins for the maker's shared companion code (CALRITRA.Compagnons.Partagees): only the members that
// the program calls. No serial-number service exists here: the licence check answers as for a copy
// without a serial number (an evaluation copy), and nothing but a test's own call changes TypeLicence.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CALRITRA.Compagnons.Partagees
{
	public enum NSTypeLicence { EVALUATION, VENTE_INTERDITE, LICENCE_VALIDE }

	public class NumeroSerie {
		public static NSTypeLicence TypeLicence = NSTypeLicence.EVALUATION;

		/// <summary>No serial number can be checked here: the copy runs as an evaluation copy.</summary>
		public static bool VerifierNumeroSerie(char produit, Form fenetre) {
			TypeLicence = NSTypeLicence.EVALUATION;
			return true;
		}
	}

	/// <summary>Plain stand-in of the maker's executable-signature machinery: it records nothing.</summary>
	public class Signature {
		public static void EnregistrerCompagnon() {
		}
	}

	/// <summary>A plain message window with an Ok button.</summary>
	public class Message : Form {
		protected Label lblMessage = new Label();
		private Button btnOk = new Button();

		public Message(string titre, string texte) {
			Text = titre;
			ClientSize = new Size(360, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			lblMessage.Location = new Point(12, 12);
			lblMessage.Size = new Size(336, 56);
			lblMessage.Text = texte;
			btnOk.Location = new Point(140, 76);
			btnOk.Text = "Ok";
			btnOk.DialogResult = DialogResult.OK;
			AcceptButton = btnOk;
			CancelButton = btnOk;
			Controls.Add(lblMessage);
			Controls.Add(btnOk);
		}
	}

	public class VersionEvaluation : Message {
		public VersionEvaluation(string texte) : base("Version d'évaluation", "Ceci est une version d'évaluation : " + texte) {
		}
	}

	public class VersionVenteInterdite : Message {
		public VersionVenteInterdite() : base("Vente interdite", "Cette version ne peut être ni vendue ni cédée.") {
		}
	}

	public class AProposDe : Message {
		public AProposDe() : base("A propos de", "") {
		}

		protected override void OnLoad(EventArgs e) {
			Assembly programme = Owner != null ? Owner.GetType().Assembly : Assembly.GetEntryAssembly();
			lblMessage.Text = programme.GetName().Name + "\nVersion " + programme.GetName().Version;
			base.OnLoad(e);
		}
	}
}
