/*
 * Hosts an MDI window that lists the Crystal Reports files found in a folder given on the command
 * line and opens each preview in its own child window. Main stores the folder and the PULSAT flag
 * in statics before the form exists. Load checks the serial number, restores the saved layout,
 * zoom, group-tree toggle and data sources, then fills the report list. Toolbar clicks go through
 * one handler that switches on the item name. Choosing a report enables Preview and Print, and
 * activating a child window enables the viewer commands. Closing writes everything back,
 * encrypting each data-source entry for the current Windows user.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.Security.Cryptography;
using System.Text;

using DNB = DevComponents.DotNetBar;
using NSNS = CALRITRA.Compagnons.Partagees.NumeroSerie;
using SIGN = CALRITRA.Compagnons.Partagees.Signature;

namespace CALRITRA.Compagnons.VisualiseurEtatsCR
{
	/// <summary>
	/// The form's Name is the key under which the user context is restored in Load and saved in
	/// Closing, so renaming the form loses the saved settings.
	/// </summary>
	public class CompagnonVECR : System.Windows.Forms.Form {
		#region Déclarations des constantes propres au Compagnon 

		/// <summary>
		/// Shown by the evaluation dialog on first activation, on a second report preview and on
		/// any print from the report list.
		/// </summary>
		private const string texteVersionEvaluation="un seul état peut-être pré-visualisé.";
		/// <summary>
		/// Saved entries are keyed "SourceDonnees(0)", "SourceDonnees(1)" and so on. Reading stops
		/// at the first empty value, so the numbering must run without gaps from 0.
		/// </summary>
		private const string cleSourceDonnees="SourceDonnees";

		#endregion

		#region Identification & statics

		/// <summary>
		/// Set by Main from argv[0] before the form is built and handed to cuEtats.Initialiser at
		/// the end of Load.
		/// </summary>
		private static string dossierEtats="";
		/// <summary>
		/// Tableau de correspondance nom des sources de données / paramètres de connexion
		/// </summary>
		public static Hashtable SourcesDonnees=new Hashtable();
		// Vraie ssi le visualiseur est utilisé par l'application PULSAT
		private static bool pulsat = false;

		#endregion

		/// <summary>
		/// These names serve both as case labels in dnbControleur_ItemClick and as keys into the
		/// bar's Items, so they must match the item names in the toolbar definition.
		/// </summary>
		private const string dnbQuitter					="dnbQuitter";

		private const string dnbSourcesDonnees			="dnbSourcesDonnees";
		private const string dnbAProposDe				="dnbAProposDe";

		#region Barre d'outils

		private const string dnbBarreOutils				="dnbBarreOutils";

		private const string dnbEtatsEtats				="dnbEtatsEtats";
		private const string dnbEtatsParametres			="dnbEtatsParametres";

		private const string dnbMenuListeEtats			="dnbMenuListeEtats";
		private const string dnbMenuVisualiseur			="dnbMenuVisualiseur";

		private const string dnbPrevisualiser			="dnbPrevisualiser";
		private const string dnbImprimer				="dnbImprimer";

		private const string dnbPremierePage			="dnbPremierePage";
		private const string dnbPagePrecedente			="dnbPagePrecedente";
		private const string dnbPageSuivante			="dnbPageSuivante";
		private const string dnbDernierePage			="dnbDernierePage";
		private const string dnbPageX					="dnbPageX";

		private const string dnbFermer					="dnbFermer";
		private const string dnbImprimer2				="dnbImprimer2";
		private const string dnbExporter				="dnbExporter";
		private const string dnbArborescence			="dnbArborescence";

		/// <summary>
		/// dnbZoom opens the zoom popup. The other zoom items pass the number in their name
		/// straight to the viewer's Zoom, and dnbZoom1 and dnbZoom2 pass 1 and 2 as they stand.
		/// </summary>
		private const string dnbZoom					="dnbZoom";
		private const string dnbZoom1					="dnbZoom1";
		private const string dnbZoom2					="dnbZoom2";
		private const string dnbZoom400					="dnbZoom400";
		private const string dnbZoom300					="dnbZoom300";
		private const string dnbZoom200					="dnbZoom200";
		private const string dnbZoom150					="dnbZoom150";
		private const string dnbZoom100					="dnbZoom100";
		private const string dnbZoom75					="dnbZoom75";
		private const string dnbZoom50					="dnbZoom50";
		private const string dnbZoom25					="dnbZoom25";

		private const string dnbRechercher				="dnbRechercher";

		#endregion
		private System.Windows.Forms.ImageList img16x16;
		private System.Windows.Forms.ImageList img24x24;
		private System.Windows.Forms.Label lblPatientez;
		private DNB.DotNetBarManager dnbControleur;
		private DNB.DockSite barLeftDockSite;
		private DNB.DockSite barRightDockSite;
		private DNB.DockSite barTopDockSite;
		private DNB.DockSite barBottomDockSite;
        private DNB.TabStrip tbs;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Last zoom chosen. Load restores it (default 100), each new preview applies it, and
		/// Closing saves it.
		/// </summary>
		private int facteurZoom;

		/// <summary>
		/// A single search window, created on demand and reused until it is disposed; it is closed
		/// when no preview is left.
		/// </summary>
		private Rechercher frmRechercher;

		/// <summary>
		/// Makes the licence dialogs in CompagnonVECR_Activated appear on the first activation
		/// only.
		/// </summary>
		private bool premiereFois=true;
		/// <summary>
		/// Title of the first report previewed under an evaluation licence. Stays empty until then;
		/// afterwards only that title may be previewed again.
		/// </summary>
		private string etatVersionEvaluation="";

		/// <summary>
		/// Both panels are placed into their dock containers in Load; cuParametres builds the
		/// report document that Preview and Print use.
		/// </summary>
		private Etats cuEtats = new Etats();
		private Parametres cuParametres= new Parametres();

		/// <summary>
		/// After InitializeComponent, the subscription routes every selection in the report list to
		/// cuEtats_EtatSelectionne.
		/// </summary>
		public CompagnonVECR(){
			
			//
			// Requis pour la prise en charge du Concepteur Windows Form
			//
			InitializeComponent();
			
			// Liaisons avec événements des contrôles utilisateurs
			cuEtats.EtatSelectionne+=new Etats.EtatSelectionneEventHandler(cuEtats_EtatSelectionne);
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Designer code. dnbControleur takes its bars from the named definition, and the form's
		/// Load, Activated, Closing and MdiChildActivate handlers are attached here.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CompagnonVECR));
			this.img16x16 = new System.Windows.Forms.ImageList(this.components);
			this.img24x24 = new System.Windows.Forms.ImageList(this.components);
			this.lblPatientez = new System.Windows.Forms.Label();
			this.dnbControleur = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
			this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
			this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
			this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
			this.tbs = new DevComponents.DotNetBar.TabStrip();
			this.SuspendLayout();
			// 
			// img16x16
			// 
			this.img16x16.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.img16x16.ImageSize = new System.Drawing.Size(16, 16);
			this.img16x16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("img16x16.ImageStream")));
			this.img16x16.TransparentColor = System.Drawing.Color.White;
			// 
			// img24x24
			// 
			this.img24x24.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.img24x24.ImageSize = new System.Drawing.Size(24, 24);
			this.img24x24.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("img24x24.ImageStream")));
			this.img24x24.TransparentColor = System.Drawing.Color.White;
			// 
			// lblPatientez
			// 
			this.lblPatientez.AutoSize = true;
			this.lblPatientez.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.lblPatientez.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPatientez.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblPatientez.Location = new System.Drawing.Point(360, 76);
			this.lblPatientez.Name = "lblPatientez";
			this.lblPatientez.Size = new System.Drawing.Size(327, 16);
			this.lblPatientez.TabIndex = 25;
			this.lblPatientez.Text = "Veuillez patienter, chargement de la liste des états en cours...";
			this.lblPatientez.Visible = false;
			// 
			// dnbControleur
			// 
			this.dnbControleur.AllowUserBarCustomize = false;
			this.dnbControleur.AlwaysDisplayKeyAccelerators = true;
			this.dnbControleur.BottomDockSite = this.barBottomDockSite;
			this.dnbControleur.DefinitionName = "CompagnonVECR.dnbControleur.xml";
			this.dnbControleur.LeftDockSite = this.barLeftDockSite;
			this.dnbControleur.ParentForm = this;
			this.dnbControleur.RightDockSite = this.barRightDockSite;
			this.dnbControleur.ShowCustomizeContextMenu = false;
			this.dnbControleur.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.dnbControleur.TopDockSite = this.barTopDockSite;
			this.dnbControleur.ItemClick += new System.EventHandler(this.dnbControleur_ItemClick);
			this.dnbControleur.DockTabChange += new DevComponents.DotNetBar.DotNetBarManager.DockTabChangeEventHandler(this.dnbControleur_DockTabChange);
			// 
			// barBottomDockSite
			// 
			this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barBottomDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barBottomDockSite.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barBottomDockSite.Location = new System.Drawing.Point(0, 508);
			this.barBottomDockSite.Name = "barBottomDockSite";
			this.barBottomDockSite.Size = new System.Drawing.Size(690, 0);
			this.barBottomDockSite.TabIndex = 30;
			this.barBottomDockSite.TabStop = false;
			// 
			// barLeftDockSite
			// 
			this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barLeftDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barLeftDockSite.Dock = System.Windows.Forms.DockStyle.Left;
			this.barLeftDockSite.Location = new System.Drawing.Point(0, 28);
			this.barLeftDockSite.Name = "barLeftDockSite";
			this.barLeftDockSite.Size = new System.Drawing.Size(176, 480);
			this.barLeftDockSite.TabIndex = 27;
			this.barLeftDockSite.TabStop = false;
			// 
			// barRightDockSite
			// 
			this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barRightDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barRightDockSite.Dock = System.Windows.Forms.DockStyle.Right;
			this.barRightDockSite.Location = new System.Drawing.Point(690, 28);
			this.barRightDockSite.Name = "barRightDockSite";
			this.barRightDockSite.Size = new System.Drawing.Size(0, 480);
			this.barRightDockSite.TabIndex = 28;
			this.barRightDockSite.TabStop = false;
			// 
			// barTopDockSite
			// 
			this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barTopDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barTopDockSite.Dock = System.Windows.Forms.DockStyle.Top;
			this.barTopDockSite.Location = new System.Drawing.Point(0, 0);
			this.barTopDockSite.Name = "barTopDockSite";
			this.barTopDockSite.Size = new System.Drawing.Size(690, 28);
			this.barTopDockSite.TabIndex = 29;
			this.barTopDockSite.TabStop = false;
			// 
			// tbs
			// 
			this.tbs.CanReorderTabs = true;
			this.tbs.CloseButtonVisible = true;
			this.tbs.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbs.Location = new System.Drawing.Point(176, 28);
			this.tbs.MdiTabbedDocuments = true;
			this.tbs.Name = "tbs";
			this.tbs.SelectedTab = null;
			this.tbs.Size = new System.Drawing.Size(514, 23);
			this.tbs.Style = DevComponents.DotNetBar.eTabStripStyle.OneNote;
			this.tbs.TabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
			this.tbs.TabIndex = 31;
			// 
			// CompagnonVECR
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(690, 508);
			this.Controls.Add(this.tbs);
			this.Controls.Add(this.lblPatientez);
			this.Controls.Add(this.barLeftDockSite);
			this.Controls.Add(this.barRightDockSite);
			this.Controls.Add(this.barTopDockSite);
			this.Controls.Add(this.barBottomDockSite);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Name = "CompagnonVECR";
			this.Text = "Compagnon Visualiseur d\'Etats Crystal Reports";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CompagnonVECR_Closing);
			this.MdiChildActivate += new System.EventHandler(this.CompagnonVECR_MdiChildActivate);
			this.Load += new System.EventHandler(this.CompagnonVECR_Load);
			this.Activated += new System.EventHandler(this.CompagnonVECR_Activated);
			this.ResumeLayout(false);

		}
		#endregion

		#region Entrée principale dans l'application

		/// <summary>
		/// STAThread is required by Windows Forms. The first argument is the reports folder; an
		/// optional second argument "PULSAT", in any letter case, switches Export to direct Excel
		/// output.
		/// </summary>
		[STAThread] static void Main(string[] argv) {
			// With no argument the program warns and exits before any form is created.
			if (argv.Length==0) {
				MessageBox.Show("L'application attend un paramètre obligatoire : \nle chemin d'accès et le nom du dossier où sont localisés les état Crystal Reports.",
					Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			// Récupération du dossier des états
			dossierEtats=argv[0];
			// Est-ce qu'on utilise PULSAT
			if (argv.Length>1 && argv[1].ToUpper()=="PULSAT") pulsat=true;

			// Initialisations / Entrée dans l'application
			Application.EnableVisualStyles();
			Application.DoEvents();
			Application.Run(new CompagnonVECR());
		}

		#endregion

		#region Evénements

		/// <summary>
		/// Runs in a fixed order: licence check, restoring saved context, disabling toolbar items,
		/// loading data sources, wiring panels and shortcuts, and finally the slow load of the
		/// report list.
		/// </summary>
		private void CompagnonVECR_Load(object sender, System.EventArgs e){

			// Vérifier la signature de l'exécutable et du numéro de série
			if (! NSNS.VerifierNumeroSerie('3',this)) {
				// A failed serial-number check closes the form and skips all later setup.
				Close();
				return;
			}
			SIGN.EnregistrerCompagnon();

			// Restauration du contexte utilisateur
			IU.ContexteUtilisateur cti=new IU.ContexteUtilisateur(Name);
			// Window placement, both splitters and the bar layout are restored from the context
			// keyed by the form Name.
			cti.Restaurer(this);
			cti.Restaurer(cuEtats.splH1);
			cti.Restaurer(cuParametres.splH2);
			cti.Restaurer(dnbControleur,true);

			// Facteur de zoom
			facteurZoom=100;
			// A missing, non-numeric or out-of-range short value throws, the exception is
			// swallowed and the zoom stays at 100.
			try {
				facteurZoom=short.Parse(cti.Restaurer("FacteurZoom"));
			} catch {}
			// Arborescence
			try {
				((DNB.ButtonItem)dnbControleur.Bars[dnbBarreOutils].Items[dnbArborescence]).Checked=bool.Parse(cti.Restaurer("Arborescence"));
			} catch {}

			// Désactiver par défaut toutes les actions de la barre d'outils
			foreach (DNB.BaseItem bi in  dnbControleur.Bars[dnbBarreOutils].Items) {
				// Until a report is selected or a preview is opened, only Quit, About and Data
				// sources remain usable.
				if (bi.Name!=dnbQuitter && bi.Name!=dnbAProposDe && bi.Name!=dnbSourcesDonnees) bi.Enabled=false;
			}

			// Ajout des liens libellés/données vers les sources de données
			string r="";
			// Reads numbered entries from 0 until an empty one. With (0) and (1) set and (2)
			// empty, two sources load. Hashtable.Add throws if two entries carry the same Nom.
			int i=0;
			while (true) {
				r=cti.Restaurer(cleSourceDonnees+"("+i.ToString()+")");
				if (r=="") break;
				SourceDonnees sd=new SourceDonnees(Dechiffrer(r));
				SourcesDonnees.Add(sd.Nom,sd);
				i++;
			}

			// Reconstitution des items
			((DNB.DockContainerItem)dnbControleur.GetItem(dnbEtatsEtats)).Control=cuEtats;
			((DNB.DockContainerItem)dnbControleur.GetItem(dnbEtatsParametres)).Control=cuParametres;
			// Both panels share the same report-list context menu.
			dnbControleur.SetContextMenuEx(cuEtats,dnbMenuListeEtats);
			dnbControleur.SetContextMenuEx(cuParametres,dnbMenuListeEtats);

			// Liaison avec le système MDI
			this.tbs.MdiForm=this;

			// Réserver des raccourcis clavier pour certains items
			dnbControleur.Bars[dnbBarreOutils].Items[dnbQuitter].Shortcuts.Add(DNB.eShortcut.AltQ);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbPrevisualiser].Shortcuts.Add(DNB.eShortcut.AltO);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbImprimer].Shortcuts.Add(DNB.eShortcut.AltI);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbPremierePage].Shortcuts.Add(DNB.eShortcut.AltUpArrow);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbPagePrecedente].Shortcuts.Add(DNB.eShortcut.AltLeftArrow);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbPageSuivante].Shortcuts.Add(DNB.eShortcut.AltRightArrow);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbDernierePage].Shortcuts.Add(DNB.eShortcut.AltDownArrow);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbFermer].Shortcuts.Add(DNB.eShortcut.AltF);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbExporter].Shortcuts.Add(DNB.eShortcut.AltX);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbArborescence].Shortcuts.Add(DNB.eShortcut.AltA);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbZoom].Shortcuts.Add(DNB.eShortcut.AltZ);
			dnbControleur.Bars[dnbBarreOutils].Items[dnbRechercher].Shortcuts.Add(DNB.eShortcut.AltR);
			dnbControleur.GetItem(dnbEtatsEtats).Shortcuts.Add(DNB.eShortcut.AltE);
			dnbControleur.GetItem(dnbEtatsParametres).Shortcuts.Add(DNB.eShortcut.AltP);

			// Chargement de la liste des états
			Cursor=Cursors.WaitCursor;
			// Centres the wait label on the form: for a height of 540 and a label 16 high, Top
			// becomes (540-16)/2 = 262.
			lblPatientez.Top=(Height-lblPatientez.Height)/2;
			lblPatientez.Left=(Width-lblPatientez.Width)/2;
			lblPatientez.Visible=true;
			// Refresh and DoEvents let the label paint before Initialiser blocks the UI thread
			// while it reads the folder.
			Refresh();
			Application.DoEvents();
			cuEtats.Initialiser(dossierEtats);
			lblPatientez.Visible=false;
			Cursor=Cursors.Default;
		}

		/// <summary>
		/// On the first activation only, an evaluation licence shows its dialog and returns, so the
		/// restricted-sale check runs only for other licence types.
		/// </summary>
		private void CompagnonVECR_Activated(object sender, System.EventArgs e) {
			if (premiereFois) {
				premiereFois=false;
				// Version d'évaluation?
				if (NSNS.TypeLicence==Partagees.NSTypeLicence.EVALUATION) {
					Partagees.VersionEvaluation ve=new CALRITRA.Compagnons.Partagees.VersionEvaluation(texteVersionEvaluation);
					ve.ShowDialog(this);
					ve.Dispose();
					return;
				}
				// Version de vente interdite?
				if (NSNS.TypeLicence==Partagees.NSTypeLicence.VENTE_INTERDITE)
					new Partagees.VersionVenteInterdite().ShowDialog(this);
			}
		}
		
		/// <summary>
		/// Saves the same items that Load restores, then rewrites the data-source table so the next
		/// Load finds exactly the current entries.
		/// </summary>
		private void CompagnonVECR_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Sauvegarde du contexte utilisateur
			IU.ContexteUtilisateur cti=new IU.ContexteUtilisateur(Name);
			cti.Sauver(this);
			cti.Sauver(dnbControleur,true);
			cti.Sauver(cuEtats.splH1);
			cti.Sauver(cuParametres.splH2);
			// Facteur de zoom
			cti.Sauver(facteurZoom.ToString(),"FacteurZoom");
			// Arborescence
			cti.Sauver(((DNB.ButtonItem)dnbControleur.Bars[dnbBarreOutils].Items[dnbArborescence]).Checked,"Arborescence");
			// Déréférencer certains contrôles
			cuParametres.Initialiser(null);

			// Sauvegarde de la table de correspondance (Libellés sources de données -> Paramètres de connexion)
			int i=0;
			// Each source is joined with ';' in the field order the SourceDonnees constructor
			// receives in Load. It is encrypted and numbered from 0 in the Hashtable's enumeration
			// order.
			foreach (SourceDonnees sd in SourcesDonnees.Values) {
				cti.Sauver(Chiffrer(sd.Nom+";"+sd.Serveur+";"+sd.BaseDonnees+";"+sd.Compte+";"+sd.MotPasse),cleSourceDonnees+"("+i.ToString()+")");
				i++;
			}
			// Effacement des anciens paramètres
			string r="";
			// Blanks numbered keys left over from a larger earlier table. With 5 entries saved
			// before and 3 now, i starts at 3, keys (3) and (4) are set to "", and the next Load
			// stops at (3).
			while (true) {
				r=cti.Restaurer(cleSourceDonnees+"("+i.ToString()+")");
				if (r=="") break;
				cti.Sauver("",cleSourceDonnees+"("+i.ToString()+")");
				i++;
			}
		}

		// Chiffrement des paramètres de connexion pour l'utilisateur courant
		private static string Chiffrer(string texte) {
			// Uses DPAPI with the CurrentUser scope, so only the same Windows account can decrypt.
			// Base64 lets the bytes be stored as text.
			byte[] donnees=ProtectedData.Protect(Encoding.UTF8.GetBytes(texte),null,DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(donnees);
		}

		// Déchiffrement des paramètres de connexion (valeurs non chiffrées reprises telles quelles)
		private static string Dechiffrer(string texte) {
			// Text that is not Base64 raises FormatException, and Base64 that DPAPI cannot
			// unprotect raises CryptographicException. In both cases the input comes back
			// unchanged, so unencrypted entries still load.
			try {
				byte[] donnees=ProtectedData.Unprotect(Convert.FromBase64String(texte),null,DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(donnees);
			} catch (FormatException) {
				return texte;
			} catch (CryptographicException) {
				return texte;
			}
		}
		#endregion

		#region Evénements déclenchés par les contrôles utilisateurs

		/// <summary>
		/// A null selection clears the parameter panel and disables Preview and Print; a report
		/// enables both.
		/// </summary>
		private void cuEtats_EtatSelectionne(Etat etatSelectionne) {
			// Envoyer l'état au contrôle de définition des paramètres
			cuParametres.Initialiser(etatSelectionne);
			// Activer/Désactiver les fonctions "Visualiser" et "Imprimer"
			dnbControleur.Bars[dnbBarreOutils].Items[dnbPrevisualiser].Enabled=etatSelectionne!=null;
			dnbControleur.Bars[dnbBarreOutils].Items[dnbImprimer].Enabled=etatSelectionne!=null;
		}
		#endregion

		#region Evénements déclenchés par les contrôles DotNetBar

		/// <summary>
		/// Copies the newly selected dock tab's text onto the bar that contains it, so the bar
		/// caption follows the visible panel.
		/// </summary>
		private void dnbControleur_DockTabChange(object sender, DNB.DockTabChangeEventArgs e){
			// Assurer la synconisation des titres des onglets avec ceux des fenêtres conteneurs
			((DNB.Bar)e.NewTab.ContainerControl).Text=e.NewTab.Text;
		}

		/// <summary>
		/// Central handler for every toolbar and dock item. crv is taken from the active preview
		/// when one exists; the viewer commands rely on being disabled while no preview is open,
		/// because crv is null then.
		/// </summary>
		private void dnbControleur_ItemClick(object sender, System.EventArgs e) {
			CrystalDecisions.CrystalReports.Engine.ReportDocument doc=null;
			CrystalDecisions.Windows.Forms.CrystalReportViewer crv=null;
			DNB.ButtonItem rbi=null;
			DNB.DockContainerItem dcoci=null;
			DNB.Bar bar=null;
			Imprimer frm=null;

			// The check compares exact types, so subclasses of these items are ignored.
			if (sender.GetType()!=typeof(DNB.ButtonItem) && sender.GetType()!=typeof(DNB.DockContainerItem)) return;

			// Récupération du contrôle visualiseur pour les appels qui suivent
			if (MdiChildren.Length>0) crv=((Apercu)ActiveMdiChild).crv;

			// Sélection du bouton à activer
			switch (((DNB.BaseItem)sender).Name) {
				case dnbQuitter:
					Close();
					break;
				// The dialog may change the shared SourcesDonnees table, so the parameter panel
				// reloads its list afterwards.
				case dnbSourcesDonnees:
					SourcesDonnees sd=new SourcesDonnees();
					sd.ShowDialog(this);
					sd.Dispose();
					cuParametres.ActualiserSourcesDonnees();
					break;
				case dnbAProposDe:
					Partagees.AProposDe apd=new Partagees.AProposDe();
					apd.ShowDialog(this);
					apd.Dispose();
					break;
				case dnbPrevisualiser:
					// Under an evaluation licence, the first preview records the report title. The
					// same title may be previewed again, but any other title shows the dialog and
					// stops.
					if (NSNS.TypeLicence==Partagees.NSTypeLicence.EVALUATION) {
						if (etatVersionEvaluation=="") etatVersionEvaluation=cuEtats.EtatActif.Titre;
						else if (etatVersionEvaluation!=cuEtats.EtatActif.Titre) {
							Partagees.VersionEvaluation ve=new CALRITRA.Compagnons.Partagees.VersionEvaluation(texteVersionEvaluation);
							ve.ShowDialog(this);
							ve.Dispose();
							return;
						}
					}

					// Charger l'état en sélectionnant la source de données
					if ((doc=cuParametres.DocumentCrystalReports)==null) return;

					// Préparer la nouvelle fenêtre pour affichage d'aperçu avant impression
					Cursor=Cursors.WaitCursor;
					// Each preview gets its own MDI child, which the tab strip shows as a tab.
					Apercu frmApercu=new Apercu();
					frmApercu.Text=cuEtats.lblTitre.Text;
					frmApercu.MdiParent=this;
					crv=frmApercu.crv;

					// Arborescence : Déclanchée?
					if (((DNB.ButtonItem)dnbControleur.Bars[dnbBarreOutils].Items[dnbArborescence]).Checked) crv.DisplayGroupTree=true;
					dnbControleur.SetContextMenuEx(crv,dnbMenuVisualiseur);

					// Maximiser la fenêtre et la montrer
					frmApercu.WindowState=System.Windows.Forms.FormWindowState.Maximized;
					frmApercu.Show();

					// Montrer l'aperçu
					crv.ReportSource=doc;
					
					// Actualisation de la vue
					frmApercu.Update();
					while (crv.ViewCount==0) {};
					crv.Zoom(facteurZoom);

					Cursor=Cursors.Default;
					break;
				case dnbImprimer:
					// An evaluation licence blocks printing from the report list entirely.
					if (NSNS.TypeLicence==Partagees.NSTypeLicence.EVALUATION) {
						Partagees.VersionEvaluation ve=new CALRITRA.Compagnons.Partagees.VersionEvaluation(texteVersionEvaluation);
						ve.ShowDialog(this);
						ve.Dispose();
						return;
					}
			
					// Charger l'état en sélectionnant la source de données
					if ((doc=cuParametres.DocumentCrystalReports)==null) return;

					frm=new Imprimer();
					if (frm.ShowDialog(this)==DialogResult.OK) {
						doc.PrintOptions.PrinterName=frm.NomImprimante;
						// If both duplex options are set, vertical wins; with neither, the printer
						// default is used.
						if (frm.RectoVersoVertical) doc.PrintOptions.PrinterDuplex=CrystalDecisions.Shared.PrinterDuplex.Vertical;
						else if (frm.RectoVersoHorizontal) doc.PrintOptions.PrinterDuplex=CrystalDecisions.Shared.PrinterDuplex.Horizontal;
						else doc.PrintOptions.PrinterDuplex=CrystalDecisions.Shared.PrinterDuplex.Default;
						// Prints the chosen number of copies, uncollated, over the chosen page
						// range.
						doc.PrintToPrinter(frm.Copies,false,frm.PageDe,frm.PageA);
					}
					frm.Dispose();
					break;
				case dnbFermer:
					// View index 0 is the main report, so closing there closes the whole preview
					// window; other views are closed one at a time.
					if (crv.ActiveViewIndex==0) ActiveMdiChild.Close();
					else crv.CloseView(null);
					break;
				case dnbPremierePage:
					crv.ShowFirstPage();
					break;
				case dnbPagePrecedente:
					crv.ShowPreviousPage();
					break;
				case dnbPageSuivante:
					crv.ShowNextPage();
					break;
				case dnbDernierePage:
					crv.ShowLastPage();
					break;
				case dnbPageX:
					PageX frmPageX=new PageX();
					frmPageX.ShowDialog();
					// A page of 0 leaves the current page unchanged.
					if (frmPageX.Page!=0) crv.ShowNthPage(frmPageX.Page);
					frmPageX.Dispose();
					break;
				case dnbImprimer2:
					// Prints the document already loaded in the active preview, without rebuilding
					// it from the parameter panel and without a licence check.
					doc=(CrystalDecisions.CrystalReports.Engine.ReportDocument)crv.ReportSource;
					frm=new Imprimer();
					if (frm.ShowDialog(this)==DialogResult.OK) {
						doc.PrintOptions.PrinterName=frm.NomImprimante;
						if (frm.RectoVersoVertical) doc.PrintOptions.PrinterDuplex=CrystalDecisions.Shared.PrinterDuplex.Vertical;
						else if (frm.RectoVersoHorizontal) doc.PrintOptions.PrinterDuplex=CrystalDecisions.Shared.PrinterDuplex.Horizontal;
						else doc.PrintOptions.PrinterDuplex=CrystalDecisions.Shared.PrinterDuplex.Default;
						doc.PrintToPrinter(frm.Copies,false,frm.PageDe,frm.PageA);
					}
					frm.Dispose();

					break;
				case dnbExporter:
					// Export direct vers un classeur Excel
					if (pulsat) {
						System.Windows.Forms.SaveFileDialog sfd=new System.Windows.Forms.SaveFileDialog();
						sfd.AddExtension=true;
						sfd.CheckFileExists=false;
						sfd.CheckPathExists=true;
						sfd.CreatePrompt=false;
						sfd.DefaultExt="xls";
						sfd.FileName="";
						sfd.Filter="Classeur Microsoft Office Excel (*.xls)|*.xls";
						sfd.OverwritePrompt=true;
						sfd.Title="Enregistrer sous";
						if (sfd.ShowDialog()==DialogResult.OK) {
							doc=(CrystalDecisions.CrystalReports.Engine.ReportDocument)crv.ReportSource;
							doc.ExportOptions.ExportDestinationType=CrystalDecisions.Shared.ExportDestinationType.DiskFile;
							doc.ExportOptions.ExportFormatType=CrystalDecisions.Shared.ExportFormatType.Excel;
							doc.ExportOptions.FormatOptions=new CrystalDecisions.Shared.ExcelFormatOptions();
							((CrystalDecisions.Shared.ExcelFormatOptions)doc.ExportOptions.FormatOptions).ExcelAreaType=CrystalDecisions.Shared.AreaSectionKind.PageHeader;
							((CrystalDecisions.Shared.ExcelFormatOptions)doc.ExportOptions.FormatOptions).ExcelUseConstantColumnWidth=false;
							doc.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.Excel,sfd.FileName);
						}
						sfd.Dispose();
					// Utilisation de l'outil d'export intégré dans le visualiseur
					} else crv.ExportReport();
					break;
				case dnbArborescence:
					// Toggles the group tree of the active viewer and keeps the button's checked
					// state in step; that state is also applied to new previews and saved on
					// closing.
					rbi=((DNB.ButtonItem)dnbControleur.Bars[dnbBarreOutils].Items[dnbArborescence]);
					if (rbi.Checked) {
						crv.DisplayGroupTree=false;
						rbi.Checked=false;
					} else {
						crv.DisplayGroupTree=true;
						crv.ShowGroupTree();
						rbi.Checked=true;
					}
					break;
				case dnbZoom:
					((DNB.PopupItem)dnbControleur.Bars[dnbBarreOutils].Items[dnbZoom]).Popup(this.Left+crv.Left,this.Top+crv.Top);
					break;
				case dnbZoom1:
					// Each zoom choice updates facteurZoom so later previews and the next session
					// use it.
					facteurZoom=1;
					crv.Zoom(1);
					break;
				case dnbZoom2:
					facteurZoom=2;
					crv.Zoom(2);
					break;
				case dnbZoom400:
					facteurZoom=400;
					crv.Zoom(400);
					break;
				case dnbZoom300:
					facteurZoom=300;
					crv.Zoom(300);
					break;
				case dnbZoom200:
					facteurZoom=200;
					crv.Zoom(200);
					break;
				case dnbZoom150:
					facteurZoom=150;
					crv.Zoom(150);
					break;
				case dnbZoom100:
					facteurZoom=100;
					crv.Zoom(100);
					break;
				case dnbZoom75:
					facteurZoom=75;
					crv.Zoom(75);
					break;
				case dnbZoom50:
					facteurZoom=50;
					crv.Zoom(50);
					break;
				case dnbZoom25:
					facteurZoom=25;
					crv.Zoom(25);
					break;
				case dnbRechercher:
					// Permet de garder le focus en cas d'événement modal comme celui ouvert par "Imprimer" ou "A propos de"
					if (frmRechercher==null || frmRechercher.IsDisposed) {
						frmRechercher=new Rechercher();
						frmRechercher.RechercheDemandee+=new Rechercher.RechercheDemandeeEventHandler(frmRechercher_RechercheDemandee);
						this.AddOwnedForm(frmRechercher);
					}
					// Vérifier si la fenêtre est visible ou non
					if (!frmRechercher.Visible) frmRechercher.Show();
					break;
				// When this panel shares its bar with another, its tab is selected first; then the
				// bar is shown, raised and the report tree focused.
				case dnbEtatsEtats:
					dcoci=(DNB.DockContainerItem)sender;
					bar=(DNB.Bar)dcoci.ContainerControl;
					if (bar.Items.Count>1) bar.SelectedDockTab=bar.Items.IndexOf(dcoci);
					bar.Show();
					bar.BringToFront();
					cuEtats.Focus();
					cuEtats.tvwEtats.Focus();
					break;
				// Same steps as for the report list, ending with focus on the parameter list.
				case dnbEtatsParametres:
					dcoci=(DNB.DockContainerItem)sender;
					bar=(DNB.Bar)dcoci.ContainerControl;
					if (bar.Items.Count>1) bar.SelectedDockTab=bar.Items.IndexOf(dcoci);
					bar.Show();
					bar.BringToFront();
					cuParametres.Focus();
					cuParametres.lstParametres.Focus();
					break;
				default:
					break;
			}
		}
		#endregion

		#region Evénements déclenchés par DotNetBarManager

		/// <summary>
		/// Searches only in the active preview; with no child window the request is ignored.
		/// </summary>
		private void frmRechercher_RechercheDemandee(string texte) {
			if (MdiChildren.Length>0) {
				CrystalDecisions.Windows.Forms.CrystalReportViewer crv=((Apercu)ActiveMdiChild).crv;
				Cursor=Cursors.WaitCursor;
				crv.SearchForText(texte);
				Cursor=Cursors.Default;
			}
		}

		/// <summary>
		/// The foreach casts every toolbar item to ButtonItem, so any other item type in this bar
		/// would throw here.
		/// </summary>
		private void CompagnonVECR_MdiChildActivate(object sender, System.EventArgs e) {
			// Aucune fenêtre fille MDI ouverte
			if (ActiveMdiChild==null) {
				// Désactiver les fonctions reliées à la visualisation des états
				foreach (DNB.ButtonItem rbi in dnbControleur.Bars[dnbBarreOutils].Items) {
					// With no preview left, viewer commands are disabled, while Preview, Print,
					// Data sources, About and Quit keep their state.
					if (rbi.Name!=dnbPrevisualiser && rbi.Name!=dnbImprimer && rbi.Name!=dnbSourcesDonnees && rbi.Name!=dnbAProposDe && rbi.Name!=dnbQuitter) rbi.Enabled=false;
				}
				// Fermer certaines fenêtres non-modales
				if (frmRechercher!=null) frmRechercher.Close();
			} else {
				// Activer les fonctions reliées à la visualisation des états
				foreach (DNB.ButtonItem rbi in dnbControleur.Bars[dnbBarreOutils].Items) {
					// Enables the viewer commands and sets the tree button to match the newly
					// activated preview's group tree.
					if (rbi.Name!=dnbPrevisualiser && rbi.Name!=dnbImprimer && rbi.Name!=dnbSourcesDonnees  && rbi.Name!=dnbAProposDe && rbi.Name!=dnbQuitter) rbi.Enabled=true;
				}
				// Adapter la fonction "Arborescence" à la valeur de la fenêtre qui vient d'être activée
				((DNB.ButtonItem)dnbControleur.Bars[dnbBarreOutils].Items[dnbArborescence]).Checked=((Apercu)ActiveMdiChild).crv.DisplayGroupTree;
			}
		}
		#endregion
	}
}
