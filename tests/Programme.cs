/*
 * Drives the companion's main form end to end through xUnit facts. Each fact runs inside
 * Aide.Executer and starts the form on a sample folder from Aide.Echantillon. Dialog handlers are
 * registered with Aide.Repondre and Aide.RepondreMessage before the action that opens the dialog,
 * so their asserts run during that action. VECR.SourcesDonnees and a CurrentUser registry key
 * carry data sources and layout from one start to the next, and the facts read both back directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using CALRITRA.Compagnons.VisualiseurEtatsCR;
using DNB = DevComponents.DotNetBar;
using VECR = CALRITRA.Compagnons.VisualiseurEtatsCR.CompagnonVECR;

namespace CompagnonVECR.Tests
{
	public class Programme
	{
		static void Champ(Form d, string nom, string valeur) { Aide.Champ<TextBox>(d, nom).Text = valeur; }

		/// <summary>
		/// Fills every field of the data source dialog and clicks Ajouter; the password is always
		/// the same, so callers vary only the name, server, database and account.
		/// </summary>
		static void Source(Form d, string nom, string serveur, string baseDonnees, string compte) {
			Champ(d, "txtNom", nom);
			Champ(d, "txtServeur", serveur);
			Champ(d, "txtBaseDonnees", baseDonnees);
			Champ(d, "txtCompte", compte);
			Champ(d, "txtMotPasse", "secret");
			Aide.Champ<Button>(d, "btnAjouter").PerformClick();
		}

		[Fact]
		public void LesSourcesDeDonneesSeGerentEtSAppliquentAuxTablesDeLEtatEtDeSesSousEtats() {
			Aide.Executer(() => {
				var f = Aide.Demarrer(Aide.Echantillon());
				string avertissement = null;
				Aide.Repondre("SourcesDonnees", d => {
					ListView lst = Aide.Champ<ListView>(d, "lstSourcesDonnees");
					Aide.RepondreMessage(t => avertissement = t);
					// With no server or database the add is refused and the list stays empty; the
					// message raised is captured by the handler just above and checked once the
					// dialog has closed.
					Source(d, "Production", "", "", "alice");
					Assert.Empty(lst.Items);
					Source(d, "Production", "SRV-PROD", "Ventes2026", "alice");
					Source(d, "Essai", "SRV-ESSAI", "", "");
					Source(d, "Production", "SRV-PROD2", "Ventes2026", "alice");
					// Three accepted adds leave two rows because the second Production replaced
					// the first, so row 0 shows the replacing server.
					Assert.Equal(2, lst.Items.Count);
					Assert.Equal("SRV-PROD2", lst.Items[0].SubItems[1].Text);
					// Answering Yes to the confirmation removes the selected second row, leaving
					// only Production, which the key check after the dialog confirms.
					lst.Items[1].Selected = true;
					Aide.RepondreMessage(t => { }, "Yes");
					Aide.Champ<Button>(d, "btnSupprimer").PerformClick();
					Assert.Single(lst.Items);
					Aide.Champ<Button>(d, "btnTerminer").PerformClick();
				});
				// This click opens the dialog, so the handler registered above runs here before
				// the asserts below.
				Aide.Cliquer(f, "dnbSourcesDonnees");
				Assert.StartsWith("L'information <Nom symbolique>", avertissement);
				Assert.Equal(new[] { "Production" }, new System.Collections.ArrayList(VECR.SourcesDonnees.Keys).ToArray());

				Aide.Selectionner(f, "Ventes par client");
				Aide.Saisir(f, "Production", "Dupont", "0", "0");
				Aide.Cliquer(f, "dnbPrevisualiser");
				// The main table and the subreport's table both take the replacing server, proving
				// the source reaches subreports too.
				Assert.Contains("Table Ventes : serveur SRV-PROD2, base Ventes2026, compte alice", Aide.Page(f));
				Assert.Contains("Table LignesVentes : serveur SRV-PROD2, base Ventes2026, compte alice", Aide.Page(f));
				f.Close();
			});
		}

		[Fact]
		public void QuitterSauveLeContexteQueLeDemarrageSuivantRestaure() {
			Aide.Executer(() => {
				string dossier = Aide.Echantillon();
				var f = Aide.Demarrer(dossier);
				// The definition is split on semicolons into name, server, database, account and
				// password, as the restored password check below shows.
				VECR.SourcesDonnees.Add("Production", new SourceDonnees("Production;SRV;Compta;alice;secret"));
				f.Bounds = new Rectangle(40, 30, 800, 600);
				Aide.Etats(f).tvwEtats.Height = 150;
				Aide.Barres(f).LeftDockSite.Width = 250;
				Aide.Selectionner(f, "Ventes par client");
				Aide.Saisir(f, "Production", "Dupont", "0", "0");
				Aide.Cliquer(f, "dnbPrevisualiser");
				Aide.Cliquer(f, "dnbArborescence");
				Aide.Menu(Aide.Visualiseur(f), "Zoom", "50 %");
				Aide.Cliquer(f, "dnbQuitter");
				Assert.True(f.IsDisposed);
				// The stored value must not contain the password text, yet the restart below
				// restores that password, so the registry holds it in another form.
				string stockee = Registry.CurrentUser.OpenSubKey("Software\\CALRITRA\\CompagnonVECR").GetValue("SourceDonnees(0)").ToString();
				Assert.DoesNotContain("secret", stockee);

				f = Aide.Demarrer(dossier);
				Assert.Equal(new Rectangle(40, 30, 800, 600), f.Bounds);
				Assert.Equal(150, Aide.Etats(f).tvwEtats.Height);
				Assert.Equal(250, Aide.Barres(f).LeftDockSite.Width);
				Assert.Equal(1, Aide.Barres(f).Bars["dnbBarreEtats"].SelectedDockTab);
				Assert.Equal("secret", ((SourceDonnees)VECR.SourcesDonnees["Production"]).MotPasse);
				Aide.Selectionner(f, "Ventes par client");
				Aide.Cliquer(f, "dnbPrevisualiser");
				// Zoom and the group tree shown before quitting come back on the next preview.
				Assert.EndsWith("zoom 50 %", Aide.Statut(f));
				Assert.True(Aide.Visualiseur(f).DisplayGroupTree);
				Assert.Contains("serveur SRV, base Compta", Aide.Page(f));
				f.Close();
			});
		}

		[Fact]
		public void LEtatDynamiqueLanceSonProgrammeAvantLApercu() {
			Aide.Executer(() => {
				string dossier = Aide.Echantillon();
				// Copies the annual report under a description naming no parameter, giving a
				// report whose parameter list has only the source row.
				File.Copy(Path.Combine(dossier, "Annuel.rpt"), Path.Combine(dossier, "Sans.rpt"));
				File.WriteAllText(Path.Combine(dossier, "Sans.xml"), "<Etat><NomFichier>Sans.rpt</NomFichier><Titre>Sans paramètre</Titre></Etat>");
				var f = Aide.Demarrer(dossier);
				// A description that names no parameter gets the data source row alone.
				Aide.Selectionner(f, "Sans paramètre");
				Assert.StartsWith("Source de données -> ", ((ListViewItem)Assert.Single(Aide.Parametres(f).lstParametres.Items)).Text);
				Aide.Selectionner(f, "Bilan annuel (dynamique)");
				Aide.Saisir(f, "Source par défaut", "2026");
				Aide.Cliquer(f, "dnbPrevisualiser");
				// The preparation file holds the entered value, so the report's program ran with
				// it before the preview was built.
				Assert.Contains("année 2026", File.ReadAllText(Path.Combine(dossier, "preparation.txt")));
				Assert.StartsWith("BILAN DE L'ANNEE 2026", Aide.Page(f));
				f.Close();
			});
		}

		[Fact]
		public void LesOngletsLesRaccourcisEtLesMenusMenentAuxActions() {
			Aide.Executer(() => {
				var f = Aide.Demarrer(Aide.Echantillon());
				DNB.Bar barre = Aide.Barres(f).Bars["dnbBarreEtats"];
				Aide.Touche(f, Keys.Alt | Keys.P);
				Assert.Equal("Paramètres", barre.Text);
				Assert.True(Aide.Parametres(f).Visible);
				Aide.Touche(f, Keys.Alt | Keys.E);
				Assert.Equal("Etats", barre.Text);
				Assert.True(Aide.Etats(f).Visible);

				// Neither the menu entry nor Alt+O opens a preview while no report is selected.
				Aide.Menu(Aide.Etats(f), "Aperçu");
				Aide.Touche(f, Keys.Alt | Keys.O);
				Assert.Empty(f.MdiChildren);
				Aide.Selectionner(f, "Ventes par client");
				Aide.Saisir(f, "Source par défaut", "Dupont", "0", "0");
				Aide.Menu(Aide.Parametres(f), "Aperçu");
				Assert.Single(f.MdiChildren);
				Aide.Touche(f, Keys.Alt | Keys.Right);
				// Alt+Right moves forward one page from the first.
				Assert.StartsWith("Page 2 de 3", Aide.Statut(f));
				Aide.Menu(Aide.Visualiseur(f), "Fermer");
				Assert.Empty(f.MdiChildren);
				Aide.Touche(f, Keys.Alt | Keys.Q);
				Assert.True(f.IsDisposed);
			});
		}

		[Fact]
		public void LaCopieDEvaluationLeDitALaPremiereActivationEtAProposDeNommeLeProgramme() {
			Aide.Executer(() => {
				var f = Aide.Demarrer(Aide.Echantillon());
				int avis = 0;
				Aide.Repondre("VersionEvaluation", d => { avis++; d.Close(); });
				// Activating twice shows the evaluation notice once, counted through the handler.
				Aide.Appeler(f, typeof(Form), "OnActivated", EventArgs.Empty);
				Aide.Appeler(f, typeof(Form), "OnActivated", EventArgs.Empty);
				Assert.Equal(1, avis);

				string texte = null;
				// Joins the text of every control in the dialog so the name and version can be
				// searched in one string.
				Aide.Repondre("AProposDe", d => { foreach (Control c in d.Controls) texte += c.Text; d.Close(); });
				Aide.Cliquer(f, "dnbAProposDe");
				Assert.Contains("CompagnonVECR", texte);
				Assert.Contains("Version 1.0.0", texte);
				f.Close();
			});
		}
	}
}
