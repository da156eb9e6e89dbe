/*
 * Tests the report tree, the parameter list and the keeping of typed values. All tests but the
 * last drive the main form on the STA thread of Aide.Executer; the first calls Main with no
 * arguments, the others start on a copy of the sample folder. The last uses the Etat class alone:
 * it replaces parameter names in an argument line, and saves and restores values for each file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using CALRITRA.Compagnons.VisualiseurEtatsCR;
using NS = CALRITRA.Compagnons.Partagees.NumeroSerie;

namespace CompagnonVECR.Tests
{
	public class ListeEtParametres
	{
		[Fact]
		public void SansDossierLeProgrammeAvertitEtSArrete() {
			Aide.Executer(() => {
				string message = null;
				// Queued before Main, reached by reflection, because the warning blocks the thread
				// until the timer closes it.
				Aide.RepondreMessage(t => message = t);
				Aide.Appeler(null, typeof(CALRITRA.Compagnons.VisualiseurEtatsCR.CompagnonVECR), "Main", new string[0]);
				Assert.Contains("paramètre obligatoire", message);
			});
		}

		[Fact]
		public void LaListeMontreLesEtatsParDossierEtLEtatSelectionne() {
			Aide.Executer(() => {
				var f = Aide.Demarrer(Aide.Echantillon());
				TreeNodeCollection racine = Aide.Etats(f).tvwEtats.Nodes;
				// The Stocks folder comes first at the root, with Inventaire under it, and nothing
				// can be previewed before a report is chosen.
				Assert.Equal(new[] { "Stocks", "Bilan annuel (dynamique)", "Ventes par client" }, racine.Cast<TreeNode>().Select(n => n.Text));
				Assert.Equal("Inventaire", racine[0].Nodes[0].Text);
				Assert.False(Aide.Item(f, "dnbPrevisualiser").Enabled);

				Aide.Selectionner(f, "Ventes par client");
				Etats e = Aide.Etats(f);
				Assert.Equal("Ventes par client", e.lblTitre.Text);
				Assert.Equal("Service comptable", e.lblAuteur.Text);
				Assert.StartsWith("Chiffre d'affaires", e.lblCommentaires.Text);
				Assert.True(Aide.Item(f, "dnbPrevisualiser").Enabled && Aide.Item(f, "dnbImprimer").Enabled);
				// The data source first, then the parameters, the linked one left out.
				ListView lst = Aide.Parametres(f).lstParametres;
				Assert.Equal(4, lst.Items.Count);
				Assert.StartsWith("Source de données -> ", lst.Items[0].Text);
				Assert.StartsWith("Remise accordée -> ", lst.Items[3].Text);

				// Selecting a folder clears the active report and disables preview again.
				Aide.Selectionner(f, "Stocks");
				Assert.Null(e.EtatActif);
				Assert.False(Aide.Item(f, "dnbPrevisualiser").Enabled);
				f.Close();
			});
		}

		[Fact]
		public void LesValeursSaisiesParviennentALApercuEtSontRetenues() {
			Aide.Executer(() => {
				string dossier = Aide.Echantillon();
				var f = Aide.Demarrer(dossier);
				Aide.Selectionner(f, "Stocks", "Inventaire");
				// Saisir types each value in whichever text box, combo box or date picker the row
				// shows; "Vrai" is true in French.
				Aide.Saisir(f, "Source par défaut", "Sud", "24/12/2026", "18:30", "31/12/2026 23:59:00", "Vrai", "REF-42");
				// With the Etats tab in front, another report and back: the value being edited is kept.
				Aide.Touche(f, Keys.Alt | Keys.E);
				Aide.Selectionner(f, "Ventes par client");
				Aide.Selectionner(f, "Stocks", "Inventaire");
				Assert.Equal("Référence -> REF-42", Aide.Parametres(f).lstParametres.Items[6].Text);
				Aide.Cliquer(f, "dnbPrevisualiser");
				string page = Aide.Page(f);
				Assert.Contains("ENTREPOT Sud", page);
				// A date parameter shows midnight, and a time parameter shows today's date with
				// the typed time.
				Assert.Contains("Date : 24/12/2026 00:00:00", page);
				Assert.Contains("Heure : " + DateTime.Today.ToString("dd/MM/yyyy") + " 18:30:00", page);
				Assert.Contains("Horodatage : 31/12/2026 23:59:00", page);
				Assert.Contains("Périmés inclus : True | Référence : REF-42", page);
				Assert.Contains("serveur SRV-LOGISTIQUE, base Stocks", page);
				var champs = ((CrystalDecisions.CrystalReports.Engine.ReportDocument)Aide.Visualiseur(f).ReportSource).DataDefinition.ParameterFields;
				// The report gets typed values: a DateTime for Date and the boolean true for
				// Perimes.
				Assert.Equal(new DateTime(2026, 12, 24), ((CrystalDecisions.Shared.ParameterDiscreteValue)((System.Collections.IList)champs["Date"].CurrentValues)[0]).Value);
				Assert.Equal(true, ((CrystalDecisions.Shared.ParameterDiscreteValue)((System.Collections.IList)champs["Perimes"].CurrentValues)[0]).Value);
				f.Close();

				// A second start on the same folder, with no new Aide.Echantillon, keeps the
				// stored context, so REF-42 comes back.
				f = Aide.Demarrer(dossier);
				Aide.Selectionner(f, "Stocks", "Inventaire");
				Assert.Equal("Référence -> REF-42", Aide.Parametres(f).lstParametres.Items[6].Text);
				f.Close();
			});
		}
	
		[Fact]
		public void UnPointSaisiDansUnNombreDevientUneVirgule() {
			Aide.Executer(() => {
				var f = Aide.Demarrer(Aide.Echantillon());
				Aide.Selectionner(f, "Ventes par client");
				Aide.Saisir(f, "Source par défaut", "Dupont", "12");
				// KeyChar can be set, so the handler reached through OnKeyPress turns the point
				// typed in the amount into the fr-FR decimal comma.
				var touche = new KeyPressEventArgs('.');
				Aide.Appeler(Aide.Parametres(f).txtValeur, typeof(Control), "OnKeyPress", touche);
				Assert.Equal(',', touche.KeyChar);
				f.Close();
			});
		}

		[Fact]
		public void LEtatRemplaceSesParametresDansLesArgumentsEtRetientSesValeursParFichier() {
			string dossier = Aide.Echantillon();
			Etat etat = new Etat(Path.Combine(dossier, "Annuel.rpt"));
			Parametre annee = (Parametre)etat.Parametres[1];
			annee.Valeurs[0] = "2026";
			// Each known @name, quoted or not, becomes its first value; an unknown one such as
			// @Inconnu stays as it is.
			etat.Arguments = "-a @Annee -b @Inconnu \"@Annee\"";
			Assert.Equal("-a 2026 -b @Inconnu \"2026\"", etat.ObtenirArguments());

			// A save replaces what was stored: after saving two values and then one, the reread
			// report gets the one value.
			annee.Valeurs.Add("2027");
			etat.SauverParametres();
			annee.Valeurs.RemoveAt(1);
			etat.SauverParametres();
			Etat relu = new Etat(Path.Combine(dossier, "Annuel.rpt"));
			relu.RestaurerParametres();
			Assert.Equal(new object[] { "2026" }, ((Parametre)relu.Parametres[1]).Valeurs.ToArray());

			// Values are kept for each file: a copy under another name gets none back and keeps
			// its single empty entry.
			File.Copy(Path.Combine(dossier, "Annuel.rpt"), Path.Combine(dossier, "Autre.rpt"));
			Etat autre = new Etat(Path.Combine(dossier, "Autre.rpt"));
			autre.RestaurerParametres();
			Assert.Equal(new object[] { "" }, ((Parametre)autre.Parametres[1]).Valeurs.ToArray());
		}
	}
}
