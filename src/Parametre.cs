using System;
using System.Collections;
using System.Xml.Serialization;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// Paramètre d'un état, ou entrée "source de données" qui précède les paramètres.
	/// </summary>
	public class Parametre
	{
		private string nom = "";
		private string texteInvite = "";
		private ParameterValueKind type = ParameterValueKind.StringParameter;
		private bool valeursMultiples = false;
		private ArrayList valeursParDefauts = new ArrayList();
		private ArrayList valeurs = new ArrayList();

		/// <summary>
		/// Parameterless constructor, needed by XmlSerializer.
		/// </summary>
		public Parametre()
		{
			//Une valeur vide tant que rien n'est saisi.
			this.valeurs.Add("");
		}

		/// <summary>
		/// With a null definition, the data-source entry of the report.
		/// </summary>
		public Parametre(ParameterFieldDefinition definition) : this()
		{
			if (definition == null)
			{
				this.nom = "sourceDonnees";
				this.texteInvite = "Source de données";
				return;
			}
			this.nom = definition.Name;
			this.texteInvite = definition.PromptText;
			this.type = definition.ParameterValueKind;
			this.valeursMultiples = definition.EnableAllowMultipleValue;
			foreach (ParameterDiscreteValue fValeur in definition.DefaultValues)
				this.valeursParDefauts.Add(fValeur.Value.ToString());
		}

		public string Nom
		{
			get { return this.nom; }
			set { this.nom = value; }
		}
		public string TexteInvite
		{
			get { return this.texteInvite; }
			set { this.texteInvite = value; }
		}
		public ParameterValueKind Type
		{
			get { return this.type; }
			set { this.type = value; }
		}
		public bool ValeursMultiples
		{
			get { return this.valeursMultiples; }
			set { this.valeursMultiples = value; }
		}

		[XmlArrayItem(ElementName = "Valeur", Type = typeof(string))]
		public ArrayList ValeursParDefauts
		{
			get { return this.valeursParDefauts; }
		}

		[XmlIgnore]
		public ArrayList Valeurs
		{
			get { return this.valeurs; }
		}

		/// <summary>
		/// Keeps the values under "Nom(0)", "Nom(1)"... and empties the slots left over from a longer list.
		/// </summary>
		public void Sauver(IU.ContexteUtilisateur contexte)
		{
			int i = 0;
			foreach (string s in this.valeurs)
				contexte.Sauver(s, this.nom + "(" + (i++).ToString() + ")");
			while (contexte.Restaurer(this.nom + "(" + i.ToString() + ")") != "")
				contexte.Sauver("", this.nom + "(" + (i++).ToString() + ")");
		}

		public void Restaurer(IU.ContexteUtilisateur contexte)
		{
			ArrayList lues = new ArrayList();
			string r;
			while ((r = contexte.Restaurer(this.nom + "(" + lues.Count.ToString() + ")")) != "")
				lues.Add(r);
			if (lues.Count > 0)
			{
				this.valeurs.Clear();
				this.valeurs.AddRange(lues);
			}
		}
	}
}
