using System;
using System.Xml.Serialization;
using System.Collections;
using System.Text.RegularExpressions;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Summary description for Etat.
	/// </summary>
	public class Etat
	{
		//Initialiser l'expression régulière pour trouver les
		//paramètres dans une chaîne.
		private static Regex rgxParametres = new Regex(
			@"(@[^\s""]+)",
			RegexOptions.Compiled | RegexOptions.IgnoreCase);
      
		private string nomFichier = null;
		private string titre = "";
		private string commentaires = "";
		private string auteur = "";
		private ArrayList parametres = new ArrayList();
		private string programme = "";
		private string arguments = "";

		/// <summary>
		/// Loads the report only to read its summary and parameters. The document is closed in the
		/// finally block even when Load throws, and the exception still propagates.
		/// </summary>
		public Etat(string nomFichier)
		{
			ReportDocument fDoc = new ReportDocument();
			
			try
			{
				//Charger le rapport associé.
				fDoc.Load(nomFichier);
				
				//Conserver le nom complet du rapport.
				this.nomFichier = nomFichier;

				//Conserver le titre.
				this.titre = fDoc.SummaryInfo.ReportTitle;
				// With no title in the summary, the file name without folder and from its first
				// dot on is used, e.g. "C:\Etats\Ventes.mois.rpt" gives "Ventes".
				if (this.titre == "")
					this.titre = nomFichier.Substring(nomFichier.LastIndexOfAny("\\/".ToCharArray()) + 1).Split(".".ToCharArray())[0];

				//Conserver les commentaires
				this.commentaires = fDoc.SummaryInfo.ReportComments;
					
				//Conserver le nom de l'auteur
				this.auteur = fDoc.SummaryInfo.ReportAuthor;

				//Conserver une instance des paramètres.
				this.parametres.Add(new Parametre(null));
				foreach (ParameterFieldDefinition fTmp in fDoc.DataDefinition.ParameterFields)
					if (!fTmp.IsLinked())
						this.parametres.Add(new Parametre(fTmp));
			}
			finally
			{
				//Fermer les objets utilisés.
				if (fDoc != null)
					fDoc.Close();
			}
		}

		/// <summary>
		/// Parameterless constructor, needed by XmlSerializer.
		/// </summary>
		public Etat()
		{
		}

		
		public string NomFichier
		{
			get { return this.nomFichier; }
			set { this.nomFichier = value; }
		}
		public string Titre
		{
			get { return this.titre; }
			set { this.titre = value; }
		}
		public string Commentaires
		{
			get { return this.commentaires; }
			set { this.commentaires = value; }
		}
		public string Auteur
		{
			get { return this.auteur; }
			set { this.auteur = value; }
		}

		[XmlArray()]
		[XmlArrayItem(ElementName = "Parametre", Type = typeof(Parametre))]
		public ArrayList Parametres
		{
			get { return this.parametres; }
		}

		public string Programme
		{
			get { return this.programme; }
			set { this.programme = value; }
		}

		public string Arguments
		{
			get { return this.arguments; }
			set { this.arguments = value; }
		}

		public string ObtenirArguments()
		{
			string sTmp = this.arguments;
			
			//Parcourir les paramètres attendus.
			foreach(Match fMatch in rgxParametres.Matches(this.arguments))
			{
				//Parcourir les paramètres disponibles.
				foreach(Parametre fParametre in this.parametres)
				{
					if (fParametre.Nom == fMatch.Groups[0].Value.Substring(1))
					{
						sTmp = sTmp.Replace(fMatch.Groups[0].Value, (string)fParametre.Valeurs[0]);
						break;
					}
				}
			}

			//Retourner la valeur calculée.
			return sTmp;
		}

		/// <summary>
		/// NomFichier must be set. The context key must stay identical to the one in
		/// RestaurerParametres, or saved values are not found.
		/// </summary>
		public void SauverParametres()
		{
			//Réaliser la connexion au gestionnaire d'infos de contexte.
			IU.ContexteUtilisateur fCU = new CALRITRA.IU.ContexteUtilisateur("Etat - " + this.nomFichier.Replace("\\", "_"));

			//Parcourir les paramètres
			foreach(Parametre fParametre in this.parametres)
				fParametre.Sauver(fCU);
		}

		public void RestaurerParametres()
		{
			//Réaliser la connexion au gestionnaire d'infos de contexte.
			IU.ContexteUtilisateur fCU = new CALRITRA.IU.ContexteUtilisateur("Etat - " + this.nomFichier.Replace("\\", "_"));

			//Parcourir les paramètres
			foreach(Parametre fParametre in this.parametres)
				fParametre.Restaurer(fCU);
		}
	}
}
