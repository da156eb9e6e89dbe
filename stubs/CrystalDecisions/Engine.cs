// Stand-in for the report runtime's CrystalDecisions.CrystalReports.Engine namespace: only the types and
// members that the program calls. It is not the real engine. A report file (.rpt) is here a small XML
// file of this stand-in's own:
//   <Rapport Titre=".." Commentaires=".." Auteur="..">
//     <Parametre Nom="Client" Invite="Client" Type="StringParameter" Multiple="true" Lie="false"><Defaut>A</Defaut></Parametre>
//     <Table Location="Ventes" Serveur="SRV" Base="Compta" Compte="lecteur"/>
//     <SousEtat Nom="Detail"><Table Location="Lignes" Serveur="SRV" Base="Compta"/></SousEtat>
//     <Page Groupe="Janvier">Text, where {?Client} stands for the parameter's current values</Page>
//   </Rapport>
// Pages are rendered from that text, the current parameter values and the tables' connections.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Xml;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
	public class SummaryInfo {
		public string ReportTitle = "";
		public string ReportComments = "";
		public string ReportAuthor = "";
	}

	public class PrintOptions {
		public string PrinterName = "";
		public PrinterDuplex PrinterDuplex = PrinterDuplex.Default;
	}

	public class ParameterFieldDefinition {
		private ParameterValues valeursCourantes = new ParameterValues();
		internal bool lie;
		public string Name = "";
		public string PromptText = "";
		public ParameterValueKind ParameterValueKind = ParameterValueKind.StringParameter;
		public bool EnableAllowMultipleValue;
		public ParameterValues DefaultValues = new ParameterValues();

		public bool IsLinked() { return lie; }

		public ParameterValues CurrentValues {
			get {
				ParameterValues copie = new ParameterValues();
				foreach (ParameterDiscreteValue v in valeursCourantes) copie.Add(v);
				return copie;
			}
		}

		public void ApplyCurrentValues(ParameterValues valeurs) {
			valeursCourantes = valeurs;
		}

		internal string Texte() {
			ArrayList l = new ArrayList();
			foreach (ParameterDiscreteValue v in valeursCourantes) l.Add(Convert.ToString(v.Value));
			return String.Join(", ", (string[])l.ToArray(typeof(string)));
		}
	}

	public class ParameterFieldDefinitions : IEnumerable {
		internal ArrayList liste = new ArrayList();

		public ParameterFieldDefinition this[string nom] {
			get {
				foreach (ParameterFieldDefinition p in liste) if (p.Name == nom) return p;
				throw new ArgumentException("Paramètre inconnu : " + nom);
			}
		}

		public IEnumerator GetEnumerator() { return liste.GetEnumerator(); }
	}

	public class DataDefinition {
		public ParameterFieldDefinitions ParameterFields = new ParameterFieldDefinitions();
	}

	public class Table {
		private ConnectionInfo connexion = new ConnectionInfo();
		public string Location = "";

		internal Table(XmlElement e) {
			Location = e.GetAttribute("Location");
			connexion.ServerName = e.GetAttribute("Serveur");
			connexion.DatabaseName = e.GetAttribute("Base");
			connexion.UserID = e.GetAttribute("Compte");
		}

		public TableLogOnInfo LogOnInfo {
			get {
				TableLogOnInfo info = new TableLogOnInfo();
				info.ConnectionInfo.ServerName = connexion.ServerName;
				info.ConnectionInfo.DatabaseName = connexion.DatabaseName;
				info.ConnectionInfo.UserID = connexion.UserID;
				info.ConnectionInfo.Password = connexion.Password;
				info.ConnectionInfo.Attributes.Collection.Add(new NameValuePair2("Server", connexion.ServerName));
				info.ConnectionInfo.Attributes.Collection.Add(new NameValuePair2("Database", connexion.DatabaseName));
				return info;
			}
		}

		public void ApplyLogOnInfo(TableLogOnInfo info) {
			connexion = info.ConnectionInfo;
		}

		internal string Texte() {
			return "Table " + Location + " : serveur " + connexion.ServerName + ", base " + connexion.DatabaseName
				+ ", compte " + (connexion.UserID == "" ? "(aucun)" : connexion.UserID);
		}
	}

	public class Database {
		public ArrayList Tables = new ArrayList();
	}

	public class ReportObject {
	}

	public class SubreportObject : ReportObject {
		internal ReportDocument sousEtat;
		public string SubreportName = "";

		public ReportDocument OpenSubreport(string nom) {
			if (nom != SubreportName) throw new ArgumentException("Sous-état inconnu : " + nom);
			return sousEtat;
		}
	}

	public class ReportDefinition {
		public ArrayList ReportObjects = new ArrayList();
	}

	public class ReportDocument {
		internal ArrayList pages = new ArrayList();
		internal ArrayList groupes = new ArrayList();
		public SummaryInfo SummaryInfo = new SummaryInfo();
		public DataDefinition DataDefinition = new DataDefinition();
		public Database Database = new Database();
		public ReportDefinition ReportDefinition = new ReportDefinition();
		public PrintOptions PrintOptions = new PrintOptions();
		public ExportOptions ExportOptions = new ExportOptions();

		public void Load(string fichier) {
			XmlDocument xml = new XmlDocument();
			xml.Load(fichier);
			if (xml.DocumentElement.Name != "Rapport") throw new IOException("Fichier d'état invalide : " + fichier);
			Lire(xml.DocumentElement);
			SummaryInfo.ReportTitle = xml.DocumentElement.GetAttribute("Titre");
			SummaryInfo.ReportComments = xml.DocumentElement.GetAttribute("Commentaires");
			SummaryInfo.ReportAuthor = xml.DocumentElement.GetAttribute("Auteur");
		}

		private void Lire(XmlElement racine) {
			foreach (XmlElement e in racine.SelectNodes("Parametre")) {
				ParameterFieldDefinition p = new ParameterFieldDefinition();
				p.Name = e.GetAttribute("Nom");
				p.PromptText = e.GetAttribute("Invite");
				p.ParameterValueKind = (ParameterValueKind)Enum.Parse(typeof(ParameterValueKind), e.GetAttribute("Type"));
				p.EnableAllowMultipleValue = e.GetAttribute("Multiple") == "true";
				p.lie = e.GetAttribute("Lie") == "true";
				foreach (XmlElement d in e.SelectNodes("Defaut")) {
					ParameterDiscreteValue v = new ParameterDiscreteValue();
					v.Value = d.InnerText;
					p.DefaultValues.Add(v);
				}
				DataDefinition.ParameterFields.liste.Add(p);
			}
			foreach (XmlElement e in racine.SelectNodes("Table")) Database.Tables.Add(new Table(e));
			foreach (XmlElement e in racine.SelectNodes("SousEtat")) {
				SubreportObject so = new SubreportObject();
				so.SubreportName = e.GetAttribute("Nom");
				so.sousEtat = new ReportDocument();
				so.sousEtat.Lire(e);
				ReportDefinition.ReportObjects.Add(so);
			}
			foreach (XmlElement e in racine.SelectNodes("Page")) {
				pages.Add(e.InnerText.Trim());
				groupes.Add(e.GetAttribute("Groupe") == "" ? "Page " + (pages.Count) : e.GetAttribute("Groupe"));
			}
		}

		public void Close() {
			pages.Clear();
		}

		private void Connexions(StringBuilder sb) {
			foreach (Table t in Database.Tables) sb.Append("\r\n").Append(t.Texte());
			foreach (SubreportObject so in ReportDefinition.ReportObjects) so.sousEtat.Connexions(sb);
		}

		/// <summary>The text of each page, with the parameters' current values and the tables' connections.</summary>
		internal string[] Rendre() {
			string[] r = new string[pages.Count];
			for (int i = 0; i < pages.Count; i++) {
				StringBuilder sb = new StringBuilder((string)pages[i]);
				foreach (ParameterFieldDefinition p in DataDefinition.ParameterFields) sb.Replace("{?" + p.Name + "}", p.Texte());
				sb.Append("\r\n");
				Connexions(sb);
				r[i] = sb.ToString();
			}
			return r;
		}

		/// <summary>Prints pages startPageN to endPageN (0, 0: all of them), nCopies times, to PrintOptions.PrinterName.</summary>
		public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN) {
			string[] r = Rendre();
			int premiere = startPageN <= 0 ? 1 : startPageN;
			int derniere = endPageN == 0 || endPageN > r.Length ? r.Length : endPageN;
			ArrayList suite = new ArrayList();
			// Each page is printed nCopies times. For pages 2 to 3 with 2 copies, collated gives
			// 2,3,2,3 and uncollated gives 2,2,3,3.
			for (int i = 0; i < nCopies * (derniere - premiere + 1); i++)
				suite.Add(collated ? r[premiere - 1 + i % (derniere - premiere + 1)] : r[premiere - 1 + i / nCopies]);
			if (suite.Count == 0) return;
			PrintDocument pd = new PrintDocument();
			pd.DocumentName = SummaryInfo.ReportTitle;
			if (PrintOptions.PrinterName != "") pd.PrinterSettings.PrinterName = PrintOptions.PrinterName;
			pd.PrinterSettings.Duplex = PrintOptions.PrinterDuplex == PrinterDuplex.Vertical ? Duplex.Vertical
				: PrintOptions.PrinterDuplex == PrinterDuplex.Horizontal ? Duplex.Horizontal : Duplex.Default;
			Font police = new Font(FontFamily.GenericMonospace, 9);
			int page = 0;
			pd.PrintPage += delegate(object sender, PrintPageEventArgs e) {
				e.Graphics.DrawString((string)suite[page++], police, Brushes.Black, e.MarginBounds.Location);
				e.HasMorePages = page < suite.Count;
			};
			pd.Print();
			police.Dispose();
		}

		/// <summary>
		/// The format argument is ignored here. Unlike the real engine, which writes an Excel
		/// workbook for ExportFormatType.Excel, this stub writes UTF-8 text with " | " turned into
		/// tabs.
		/// </summary>
		public void ExportToDisk(ExportFormatType format, string fichier) {
			StringBuilder sb = new StringBuilder();
			foreach (string p in Rendre()) sb.Append(p.Replace(" | ", "\t")).Append("\r\n");
			File.WriteAllText(fichier, sb.ToString(), Encoding.UTF8);
		}
	}
}
