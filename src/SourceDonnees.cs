/*
 * Holds five strings (name, server, database, account and password), each read and set through a
 * property. They can also be filled together from one semicolon-separated string. The
 * parameterless constructor leaves all five null.
 */
using System;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Summary description for SourceDonnees.
	/// </summary>
	public class SourceDonnees
	{
		private string nom = null;
		private string serveur = null;
		private string baseDonnees = null;
		private string compte = null;
		private string motPasse = null;
		
		public SourceDonnees()
		{
		}

		/// <summary>
		/// Values are taken by position: "a;b;c;d;e" sets nom to a and motPasse to e. Fewer than
		/// five parts throws IndexOutOfRangeException, and any parts after the fifth are ignored.
		/// </summary>
		public SourceDonnees(string valeurs)
		{
			//Extraire les valeurs.
			string [] sValeurs = valeurs.Split(";".ToCharArray());
			
			//Conserver les valeurs
			this.nom = sValeurs[0];
			this.serveur = sValeurs[1];
			this.baseDonnees = sValeurs[2];
			this.compte = sValeurs[3];
			this.motPasse = sValeurs[4];
		}

		public string Nom
		{
			get { return this.nom; }
			set { this.nom = value; }
		}
		public string Serveur
		{
			get { return this.serveur; }
			set { this.serveur = value; }
		}
		public string BaseDonnees
		{
			get { return this.baseDonnees; }
			set { this.baseDonnees = value; }
		}
		public string Compte
		{
			get { return this.compte; }
			set { this.compte = value; }
		}
		public string MotPasse
		{
			get { return this.motPasse; }
			set { this.motPasse = value; }
		}
	}
}
