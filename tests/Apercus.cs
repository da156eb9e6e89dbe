/*
 * Drives the main form through report previews as a user would. Each test runs on the STA thread
 * of Aide.Executer, starts on a fresh copy of the sample folder, picks a report in the tree, types
 * its parameters and clicks toolbar items found by name. Dialogs block the thread, so their
 * answers are queued with Aide.Repondre before the click that opens them. Results are read from
 * the viewer's page and status line, the report's parameter fields, or the text of a printed or
 * exported file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using CALRITRA.Compagnons.VisualiseurEtatsCR;
using CrystalDecisions.CrystalReports.Engine;
using NS = CALRITRA.Compagnons.Partagees.NumeroSerie;
using Licence = CALRITRA.Compagnons.Partagees.NSTypeLicence;

namespace CompagnonVECR.Tests
{
	public class Apercus
	{
		/// <summary>The program on the sample folder, previewing "Ventes par client".</summary>
		static Form Ventes(string dossier = null) {
			// With no folder given, Aide.Echantillon copies the samples anew and deletes the
			// stored user context, so no values from earlier runs come back.
			var f = Aide.Demarrer(dossier ?? Aide.Echantillon());
			Aide.Selectionner(f, "Ventes par client");
			// Rows are filled in list order, source first; "Dupont|Martin" adds two client values,
			// and under fr-FR "1000,5" has a decimal comma.
			Aide.Saisir(f, "Source par défaut", "Dupont|Martin", "1000,5", "10");
			Aide.Cliquer(f, "dnbPrevisualiser");
			return f;
		}

		[Fact]
		public void LApercuSAfficheAgrandiEtSeParcourt() {
			Aide.Executer(() => {
				var f = Ventes();
				Assert.Equal(FormWindowState.Maximized, f.ActiveMdiChild.WindowState);
				Assert.Equal("Ventes par client", f.ActiveMdiChild.Text);
				Assert.Contains("Clients : Dupont, Martin", Aide.Page(f));
				// CurrentValues is cast to IList to reach its first discrete value, which must be
				// the number 1000.5.
				var montant = ((ReportDocument)Aide.Visualiseur(f).ReportSource).DataDefinition.ParameterFields["MontantMinimum"].CurrentValues;
				Assert.Equal(1000.5, ((CrystalDecisions.Shared.ParameterDiscreteValue)((System.Collections.IList)montant)[0]).Value);
				// Three pages, one per month: the last is March and the one before it February.
				Assert.Equal("Page 1 de 3 - zoom 100 %", Aide.Statut(f));
				Aide.Cliquer(f, "dnbDernierePage");
				Assert.StartsWith("VENTES DE MARS", Aide.Page(f));
				Aide.Cliquer(f, "dnbPagePrecedente");
				Assert.StartsWith("VENTES DE FEVRIER", Aide.Page(f));
				Aide.Cliquer(f, "dnbPremierePage");
				Aide.Cliquer(f, "dnbPageSuivante");
				Assert.StartsWith("Page 2 de 3", Aide.Statut(f));

				// Queued before the click because PageX blocks until the timer finds it; typing 3
				// and validating jumps to page 3.
				Aide.Repondre("PageX", d => { ((PageX)d).txtPage.Text = "3"; ((PageX)d).btnValider.PerformClick(); });
				Aide.Cliquer(f, "dnbPageX");
				Assert.StartsWith("Page 3 de 3", Aide.Statut(f));
				string message = null;
				// Two answers for one click: PageX gets a word instead of a number, and the
				// message box that follows is closed with its text kept.
				Aide.RepondreMessage(t => message = t);
				Aide.Repondre("PageX", d => { ((PageX)d).txtPage.Text = "deux"; ((PageX)d).btnValider.PerformClick(); });
				Aide.Cliquer(f, "dnbPageX");
				Assert.Equal("Saisie incorrecte !", message);
				// Cancel ignores the typed 1, so the viewer stays on page 3.
				Aide.Repondre("PageX", d => { ((PageX)d).txtPage.Text = "1"; ((PageX)d).btnAnnuler.PerformClick(); });
				Aide.Cliquer(f, "dnbPageX");
				Assert.StartsWith("Page 3 de 3", Aide.Statut(f));
				f.Close();
			});
		}

		[Fact]
		public void UnParametreManquantEstRefuseEtLesValeursMultiplesSeRetirent() {
			Aide.Executer(() => {
				var f = Aide.Demarrer(Aide.Echantillon());
				Aide.Selectionner(f, "Ventes par client");
				// Only the source and two client values are typed, so later rows stay empty and
				// previewing must be refused.
				Aide.Saisir(f, "Source par défaut", "Dupont|Durand");
				Parametres p = Aide.Parametres(f);
				Assert.Equal("Durand", p.lstValeursMultiples.Items[1].Text);
				Assert.Equal("Martin", p.cboValeur.Text);
				// Removing the selected first value leaves one entry, and the selection moves to
				// the entry now at index 0.
				p.lstValeursMultiples.Items[0].Selected = true;
				p.btnSupprimer.PerformClick();
				Assert.True(p.lstValeursMultiples.Items[0].Selected);
				Assert.Single(p.lstValeursMultiples.Items);
				string message = null;
				Aide.RepondreMessage(t => message = t);
				// The refusal is a message box, and no preview window opens.
				Aide.Cliquer(f, "dnbPrevisualiser");
				Assert.Equal("Tous les paramètres ne sont pas renseignés !", message);
				Assert.Empty(f.MdiChildren);
				Assert.Equal("Clients -> Durand", p.lstParametres.Items[1].Text);
				f.Close();
			});
		}

		[Fact]
		public void LEvaluationLimiteLApercuAUnTitreEtInterditLImpressionDepuisLaListe() {
			Aide.Executer(() => {
				var f = Ventes();
				// A Repondre timer stops after one answer, so one is queued before each action
				// expected to show VersionEvaluation.
				int refus = 0;
				Aide.Repondre("VersionEvaluation", d => { refus++; d.Close(); });
				Aide.Selectionner(f, "Stocks", "Inventaire");
				Aide.Saisir(f, "Source par défaut", "Nord", "01/01/2027", "08:00", "01/01/2027 08:00:00", "Faux", "R");
				// Ventes already opened a preview, so this second one is refused and only one
				// window remains.
				Aide.Cliquer(f, "dnbPrevisualiser");
				Assert.Equal(1, refus);
				Assert.Single(f.MdiChildren);
				Aide.Repondre("VersionEvaluation", d => { refus++; d.Close(); });
				Aide.Cliquer(f, "dnbImprimer");
				Assert.Equal(2, refus);

				// NS.TypeLicence is static; a valid licence lets the same preview open a second
				// window, where "Faux" shows as False.
				NS.TypeLicence = Licence.LICENCE_VALIDE;
				Aide.Cliquer(f, "dnbPrevisualiser");
				Assert.Equal(2, f.MdiChildren.Length);
				Assert.Contains("Périmés inclus : False", Aide.Page(f));
				f.Close();
			});
		}

		[Fact]
		public void LImpressionDepuisLaListeSuitLesPagesEtLesCopiesDemandees() {
			Aide.Executer(() => {
				var f = Aide.Demarrer(Aide.Echantillon());
				NS.TypeLicence = Licence.LICENCE_VALIDE;
				Aide.Selectionner(f, "Ventes par client");
				Aide.Saisir(f, "Source par défaut", "Dupont", "0", "0");
				// The dialog must name the PDF printer; it asks for pages 2 to 3 in two copies.
				Aide.Repondre("Imprimer", d => {
					Imprimer i = (Imprimer)d;
					Assert.Equal("PDF", i.NomImprimante);
					i.txtDe.Text = "2";
					i.txtA.Text = "3";
					i.nudCopies.Value = 2;
					i.btnOk.PerformClick();
				});
				string pdf = Aide.Imprime(() => Aide.Cliquer(f, "dnbImprimer"));
				Assert.DoesNotContain("JANVIER", pdf);
				// A title found twice splits the text into three parts, so 3 - 1 = 2 copies each
				// of pages 2 and 3, and page 1 is absent.
				Assert.Equal(2, pdf.Split(new[] { "VENTES DE FEVRIER" }, StringSplitOptions.None).Length - 1);
				Assert.Equal(2, pdf.Split(new[] { "VENTES DE MARS" }, StringSplitOptions.None).Length - 1);
				f.Close();
			});
		}

		[Fact]
		public void LApercuSImprimeMemeEnEvaluation() {
			Aide.Executer(() => {
				var f = Ventes();
				Aide.Repondre("Imprimer", d => {
					Imprimer i = (Imprimer)d;
					// With a From that is not a number and To 2, only January and February are
					// expected in print.
					i.txtDe.Text = "un";
					i.txtA.Text = "2";
					Aide.Champ<RadioButton>(i, "rbnRectoVersoH").Checked = true;
					i.btnOk.PerformClick();
				});
				string pdf = Aide.Imprime(() => Aide.Cliquer(f, "dnbImprimer2"));
				Assert.Contains("VENTES DE JANVIER", pdf);
				Assert.Contains("VENTES DE FEVRIER", pdf);
				Assert.DoesNotContain("MARS", pdf);
				Assert.Equal(CrystalDecisions.Shared.PrinterDuplex.Horizontal, ((ReportDocument)Aide.Visualiseur(f).ReportSource).PrintOptions.PrinterDuplex);
				f.Close();
			});
		}

		[Fact]
		public void FermerFermeLaVueDetailPuisLaFenetre() {
			Aide.Executer(() => {
				var f = Ventes();
				var crv = Aide.Visualiseur(f);
				Aide.Cliquer(f, "dnbArborescence");
				Assert.True(crv.DisplayGroupTree);
				TreeView groupes = (TreeView)crv.Controls[1];
				Assert.True(groupes.Visible);
				// Called by reflection since only a real double-click reaches it; the second group
				// node opens a detail view at index 1.
				Aide.Appeler(groupes, typeof(TreeView), "OnNodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(groupes.Nodes[1], MouseButtons.Left, 2, 0, 0));
				Assert.Equal(1, crv.ActiveViewIndex);
				Assert.StartsWith("Février - Page 1 de 1", Aide.Statut(f));
				// The first Fermer closes only the detail view and keeps the window; the second
				// closes the window, and page navigation is then disabled.
				Aide.Cliquer(f, "dnbFermer");
				Assert.Equal(1, crv.ViewCount);
				Assert.Single(f.MdiChildren);
				Aide.Cliquer(f, "dnbArborescence");
				Assert.False(groupes.Visible, "arbre");
				Aide.Cliquer(f, "dnbFermer");
				Assert.Empty(f.MdiChildren);
				Assert.False(Aide.Item(f, "dnbPageSuivante").Enabled);
				f.Close();
			});
		}

		[Fact]
		public void LeZoomEtLaRechercheAgissentSurLaPage() {
			Aide.Executer(() => {
				var f = Ventes();
				var crv = Aide.Visualiseur(f);
				// Aide.Menu follows the context menu by entry texts; 150 % must show in the status
				// and as a 15 point page font.
				Aide.Menu(crv, "Zoom", "150 %");
				Assert.EndsWith("zoom 150 %", Aide.Statut(f));
				Assert.Equal(15f, crv.Controls[0].Font.Size);
				Aide.Menu(crv, "Zoom", "Largeur de page");
				Assert.EndsWith("zoom largeur de page", Aide.Statut(f));

				Aide.Cliquer(f, "dnbRechercher");
				Rechercher r = Aide.Champ<Rechercher>(f, "frmRechercher");
				Assert.True(r.Visible);
				// An empty search stays on page 1, a text found only on page 3 moves there, and an
				// unknown text is reported in the status.
				r.btnSuivant.PerformClick();
				Assert.StartsWith("Page 1 de 3", Aide.Statut(f));
				r.txtTexte.Text = "Martin | 1575";
				r.btnSuivant.PerformClick();
				Assert.StartsWith("Page 3 de 3", Aide.Statut(f));
				r.txtTexte.Text = "Introuvable";
				r.btnSuivant.PerformClick();
				Assert.Contains("introuvable", Aide.Statut(f));
				r.btnFermer.PerformClick();
				Application.DoEvents();
				Aide.Cliquer(f, "dnbRechercher");
				Assert.True(Aide.Champ<Rechercher>(f, "frmRechercher").Visible);
				f.Close();
			});
		}

		[Theory]
		[InlineData(false, "ExportReport")]
		[InlineData(true, "PULSAT")]
		public void LExportEcritLesPagesDansLeFichierChoisi(bool pulsat, string nom) {
			Aide.Executer(() => {
				// Runs with the static pulsat field off, then on, and sets it back to false before
				// the assertion so later tests do not inherit it.
				Aide.Argument("pulsat", pulsat);
				var f = Ventes();
				string fichier = Path.Combine(Path.GetTempPath(), nom + Guid.NewGuid().ToString("N") + ".xls");
				Aide.Enregistrer(fichier);
				Aide.Cliquer(f, "dnbExporter");
				Aide.Argument("pulsat", false);
				// The export writes each client and its amount separated by a tab.
				Assert.Contains("Martin\t2300", File.ReadAllText(fichier));
				f.Close();
			});
		}
	}
}
