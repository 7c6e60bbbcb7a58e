/*
 * Loads a model and lists of products from XML datasets on a connected device through OpenNETCF
 * RAPI, lets the user edit the model's categories and products and tick products into a list, then
 * writes the model and the list back to the device. BtConnect_Click fills the shared
 * Tools.dsParametres and Tools.dsModel and the list combo. Picking a list reads it into dsListe,
 * and BuildTree shows categories as root nodes and products as child nodes, ticked where dsListe
 * has a row. A click on a node's icon goes through CheckClick, Selectionner and CheckNode, which
 * add or delete dsListe rows. The edit panels keep the old values for undo, and button1_Click_1
 * saves. Each node's Tag holds "id_categorie|id_produit", with -1 as the product part of a
 * category node.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using OpenNETCF.Desktop.Communication;
using System.Data.Common;
using Microsoft.Win32;

namespace TaFeTaListeRC {
	/// <summary>
	/// Description résumée de Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form {
		private System.Windows.Forms.Button BtConnect;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.ComboBox CbListe;
		private string ListeName;
		private string m_ModelName;
		private System.Windows.Forms.TreeView treeView1;
		private string m_ModelLib;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox TbDataPath;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox CbCategorie;
		private System.Windows.Forms.TextBox TbProduit;
		private System.Windows.Forms.TextBox TbCategorie;
		private System.Windows.Forms.GroupBox GbProduit;
		private System.Windows.Forms.Button BtAjoutCateg;
		private System.Windows.Forms.Button BtSupprimerCateg;
		private System.Windows.Forms.Button BtValiderCateg;
		private System.Windows.Forms.Button BtUndoCateg;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button BtUndoProduit;
		private System.Windows.Forms.Button BtValiderProduit;
		private System.Windows.Forms.Button BtSupprimerProduit;
		private System.Windows.Forms.Button BtAjoutProduit;
		/// <summary>
		/// Position of the last left mouse release over the tree, read by CheckClick and set to -1
		/// once a toggle has used it.
		/// </summary>
		private int x;
		private int y;
		/// <summary>
		/// Snapshot taken by AfterSelect each time a node is selected; UndoCateg and UndoProduit
		/// put these values back into the panels.
		/// </summary>
		private string oldCategorie;
		private int oldIdCategorie;
		private string oldProduit;
		private decimal oldQte;
		private decimal oldPrix;
		private int oldTypePrix;
		private System.Windows.Forms.GroupBox GbCateg;
		private System.Windows.Forms.ProgressBar progressBar2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox GbSelection;
		private System.Windows.Forms.NumericUpDown NumPrixDefaut;
		private System.Windows.Forms.NumericUpDown NumQteDefaut;
		private System.Windows.Forms.RadioButton RbGlobalDefaut;
		private System.Windows.Forms.RadioButton RbUniteDefaut;
		private System.Windows.Forms.NumericUpDown NumPrix;
		private System.Windows.Forms.NumericUpDown NumQte;
		private System.Windows.Forms.RadioButton RbGlobal;
		private System.Windows.Forms.RadioButton RbUnite;
		private System.Windows.Forms.GroupBox GBListe;
		private System.Windows.Forms.GroupBox GbMAJ;
		private System.Windows.Forms.Button BtOpenBrowser;
		private System.Windows.Forms.Button BtDeleteListe;
		private System.Windows.Forms.Button BtAddListe;
		private System.Windows.Forms.Button BtStats;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		/// <summary>
		/// Rows of the list chosen in CbListe, one per ticked product and found by id_produit;
		/// CbListe_SelectedIndexChanged reloads it and button1_Click_1 writes it back.
		/// </summary>
		private DataSet dsListe = new DataSet();
		private bool _EditCateg = false;
		private bool _EditProduit = false;
		/// <summary>
		/// -1 until a connection picks the default list; button1_Click_1 uses it to name the list
		/// file it writes and to set the new default.
		/// </summary>
		private int CurrentIdListe = -1;
		/// <summary>
		/// Set only by a user edit inside GbSelection, so GbSelection_Leave copies the values into
		/// the list row only after a real change.
		/// </summary>
		private bool SelModified = false;
		private int _id_DataSetListe;

		/// <summary>
		/// Setting it switches the category buttons: while editing only Valider and Undo are
		/// usable, so an add or delete cannot start over an unsaved label.
		/// </summary>
		public bool EditCateg
		{
			get { return _EditCateg; }
			set
			{
				_EditCateg = value;
				if (_EditCateg)
				{
					BtAjoutCateg.Enabled = false;
					BtSupprimerCateg.Enabled = false;
					BtValiderCateg.Enabled = true;
					BtUndoCateg.Enabled = true;			
				}
				else
				{
					BtAjoutCateg.Enabled = true;
					BtSupprimerCateg.Enabled = true;
					BtValiderCateg.Enabled = false;
					BtUndoCateg.Enabled = false;					
				}
			}
		}

		public bool EditProduit
		{
			get { return _EditProduit; }
			set
			{
				// Unlike EditCateg, the buttons change only when the value really changes, so
				// repeated true assignments from the change handlers cost nothing.
				if (value != _EditProduit)
				{
					_EditProduit = value;
					if (_EditProduit)
					{
						BtAjoutProduit.Enabled = false;
						BtSupprimerProduit.Enabled = false;
						BtValiderProduit.Enabled = true;
						BtUndoProduit.Enabled = true;
					}
					else
					{
						BtAjoutProduit.Enabled = true;
						BtSupprimerProduit.Enabled = true;
						BtValiderProduit.Enabled = false;
						BtUndoProduit.Enabled = false;
					}
				}
			}
		}

		private string ModelName
		{
			get { return m_ModelName; }
			set { m_ModelName = value; }
		}

		private string ModelLib
		{
			get { return m_ModelLib; }
			set { m_ModelLib = value; }
		}

		/// <summary>
		/// Id of the list last chosen in CbListe; BtDeleteListe_Click deletes this one.
		/// </summary>
		public int id_DataSetListe
		{
			get { return _id_DataSetListe; }
			set { _id_DataSetListe = value; }
		}

		public Form1()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Each disposal first saves the data path under the current user's registry, while
			// TbDataPath still exists, so Form1_Load can restore it at the next start.
			RegistryKey rkRoot = Registry.CurrentUser;
			RegistryKey rkTempSK = rkRoot.CreateSubKey( @"Software\TaFeTaListe");
			rkTempSK.SetValue("DataPath", TbDataPath.Text);
			rkTempSK.Close();
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.BtConnect = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.CbListe = new System.Windows.Forms.ComboBox();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.BtOpenBrowser = new System.Windows.Forms.Button();
			this.TbDataPath = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.GBListe = new System.Windows.Forms.GroupBox();
			this.BtStats = new System.Windows.Forms.Button();
			this.BtDeleteListe = new System.Windows.Forms.Button();
			this.BtAddListe = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.GbProduit = new System.Windows.Forms.GroupBox();
			this.BtUndoProduit = new System.Windows.Forms.Button();
			this.BtValiderProduit = new System.Windows.Forms.Button();
			this.BtSupprimerProduit = new System.Windows.Forms.Button();
			this.BtAjoutProduit = new System.Windows.Forms.Button();
			this.NumPrixDefaut = new System.Windows.Forms.NumericUpDown();
			this.NumQteDefaut = new System.Windows.Forms.NumericUpDown();
			this.CbCategorie = new System.Windows.Forms.ComboBox();
			this.TbProduit = new System.Windows.Forms.TextBox();
			this.RbGlobalDefaut = new System.Windows.Forms.RadioButton();
			this.RbUniteDefaut = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.GbCateg = new System.Windows.Forms.GroupBox();
			this.BtUndoCateg = new System.Windows.Forms.Button();
			this.BtValiderCateg = new System.Windows.Forms.Button();
			this.BtSupprimerCateg = new System.Windows.Forms.Button();
			this.BtAjoutCateg = new System.Windows.Forms.Button();
			this.TbCategorie = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.GbSelection = new System.Windows.Forms.GroupBox();
			this.NumPrix = new System.Windows.Forms.NumericUpDown();
			this.NumQte = new System.Windows.Forms.NumericUpDown();
			this.RbGlobal = new System.Windows.Forms.RadioButton();
			this.RbUnite = new System.Windows.Forms.RadioButton();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.GbMAJ = new System.Windows.Forms.GroupBox();
			this.progressBar2 = new System.Windows.Forms.ProgressBar();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.GBListe.SuspendLayout();
			this.GbProduit.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NumPrixDefaut)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumQteDefaut)).BeginInit();
			this.GbCateg.SuspendLayout();
			this.GbSelection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NumPrix)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.NumQte)).BeginInit();
			this.GbMAJ.SuspendLayout();
			this.SuspendLayout();
			// 
			// BtConnect
			// 
			this.BtConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtConnect.Image = ((System.Drawing.Image)(resources.GetObject("BtConnect.Image")));
			this.BtConnect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtConnect.Location = new System.Drawing.Point(8, 48);
			this.BtConnect.Name = "BtConnect";
			this.BtConnect.Size = new System.Drawing.Size(88, 24);
			this.BtConnect.TabIndex = 0;
			this.BtConnect.Text = "Connecter";
			this.BtConnect.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.BtConnect.Click += new System.EventHandler(this.BtConnect_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(152, 56);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(248, 16);
			this.progressBar1.TabIndex = 7;
			// 
			// CbListe
			// 
			this.CbListe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CbListe.Location = new System.Drawing.Point(58, 16);
			this.CbListe.Name = "CbListe";
			this.CbListe.Size = new System.Drawing.Size(214, 21);
			this.CbListe.TabIndex = 8;
			this.CbListe.SelectedIndexChanged += new System.EventHandler(this.CbListe_SelectedIndexChanged);
			// 
			// treeView1
			// 
			this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeView1.FullRowSelect = true;
			this.treeView1.HideSelection = false;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Location = new System.Drawing.Point(16, 48);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(381, 392);
			this.treeView1.Sorted = true;
			this.treeView1.TabIndex = 9;
			this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.BtOpenBrowser);
			this.groupBox1.Controls.Add(this.TbDataPath);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.BtConnect);
			this.groupBox1.Controls.Add(this.progressBar1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(416, 88);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			// 
			// BtOpenBrowser
			// 
			this.BtOpenBrowser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtOpenBrowser.Location = new System.Drawing.Point(378, 16);
			this.BtOpenBrowser.Name = "BtOpenBrowser";
			this.BtOpenBrowser.Size = new System.Drawing.Size(22, 20);
			this.BtOpenBrowser.TabIndex = 7;
			this.BtOpenBrowser.Text = "...";
			this.BtOpenBrowser.Click += new System.EventHandler(this.BtOpenBrowser_Click);
			// 
			// TbDataPath
			// 
			this.TbDataPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TbDataPath.Location = new System.Drawing.Point(152, 16);
			this.TbDataPath.Name = "TbDataPath";
			this.TbDataPath.Size = new System.Drawing.Size(224, 20);
			this.TbDataPath.TabIndex = 6;
			this.TbDataPath.Text = "";
			this.TbDataPath.TextChanged += new System.EventHandler(this.TbDataPath_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "Emplacement fichiers data :";
			// 
			// GBListe
			// 
			this.GBListe.Controls.Add(this.BtStats);
			this.GBListe.Controls.Add(this.BtDeleteListe);
			this.GBListe.Controls.Add(this.BtAddListe);
			this.GBListe.Controls.Add(this.label2);
			this.GBListe.Controls.Add(this.CbListe);
			this.GBListe.Controls.Add(this.treeView1);
			this.GBListe.Location = new System.Drawing.Point(8, 112);
			this.GBListe.Name = "GBListe";
			this.GBListe.Size = new System.Drawing.Size(416, 456);
			this.GBListe.TabIndex = 11;
			this.GBListe.TabStop = false;
			// 
			// BtStats
			// 
			this.BtStats.Enabled = false;
			this.BtStats.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtStats.Image = ((System.Drawing.Image)(resources.GetObject("BtStats.Image")));
			this.BtStats.Location = new System.Drawing.Point(365, 16);
			this.BtStats.Name = "BtStats";
			this.BtStats.Size = new System.Drawing.Size(32, 21);
			this.BtStats.TabIndex = 13;
			this.BtStats.Click += new System.EventHandler(this.BtStats_Click);
			// 
			// BtDeleteListe
			// 
			this.BtDeleteListe.Enabled = false;
			this.BtDeleteListe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtDeleteListe.Image = ((System.Drawing.Image)(resources.GetObject("BtDeleteListe.Image")));
			this.BtDeleteListe.Location = new System.Drawing.Point(325, 16);
			this.BtDeleteListe.Name = "BtDeleteListe";
			this.BtDeleteListe.Size = new System.Drawing.Size(32, 21);
			this.BtDeleteListe.TabIndex = 12;
			this.BtDeleteListe.Click += new System.EventHandler(this.BtDeleteListe_Click);
			// 
			// BtAddListe
			// 
			this.BtAddListe.Enabled = false;
			this.BtAddListe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtAddListe.Image = ((System.Drawing.Image)(resources.GetObject("BtAddListe.Image")));
			this.BtAddListe.Location = new System.Drawing.Point(285, 16);
			this.BtAddListe.Name = "BtAddListe";
			this.BtAddListe.Size = new System.Drawing.Size(32, 21);
			this.BtAddListe.TabIndex = 11;
			this.BtAddListe.Click += new System.EventHandler(this.BtAddListe_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 16);
			this.label2.TabIndex = 10;
			this.label2.Text = "Liste :";
			// 
			// GbProduit
			// 
			this.GbProduit.Controls.Add(this.BtUndoProduit);
			this.GbProduit.Controls.Add(this.BtValiderProduit);
			this.GbProduit.Controls.Add(this.BtSupprimerProduit);
			this.GbProduit.Controls.Add(this.BtAjoutProduit);
			this.GbProduit.Controls.Add(this.NumPrixDefaut);
			this.GbProduit.Controls.Add(this.NumQteDefaut);
			this.GbProduit.Controls.Add(this.CbCategorie);
			this.GbProduit.Controls.Add(this.TbProduit);
			this.GbProduit.Controls.Add(this.RbGlobalDefaut);
			this.GbProduit.Controls.Add(this.RbUniteDefaut);
			this.GbProduit.Controls.Add(this.label6);
			this.GbProduit.Controls.Add(this.label5);
			this.GbProduit.Controls.Add(this.label4);
			this.GbProduit.Controls.Add(this.label3);
			this.GbProduit.Enabled = false;
			this.GbProduit.Location = new System.Drawing.Point(432, 224);
			this.GbProduit.Name = "GbProduit";
			this.GbProduit.Size = new System.Drawing.Size(328, 192);
			this.GbProduit.TabIndex = 12;
			this.GbProduit.TabStop = false;
			this.GbProduit.Text = "Produit";
			this.GbProduit.Leave += new System.EventHandler(this.GbProduit_Leave);
			// 
			// BtUndoProduit
			// 
			this.BtUndoProduit.Enabled = false;
			this.BtUndoProduit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtUndoProduit.Image = ((System.Drawing.Image)(resources.GetObject("BtUndoProduit.Image")));
			this.BtUndoProduit.Location = new System.Drawing.Point(280, 160);
			this.BtUndoProduit.Name = "BtUndoProduit";
			this.BtUndoProduit.Size = new System.Drawing.Size(32, 23);
			this.BtUndoProduit.TabIndex = 19;
			this.BtUndoProduit.Click += new System.EventHandler(this.BtUndoProduit_Click);
			// 
			// BtValiderProduit
			// 
			this.BtValiderProduit.Enabled = false;
			this.BtValiderProduit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtValiderProduit.Image = ((System.Drawing.Image)(resources.GetObject("BtValiderProduit.Image")));
			this.BtValiderProduit.Location = new System.Drawing.Point(240, 160);
			this.BtValiderProduit.Name = "BtValiderProduit";
			this.BtValiderProduit.Size = new System.Drawing.Size(32, 23);
			this.BtValiderProduit.TabIndex = 18;
			this.BtValiderProduit.Click += new System.EventHandler(this.BtValiderProduit_Click);
			// 
			// BtSupprimerProduit
			// 
			this.BtSupprimerProduit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtSupprimerProduit.Image = ((System.Drawing.Image)(resources.GetObject("BtSupprimerProduit.Image")));
			this.BtSupprimerProduit.Location = new System.Drawing.Point(200, 160);
			this.BtSupprimerProduit.Name = "BtSupprimerProduit";
			this.BtSupprimerProduit.Size = new System.Drawing.Size(32, 23);
			this.BtSupprimerProduit.TabIndex = 17;
			this.BtSupprimerProduit.Click += new System.EventHandler(this.BtSupprimerProduit_Click);
			// 
			// BtAjoutProduit
			// 
			this.BtAjoutProduit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtAjoutProduit.Image = ((System.Drawing.Image)(resources.GetObject("BtAjoutProduit.Image")));
			this.BtAjoutProduit.Location = new System.Drawing.Point(160, 160);
			this.BtAjoutProduit.Name = "BtAjoutProduit";
			this.BtAjoutProduit.Size = new System.Drawing.Size(32, 23);
			this.BtAjoutProduit.TabIndex = 16;
			this.BtAjoutProduit.Click += new System.EventHandler(this.BtAjoutProduit_Click);
			// 
			// NumPrixDefaut
			// 
			this.NumPrixDefaut.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.NumPrixDefaut.DecimalPlaces = 2;
			this.NumPrixDefaut.InterceptArrowKeys = false;
			this.NumPrixDefaut.Location = new System.Drawing.Point(104, 96);
			this.NumPrixDefaut.Maximum = new System.Decimal(new int[] {
																		  999999999,
																		  0,
																		  0,
																		  0});
			this.NumPrixDefaut.Name = "NumPrixDefaut";
			this.NumPrixDefaut.Size = new System.Drawing.Size(72, 20);
			this.NumPrixDefaut.TabIndex = 9;
			this.NumPrixDefaut.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NumPrixDefaut.ThousandsSeparator = true;
			this.NumPrixDefaut.ValueChanged += new System.EventHandler(this.NumPrix_ValueChanged);
			// 
			// NumQteDefaut
			// 
			this.NumQteDefaut.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.NumQteDefaut.InterceptArrowKeys = false;
			this.NumQteDefaut.Location = new System.Drawing.Point(104, 72);
			this.NumQteDefaut.Maximum = new System.Decimal(new int[] {
																		 999999999,
																		 0,
																		 0,
																		 0});
			this.NumQteDefaut.Name = "NumQteDefaut";
			this.NumQteDefaut.Size = new System.Drawing.Size(72, 20);
			this.NumQteDefaut.TabIndex = 8;
			this.NumQteDefaut.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NumQteDefaut.ThousandsSeparator = true;
			this.NumQteDefaut.ValueChanged += new System.EventHandler(this.NumQte_ValueChanged);
			// 
			// CbCategorie
			// 
			this.CbCategorie.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CbCategorie.Location = new System.Drawing.Point(104, 24);
			this.CbCategorie.Name = "CbCategorie";
			this.CbCategorie.Size = new System.Drawing.Size(208, 21);
			this.CbCategorie.TabIndex = 7;
			this.CbCategorie.SelectedIndexChanged += new System.EventHandler(this.CbCategorie_SelectedIndexChanged);
			// 
			// TbProduit
			// 
			this.TbProduit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TbProduit.Location = new System.Drawing.Point(104, 48);
			this.TbProduit.Name = "TbProduit";
			this.TbProduit.Size = new System.Drawing.Size(208, 20);
			this.TbProduit.TabIndex = 6;
			this.TbProduit.Text = "";
			this.TbProduit.TextChanged += new System.EventHandler(this.TbProduit_TextChanged);
			// 
			// RbGlobalDefaut
			// 
			this.RbGlobalDefaut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RbGlobalDefaut.Location = new System.Drawing.Point(176, 120);
			this.RbGlobalDefaut.Name = "RbGlobalDefaut";
			this.RbGlobalDefaut.Size = new System.Drawing.Size(56, 24);
			this.RbGlobalDefaut.TabIndex = 5;
			this.RbGlobalDefaut.Text = "Global";
			this.RbGlobalDefaut.CheckedChanged += new System.EventHandler(this.RbGlobal_CheckedChanged);
			// 
			// RbUniteDefaut
			// 
			this.RbUniteDefaut.Checked = true;
			this.RbUniteDefaut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RbUniteDefaut.Location = new System.Drawing.Point(104, 120);
			this.RbUniteDefaut.Name = "RbUniteDefaut";
			this.RbUniteDefaut.Size = new System.Drawing.Size(64, 24);
			this.RbUniteDefaut.TabIndex = 4;
			this.RbUniteDefaut.TabStop = true;
			this.RbUniteDefaut.Text = "Unitaire";
			this.RbUniteDefaut.CheckedChanged += new System.EventHandler(this.RbUnite_CheckedChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 14);
			this.label6.TabIndex = 3;
			this.label6.Text = "Prix défaut :";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 72);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 14);
			this.label5.TabIndex = 2;
			this.label5.Text = "Quantité défaut :";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 14);
			this.label4.TabIndex = 1;
			this.label4.Text = "Libellé :";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 14);
			this.label3.TabIndex = 0;
			this.label3.Text = "Catégorie :";
			// 
			// GbCateg
			// 
			this.GbCateg.Controls.Add(this.BtUndoCateg);
			this.GbCateg.Controls.Add(this.BtValiderCateg);
			this.GbCateg.Controls.Add(this.BtSupprimerCateg);
			this.GbCateg.Controls.Add(this.BtAjoutCateg);
			this.GbCateg.Controls.Add(this.TbCategorie);
			this.GbCateg.Controls.Add(this.label7);
			this.GbCateg.Enabled = false;
			this.GbCateg.Location = new System.Drawing.Point(432, 112);
			this.GbCateg.Name = "GbCateg";
			this.GbCateg.Size = new System.Drawing.Size(328, 104);
			this.GbCateg.TabIndex = 13;
			this.GbCateg.TabStop = false;
			this.GbCateg.Text = "Catégorie";
			this.GbCateg.Leave += new System.EventHandler(this.GbCateg_Leave);
			// 
			// BtUndoCateg
			// 
			this.BtUndoCateg.Enabled = false;
			this.BtUndoCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtUndoCateg.Image = ((System.Drawing.Image)(resources.GetObject("BtUndoCateg.Image")));
			this.BtUndoCateg.Location = new System.Drawing.Point(280, 72);
			this.BtUndoCateg.Name = "BtUndoCateg";
			this.BtUndoCateg.Size = new System.Drawing.Size(32, 23);
			this.BtUndoCateg.TabIndex = 11;
			this.BtUndoCateg.Click += new System.EventHandler(this.BtUndoCateg_Click);
			// 
			// BtValiderCateg
			// 
			this.BtValiderCateg.Enabled = false;
			this.BtValiderCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtValiderCateg.Image = ((System.Drawing.Image)(resources.GetObject("BtValiderCateg.Image")));
			this.BtValiderCateg.Location = new System.Drawing.Point(240, 72);
			this.BtValiderCateg.Name = "BtValiderCateg";
			this.BtValiderCateg.Size = new System.Drawing.Size(32, 23);
			this.BtValiderCateg.TabIndex = 10;
			this.BtValiderCateg.Click += new System.EventHandler(this.BtValiderCateg_Click);
			// 
			// BtSupprimerCateg
			// 
			this.BtSupprimerCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtSupprimerCateg.Image = ((System.Drawing.Image)(resources.GetObject("BtSupprimerCateg.Image")));
			this.BtSupprimerCateg.Location = new System.Drawing.Point(200, 72);
			this.BtSupprimerCateg.Name = "BtSupprimerCateg";
			this.BtSupprimerCateg.Size = new System.Drawing.Size(32, 23);
			this.BtSupprimerCateg.TabIndex = 9;
			this.BtSupprimerCateg.Click += new System.EventHandler(this.BtSupprimerCateg_Click);
			// 
			// BtAjoutCateg
			// 
			this.BtAjoutCateg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtAjoutCateg.Image = ((System.Drawing.Image)(resources.GetObject("BtAjoutCateg.Image")));
			this.BtAjoutCateg.Location = new System.Drawing.Point(160, 72);
			this.BtAjoutCateg.Name = "BtAjoutCateg";
			this.BtAjoutCateg.Size = new System.Drawing.Size(32, 23);
			this.BtAjoutCateg.TabIndex = 8;
			this.BtAjoutCateg.Click += new System.EventHandler(this.BtAjoutCateg_Click);
			// 
			// TbCategorie
			// 
			this.TbCategorie.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TbCategorie.Location = new System.Drawing.Point(104, 32);
			this.TbCategorie.Name = "TbCategorie";
			this.TbCategorie.Size = new System.Drawing.Size(208, 20);
			this.TbCategorie.TabIndex = 7;
			this.TbCategorie.Text = "";
			this.TbCategorie.TextChanged += new System.EventHandler(this.TbCategorie_TextChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 32);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(64, 14);
			this.label7.TabIndex = 1;
			this.label7.Text = "Libellé :";
			// 
			// GbSelection
			// 
			this.GbSelection.Controls.Add(this.NumPrix);
			this.GbSelection.Controls.Add(this.NumQte);
			this.GbSelection.Controls.Add(this.RbGlobal);
			this.GbSelection.Controls.Add(this.RbUnite);
			this.GbSelection.Controls.Add(this.label8);
			this.GbSelection.Controls.Add(this.label9);
			this.GbSelection.Enabled = false;
			this.GbSelection.Location = new System.Drawing.Point(432, 424);
			this.GbSelection.Name = "GbSelection";
			this.GbSelection.Size = new System.Drawing.Size(328, 104);
			this.GbSelection.TabIndex = 14;
			this.GbSelection.TabStop = false;
			this.GbSelection.Text = "Sélection";
			this.GbSelection.Enter += new System.EventHandler(this.GbSelection_Enter);
			this.GbSelection.Leave += new System.EventHandler(this.GbSelection_Leave);
			// 
			// NumPrix
			// 
			this.NumPrix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.NumPrix.DecimalPlaces = 2;
			this.NumPrix.InterceptArrowKeys = false;
			this.NumPrix.Location = new System.Drawing.Point(112, 48);
			this.NumPrix.Maximum = new System.Decimal(new int[] {
																	999999999,
																	0,
																	0,
																	0});
			this.NumPrix.Name = "NumPrix";
			this.NumPrix.Size = new System.Drawing.Size(72, 20);
			this.NumPrix.TabIndex = 15;
			this.NumPrix.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NumPrix.ThousandsSeparator = true;
			this.NumPrix.ValueChanged += new System.EventHandler(this.NumPrix_ValueChanged_1);
			// 
			// NumQte
			// 
			this.NumQte.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.NumQte.InterceptArrowKeys = false;
			this.NumQte.Location = new System.Drawing.Point(112, 24);
			this.NumQte.Maximum = new System.Decimal(new int[] {
																   999999999,
																   0,
																   0,
																   0});
			this.NumQte.Name = "NumQte";
			this.NumQte.Size = new System.Drawing.Size(72, 20);
			this.NumQte.TabIndex = 14;
			this.NumQte.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.NumQte.ThousandsSeparator = true;
			this.NumQte.ValueChanged += new System.EventHandler(this.NumQte_ValueChanged_1);
			// 
			// RbGlobal
			// 
			this.RbGlobal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RbGlobal.Location = new System.Drawing.Point(184, 72);
			this.RbGlobal.Name = "RbGlobal";
			this.RbGlobal.Size = new System.Drawing.Size(56, 24);
			this.RbGlobal.TabIndex = 13;
			this.RbGlobal.Text = "Global";
			this.RbGlobal.CheckedChanged += new System.EventHandler(this.RbGlobal_CheckedChanged_1);
			// 
			// RbUnite
			// 
			this.RbUnite.Checked = true;
			this.RbUnite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.RbUnite.Location = new System.Drawing.Point(112, 72);
			this.RbUnite.Name = "RbUnite";
			this.RbUnite.Size = new System.Drawing.Size(64, 24);
			this.RbUnite.TabIndex = 12;
			this.RbUnite.TabStop = true;
			this.RbUnite.Text = "Unitaire";
			this.RbUnite.CheckedChanged += new System.EventHandler(this.RbUnite_CheckedChanged_1);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(16, 48);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(88, 14);
			this.label8.TabIndex = 11;
			this.label8.Text = "Prix :";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(16, 24);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(88, 14);
			this.label9.TabIndex = 10;
			this.label9.Text = "Quantité :";
			// 
			// GbMAJ
			// 
			this.GbMAJ.Controls.Add(this.progressBar2);
			this.GbMAJ.Controls.Add(this.button1);
			this.GbMAJ.Enabled = false;
			this.GbMAJ.Location = new System.Drawing.Point(432, 8);
			this.GbMAJ.Name = "GbMAJ";
			this.GbMAJ.Size = new System.Drawing.Size(328, 88);
			this.GbMAJ.TabIndex = 15;
			this.GbMAJ.TabStop = false;
			// 
			// progressBar2
			// 
			this.progressBar2.Location = new System.Drawing.Point(104, 48);
			this.progressBar2.Name = "progressBar2";
			this.progressBar2.Size = new System.Drawing.Size(208, 16);
			this.progressBar2.TabIndex = 9;
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.button1.Location = new System.Drawing.Point(16, 16);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 48);
			this.button1.TabIndex = 0;
			this.button1.Text = "M.A.J";
			this.button1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.button1.Click += new System.EventHandler(this.button1_Click_1);
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
			this.button2.Location = new System.Drawing.Point(728, 544);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(32, 23);
			this.button2.TabIndex = 18;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Image = ((System.Drawing.Image)(resources.GetObject("button3.Image")));
			this.button3.Location = new System.Drawing.Point(688, 544);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(32, 23);
			this.button3.TabIndex = 19;
			this.button3.Click += new System.EventHandler(this.button3_Click_1);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(768, 575);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.GbSelection);
			this.Controls.Add(this.GbCateg);
			this.Controls.Add(this.GbProduit);
			this.Controls.Add(this.GBListe);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.GbMAJ);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TaFéTaListe Remote Control";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox1.ResumeLayout(false);
			this.GBListe.ResumeLayout(false);
			this.GbProduit.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NumPrixDefaut)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumQteDefaut)).EndInit();
			this.GbCateg.ResumeLayout(false);
			this.GbSelection.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NumPrix)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.NumQte)).EndInit();
			this.GbMAJ.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Point d'entrée principal de l'application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run( new Form1() );
		}


		private void BtConnect_Click(object sender, System.EventArgs e)
		{
			// The directory is passed to Tools before any lookup, because the Tools helpers below
			// work from it.
			Tools.SetDataDirectory(TbDataPath.Text);
			Cursor = Cursors.WaitCursor;
			RAPI r = new RAPI();
			progressBar1.Minimum = 0;
			// Four steps, each adding one: parameters schema, parameters data, model schema, model
			// data.
			progressBar1.Maximum = 4;
			progressBar1.Value = 0;

			r.Connect();			

			//Chargement dataset parametres
			Tools.dsParametres.Reset();
			// Parameters come first because the default list, its model and the model's file name
			// are all looked up in them.
			r.ReadXmlShemaFromDevice(ref Tools.dsParametres , TbDataPath.Text + @"\DSParametres.xsd");
			progressBar1.Value += 1;
			r.ReadXmlFromDevice(ref Tools.dsParametres , TbDataPath.Text + @"\DSParametres.xml");
			progressBar1.Value += 1;
			
			//Recherche de la liste par défaut
			CurrentIdListe = Tools.GetDefautIdListe();
			// The model is read only here, from the default list's model; choosing another list in
			// CbListe later keeps this same model dataset.
			ModelName = Tools.GetListeModel(CurrentIdListe);
			ModelLib = Tools.GetModelLib(ModelName);
			string ModelFile = Tools.GetXMLModelFile(ModelName);
			
			//Chargement dataset du modele utilisé par la liste
			Tools.dsModel.Reset();
			// All models share one schema file, and only the data file comes from the model.
			r.ReadXmlShemaFromDevice(ref Tools.dsModel , TbDataPath.Text + @"\DSModel.xsd");
			progressBar1.Value += 1;
			r.ReadXmlFromDevice(ref Tools.dsModel , TbDataPath.Text + @"\" + ModelFile);
			progressBar1.Value += 1;
			
			//Chargement de la liste des catégories
			CbCategorie.DataSource = Tools.dsModel.Tables["categorie"];
			CbCategorie.DisplayMember = "lib_categorie";
			CbCategorie.ValueMember = "id_categorie";
			
			//Chargement de la liste des listes
			LoadCbListe();
			
			// Setting the wait cursor on the form here is separate from the list loading, which
			// opens its own RAPI connection.
			Cursor = Cursors.Default;
			r.Disconnect();
			// The panels and list buttons stay disabled when the parameters hold no list;
			// GbProduit and GbSelection are enabled later per node by AfterSelect.
			if (CbListe.Items.Count > 0)
			{
				GbCateg.Enabled = true;
				GbMAJ.Enabled = true;
				BtAddListe.Enabled = true;
				BtDeleteListe.Enabled = true;
				BtStats.Enabled = true;
			}
		}

		/// <summary>
		/// Rebuilds the combo from the DataSetListe table of the parameters and marks the default
		/// list with a leading "*".
		/// </summary>
		private void LoadCbListe()
		{
			CbListe.Items.Clear();		
			int idListe = Tools.GetDefautIdListe();
			// Stays an item that is not in the combo when no row has the default id.
			myItems defaut = new myItems();
			
			foreach (DataRow dr in Tools.dsParametres.Tables["DataSetListe"].Rows)
			{
				myItems myItem = new myItems();
				string prefix="";
				string file = dr["file"].ToString();
				// Builds a dd/mm/yy date from fixed positions in the file name, so "file" must be
				// at least 8 characters long. For example, "20261201093000" gives "01/12/26".
				string Date = file.Substring(6,2)+"/"+file.Substring(4,2)+"/"+file.Substring(2,2);
				if ((int)dr["id_DataSetListe"] == idListe)
				{
					prefix = "*";
					defaut = myItem;
				}
				// For example, default list "Courses" with file "20261201093000" shows "*Courses -
				// 01/12/26 - " followed by its model label.
				myItem.Display = prefix + dr["name"]+" - "+Date +" - "+ Tools.GetModelLib(dr["model"].ToString());
				myItem.Value = (int)dr["id_DataSetListe"];
				CbListe.Items.Add(myItem);
			}
			// Selecting raises CbListe_SelectedIndexChanged, which reads that list from the device
			// and builds the tree.
			CbListe.SelectedItem = defaut;
		}
		
		private void CbListe_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Lets the combo finish repainting before the blocking device reads.
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			myItems myItem = (myItems)CbListe.SelectedItem;
			//Lecture de la liste sélectionnée
			RAPI r = new RAPI();
			r.Connect();			
			id_DataSetListe = myItem.Value;
			CurrentIdListe = this.id_DataSetListe;
			// The list file is the list's XML name from the parameters plus ".xml".
			string ListeFile = Tools.GetXmlFile(id_DataSetListe) + ".xml";
			ListeName = Tools.GetListeLib(id_DataSetListe);
			// Reset drops the old schema as well as the rows, so the schema is read again before
			// the data.
			dsListe.Reset();
			r.ReadXmlShemaFromDevice(ref dsListe , TbDataPath.Text + @"\DsListe.xsd");
			r.ReadXmlFromDevice(ref dsListe , TbDataPath.Text + @"\" + ListeFile);
			Text = "Liste : " + this.ListeName;
			r.Disconnect();

			//Construction du treeview
			BuildTree();
			// Selecting a node raises AfterSelect, which fills the panels for it.
			if (treeView1.Nodes.Count > 0)
			{
				treeView1.SelectedNode = treeView1.Nodes[0];
			}
		}

		private void BuildTree()
		{
			// With -1 for both, nothing matches and the first root node is selected.
			BuildTree(-1, -1);
		}

		private void Ajouter() 
		{
			// Adds a placeholder category; its id_categorie is read right after Rows.Add, so the
			// table must fill that column when the row is added.
			DataRow dr = Tools.dsModel.Tables["categorie"].NewRow();
			dr["lib_categorie"] = "*Nouvelle catégorie";
			Tools.dsModel.Tables["categorie"].Rows.Add(dr);
			int SelCateg = (int)dr["id_categorie"];
			BuildTree(SelCateg, -1);
			// Edit mode is set after BuildTree, whose selection runs AfterSelect, so Valider and
			// Undo are on for the new label.
			EditCateg = true;
			TbCategorie.Focus();
		}

		private void BtAjoutCateg_Click(object sender, System.EventArgs e)
		{
			Ajouter();
		}

		/// <summary>
		/// Fills the panels from the selected node and records the undo snapshot; checktheclick is
		/// false when CheckClick itself calls this, so a toggle does not run twice.
		/// </summary>
		private void AfterSelect(bool checktheclick)
		{
			TreeNode tn = treeView1.SelectedNode;
			if (checktheclick)
			{
				CheckClick();
			}
			DataRow dr;
			int TypePrix;
			// A root node is a category, so the product fields get the parameter defaults.
			if (tn.Parent == null) 
			{
				//Nouvel element selectionné
				//Recherche la catégorie dans la table categorie
				dr = Tools.FindRowCat(Tools.dsModel.Tables["categorie"], tn);
				// Text set by code does not start an edit, because the change handlers react only
				// while their control has focus.
				TbCategorie.Text = dr["lib_categorie"].ToString();				
				CbCategorie.SelectedValue = (int)dr["id_categorie"];
				TbProduit.Text="";
				NumQteDefaut.Value = int.Parse(Tools.GetParametre("DefautQte"));
				NumPrixDefaut.Value = decimal.Parse(Tools.GetParametre("DefautPrix"));
				NumQte.Value = int.Parse(Tools.GetParametre("DefautQte"));
				NumPrix.Value = decimal.Parse(Tools.GetParametre("DefautPrix"));
				TypePrix = int.Parse(Tools.GetParametre("DefautTypePrix"));
				CheckTypePrix(int.Parse(Tools.GetParametre("DefautTypePrix")), RbUnite, RbGlobal);
				oldCategorie = TbCategorie.Text;
				oldIdCategorie = (int)dr["id_categorie"];
				// The product and selection panels apply only to product nodes.
				GbSelection.Enabled = false;
				GbProduit.Enabled = false;
			} 
			else 
			{
				//Nouvel element selectionné
				//Recherche le produit dans la table produits
				dr = Tools.FindRow(Tools.dsModel.Tables["produit"], tn);
				//Recherche la catégorie pour chargement combo
				DataRow drCat = Tools.FindRowCat(Tools.dsModel.Tables["categorie"], tn);
				CbCategorie.SelectedValue = (int)dr["id_categorie"];
				TbCategorie.Text = drCat["lib_categorie"].ToString();
				TbProduit.Text = dr["lib_produit"].ToString();
				NumQteDefaut.Value =(int)dr["qte"];
				NumPrixDefaut.Value =decimal.Parse(dr["prix"].ToString());				
				// The selection fields start from the parameter defaults and are replaced below
				// when the product has a list row.
				NumQte.Value = int.Parse(Tools.GetParametre("DefautQte"));
				NumPrix.Value = decimal.Parse(Tools.GetParametre("DefautPrix"));
				TypePrix = (int)dr["type_prix"];
				CheckTypePrix(int.Parse(Tools.GetParametre("DefautTypePrix")), RbUnite, RbGlobal);
				oldIdCategorie = (int)dr["id_categorie"];
				oldProduit = TbProduit.Text;
				oldQte = NumQteDefaut.Value;
				oldPrix = NumPrixDefaut.Value;
				oldTypePrix = TypePrix;
				GbProduit.Enabled = true;
				// A ticked product has a list row whose quantity, price and price type are shown
				// in GbSelection.
				if (tn.Checked)
				{
					GbSelection.Enabled = true;		
					DataRow dr2 = Tools.FindRow(dsListe.Tables["liste"], tn);
					if (dr2 != null) 
					{
						NumQte.Value = (int)dr2["qte"];
						NumPrix.Value = decimal.Parse(dr2["prix"].ToString());
						CheckTypePrix((int)dr2["type_prix"], RbUnite, RbGlobal);
					}
				}
				else
				{
					GbSelection.Enabled = false;
				}
			}
			// The default radio buttons show TypePrix: the parameter default for a category, the
			// product's own type for a product.
			CheckTypePrix(TypePrix, RbUniteDefaut, RbGlobalDefaut);
		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			AfterSelect(true);
		}

		/// <summary>
		/// A value of 0 checks rb1, the unit price button, and any other value checks rb2; checking
		/// one radio button unchecks its partner in the same group box.
		/// </summary>
		private void CheckTypePrix(int TypePrix, RadioButton rb1, RadioButton rb2)
		{
			if (TypePrix == 0) 
			{
				rb1.Checked = true;
			} 
			else 
			{
				rb2.Checked = true;
			}		
		}

		/// <summary>
		/// Clears and refills the tree from the model, then selects the category with id SelCateg
		/// or the product with id SelProduit, else the first root.
		/// </summary>
		private void BuildTree(int SelCateg, int SelProduit)
		{
			TreeNode tCateg;
			TreeNode tProduit;
			TreeNode tSelected = null;

			Cursor.Current = Cursors.WaitCursor;
			treeView1.BeginUpdate();
			treeView1.Nodes.Clear();
			// Walking DefaultView leaves out rows already marked deleted, so deleted categories
			// disappear on rebuild.
			foreach (DataRowView drv in Tools.dsModel.Tables["categorie"].DefaultView)
			{
				//Ajout des catégories noeud mère
				DataRow dr = drv.Row;
				tCateg = new TreeNode(dr["lib_categorie"].ToString());
				// For example, category 7 gets Tag "7|-1"; GetTagValue(node, 0) and (node, 1) read
				// the two parts.
				tCateg.Tag = dr["id_categorie"].ToString() + "|-1";
				treeView1.Nodes.Add(tCateg);
				if ((int)dr["id_categorie"] == SelCateg) 
				{
					tSelected = tCateg;
				}
				DataRow[] Childs = dr.GetChildRows(Tools.dsModel.Relations["categorieproduit"]);				
				if (Childs.Length > 0)
				{
					//Comparer les produits
					IComparer myComparer = new myReverserClass();
					Array.Sort(Childs, 0, Childs.Length, myComparer);

					//Ajout des produits noeud fils
					foreach (DataRow dr2 in Childs)
					{
						tProduit = tCateg.Nodes.Add(dr2["lib_produit"].ToString());
						// A product is shown ticked when the current list has a row for its
						// id_produit.
						DataRow dr3 = Tools.FindRow(dsListe.Tables["liste"],(int)dr2["id_produit"]);
						if (dr3 != null)
						{
							tProduit.Checked = true;
							// Image 0 means not ticked, 1 ticked, and 2 partly ticked, which only
							// categories use.
							tProduit.ImageIndex = 1;
							tProduit.SelectedImageIndex = 1;
						}
						tProduit.Tag = dr2["id_categorie"].ToString() + "|" + dr2["id_produit"].ToString();
						if ((int)dr2["id_produit"] == SelProduit) 
						{
							tSelected = tProduit;
						}
					}

					//Verification de l'etat de la categorie mère
					if (Tools.AllChildChecked(tCateg))
					{
						// The category's tick and image follow its products: all ticked, none
						// ticked, or mixed.
						tCateg.Checked = true;
						tCateg.ImageIndex = 1;
						tCateg.SelectedImageIndex = 1;
					}
					else if (Tools.AllChildUnChecked(tCateg))
					{
						tCateg.Checked = false;
						tCateg.ImageIndex = 0;
						tCateg.SelectedImageIndex = 0;
					}
					else
					{
						tCateg.Checked = false;
						tCateg.ImageIndex = 2;
						tCateg.SelectedImageIndex = 2;
					}
				}
			}
			treeView1.EndUpdate();
			
			// Falls back to the first root when no id matched, for example after a deletion.
			if (tSelected == null && treeView1.Nodes.Count > 0)
			{
				tSelected = treeView1.Nodes[0];
			}
			if (tSelected != null)
			{
				treeView1.SelectedNode = tSelected;
			}
			Cursor.Current = Cursors.Default;
		}

		private void BtValiderCateg_Click(object sender, System.EventArgs e)
		{
			//Recherche la catégorie dans la table categorie
			DataRow dr = Tools.FindRowCat(Tools.dsModel.Tables["categorie"], treeView1.SelectedNode);
			// The edited label goes into the model row, and the rebuild shows it while keeping
			// this category selected.
			dr["lib_categorie"] = TbCategorie.Text;		
			int SelCateg = (int)dr["id_categorie"];
			BuildTree(SelCateg, -1);
			EditCateg = false;
		}

		private void UndoCateg()
		{
			// Also runs when focus leaves GbCateg, so an unsaved category label is dropped then.
			TbCategorie.Text = oldCategorie;
			CbCategorie.SelectedValue = oldIdCategorie;
			EditCateg = false;
		}

		private void BtUndoCateg_Click(object sender, System.EventArgs e)
		{
			UndoCateg();
		}

		private void BtSupprimerCateg_Click(object sender, System.EventArgs e)
		{
			//Selection Noeud à supprimer
			TreeNode tn = treeView1.SelectedNode;
			// Only category nodes can be deleted here; a product node does nothing.
			if (tn.Parent == null) 
			{			
				if (MessageBox.Show("Etes-vous sûr de vouloir supprimer la catégorie : \"" + tn.Text + "\" (Les produits associés seront aussi supprimés)",this.Text,MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					Application.DoEvents();	
					//Recherche la catégorie dans la table categorie
					int SelCateg = int.Parse(Tools.GetTagValue(tn, 0));
					DataRow dr = Tools.FindRow(Tools.dsModel.Tables["categorie"], SelCateg);			
					if (dr != null) 
					{
						// The current list loses the rows of the products deleted with the category.
						Selectionner(tn, true);
						//Recherche les produits associés et suppression
						DataRow[] drChilds = dr.GetChildRows(Tools.dsModel.Relations["categorieproduit"]);
						// The products are deleted before their category.
						for (int i=0; i<=drChilds.GetUpperBound(0); i++)
						{
							drChilds[i].Delete();
						}
						
						//Recherche du noeud à selectionner aprés suppression
						int idx = tn.Index;
						if (idx < (treeView1.GetNodeCount(false) -1)) 
						{
							idx += 1;
						}
						else
						{
							idx -= 1;
						}
						
						//Suppression catégorie
						dr.Delete();
						
						// The tree is not yet rebuilt, so one node left means the deleted category
						// was the only one.
						if (treeView1.Nodes.Count == 1) 
						{
							BuildTree(-1, -1);
						}
						else
						{
							//Re-construction du treeview
							if (idx == -1) 
							{
								idx = 0;
							} 

							// Nodes[idx] is still the old tree's node, and its Tag gives the
							// category to select after the rebuild.
							SelCateg = int.Parse(Tools.GetTagValue(treeView1.Nodes[idx], 0));
							BuildTree(SelCateg, -1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only a change made while the control has focus starts an edit, so values set by
		/// AfterSelect or by undo do not.
		/// </summary>
		private void CbCategorie_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (CbCategorie.Focused)
			{
				EditProduit = true;
			}
		}

		private void TbCategorie_TextChanged(object sender, System.EventArgs e)
		{
			if (TbCategorie.Focused)
			{
				EditCateg = true;
			}
		}

		private void TbProduit_TextChanged(object sender, System.EventArgs e)
		{
			if (TbProduit.Focused)
			{
				EditProduit = true;
			}
		}

		/// <summary>
		/// Wired to NumQteDefaut, the product's default quantity, not to NumQte in the selection
		/// panel.
		/// </summary>
		private void NumQte_ValueChanged(object sender, System.EventArgs e)
		{
			if (NumQteDefaut.Focused)
			{
				EditProduit = true;
			}
		}

		/// <summary>
		/// Wired to NumPrixDefaut, the product's default price.
		/// </summary>
		private void NumPrix_ValueChanged(object sender, System.EventArgs e)
		{
			if (NumPrixDefaut.Focused)
			{
				EditProduit = true;
			}
		}

		/// <summary>
		/// Wired to the default price type buttons of the product panel.
		/// </summary>
		private void RbUnite_CheckedChanged(object sender, System.EventArgs e)
		{
			if (RbUniteDefaut.Focused) 
			{
				EditProduit = true;
			}
		}

		private void RbGlobal_CheckedChanged(object sender, System.EventArgs e)
		{
			if (RbGlobalDefaut.Focused) 
			{
				EditProduit = true;
			}			
		}

		private void UndoProduit()
		{
			// Restores the snapshot taken by AfterSelect; it does not remove a placeholder product
			// added by BtAjoutProduit_Click.
			CbCategorie.SelectedValue = oldIdCategorie;
			TbProduit.Text = oldProduit;
			NumQteDefaut.Value = oldQte;
			NumPrixDefaut.Value = oldPrix;
			if (oldTypePrix == 0) 
			{
				RbUniteDefaut.Checked = true;
			} 
			else 
			{
				RbGlobalDefaut.Checked = true;
			}			
			EditProduit = false;
		}

		private void BtUndoProduit_Click(object sender, System.EventArgs e)
		{
			UndoProduit();
		}

		private void GbCateg_Leave(object sender, System.EventArgs e)
		{
			UndoCateg();
		}

		private void GbProduit_Leave(object sender, System.EventArgs e)
		{
			// Leaving the product panel drops any unsaved product edit.
			UndoProduit();
		}

		private void BtSupprimerProduit_Click(object sender, System.EventArgs e)
		{
			//Selection Noeud à supprimer
			TreeNode tn = treeView1.SelectedNode;
			// Only product nodes can be deleted here.
			if (tn.Parent != null) 
			{
				if (MessageBox.Show("Etes-vous sûr de vouloir supprimer le produit : \"" + tn.Text + "\"", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					Application.DoEvents();
					int SelProduit = int.Parse(Tools.GetTagValue(tn, 1));				
					DataRow dr = Tools.FindRow(Tools.dsModel.Tables["produit"], SelProduit);
					if (dr != null) 
					{
						//Recherche du noeud à selectionner aprés suppression
						int idx = tn.Index;
						if (idx < (tn.Parent.GetNodeCount(false) -1)) 
						{
							idx += 1;
						}
						else
						{
							idx -= 1;
						}
						// The current list loses its row for the deleted product.
						Selectionner(tn, true);
						dr.Delete();

						// tn is still in the tree, so a count of 1 means it was the last product,
						// and Nodes[0] is tn itself, whose Tag gives its own category to select.
						if (tn.Parent.Nodes.Count ==1)
						{
							//Suppression du dernier produit de la catégorie
							int SelCateg  = int.Parse(Tools.GetTagValue(tn.Parent.Nodes[0], 0));
							BuildTree(SelCateg, -1);
						}
						else
						{
							//Re-construction du treeview
							SelProduit = int.Parse(Tools.GetTagValue(tn.Parent.Nodes[idx], 1));
							BuildTree(-1, SelProduit);
						}
					}
				}
			}
		}

		private void BtAjoutProduit_Click(object sender, System.EventArgs e)
		{
			DataRow dr = Tools.dsModel.Tables["produit"].NewRow();
			// The new product goes into the category shown in CbCategorie, which is the selected
			// node's category.
			dr["id_categorie"] = CbCategorie.SelectedValue;
			dr["lib_produit"] = "*Nouveau produit";
			dr["qte"] = int.Parse(Tools.GetParametre("DefautQte"));
			dr["prix"] = decimal.Parse(Tools.GetParametre("DefautPrix"));
			// DataTable finds columns regardless of case when the name is unambiguous, so
			// "Type_Prix" reaches the same column read as "type_prix".
			dr["Type_Prix"] = int.Parse(Tools.GetParametre("DefautTypePrix"));
			
			Tools.dsModel.Tables["produit"].Rows.Add(dr);
			// The id is read after Rows.Add, so the table must fill id_produit when the row is
			// added.
			int SelProduit = (int)dr["id_produit"];
			BuildTree(-1, SelProduit);
			TbProduit.Focus();
			// Edit mode is set last, after the selection made by BuildTree, so Valider and Undo
			// stay on for the placeholder.
			EditProduit = true;
		}

		private void BtValiderProduit_Click(object sender, System.EventArgs e)
		{
			//Recherche du produit dans la table produits
			DataRow dr = Tools.FindRow(Tools.dsModel.Tables["produit"], treeView1.SelectedNode);
			if (dr != null) 
			{
				// A changed category moves the product under that category on rebuild.
				dr["id_categorie"] = CbCategorie.SelectedValue;
				dr["lib_produit"] = TbProduit.Text;
				dr["qte"] = NumQteDefaut.Value;
				dr["prix"] = NumPrixDefaut.Value;
				// 0 stands for a unit price and 1 for a global price, as CheckTypePrix reads them.
				if (RbUniteDefaut.Checked) 
				{
					dr["Type_Prix"] = 0;
				} 
				else 
				{
					dr["Type_Prix"] = 1;
				}
				int SelProduit = (int)dr["id_produit"];
				BuildTree(-1, SelProduit);
				EditProduit = false;
			}
		}

		/// <summary>
		/// Writes the model loaded by Connecter back to its own file and the current list to the
		/// device, then makes this list the default. The maximum of 3 matches the three steps.
		/// </summary>
		private void button1_Click_1(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			RAPI r = new RAPI();
			progressBar2.Minimum = 0;
			progressBar2.Maximum = 3;
			progressBar2.Value = 0;

			r.Connect();
			
			//Sauvegarde du modele en cours
			string ModelFile = Tools.GetXMLModelFile(ModelName);
			// The model file is looked up again from ModelName, set at connect time.
			r.WriteXmlToDevice(Tools.dsModel, TbDataPath.Text + @"\" + ModelFile);
			progressBar2.Value += 1;
			
			//Sauvegarde de la liste en cours
			string ListeFile = Tools.GetXmlFile(CurrentIdListe) + ".xml";
			// The list file comes from CurrentIdListe, the list last chosen in CbListe.
			r.WriteXmlToDevice(dsListe, TbDataPath.Text + @"\" + ListeFile);
			progressBar2.Value += 1;

			//Sauvegarde de la liste en cours par défault
			Tools.SetDefautIdListe(CurrentIdListe);
			progressBar2.Value += 1;

			r.Disconnect();
			Cursor = Cursors.Default;
		}

		private void treeView1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only left releases count, and their position is kept for CheckClick.
			if (e.Button == MouseButtons.Left )
			{
				x=e.X;
				y=e.Y;
				CheckClick();
			}
		}

		/// <summary>
		/// Treats a click as a toggle only when it lands within 16 pixels left of the node text, on
		/// the icon, inside the node's height. For example, with Bounds.Left = 40, x must be
		/// between 24 and 40. It uses the coordinates saved by treeView1_MouseUp once, and does
		/// nothing while no node is selected.
		/// </summary>
		private void CheckClick()
		{
			TreeNode tn = treeView1.SelectedNode;
			if (tn != null && tn.Bounds.Top <= y)
			{
				if (tn.Bounds.Bottom >= y)
				{
					if (tn.Bounds.Left - 16 <= x)
					{
						if (tn.Bounds.Left >= x)
						{
							Selectionner();
							// The click is spent: a later selection by code or keyboard must not
							// toggle the node again with its coordinates.
							x = -1;
							y = -1;
							if (tn.Checked)
							{
								// GbSelection follows the node's new state.
								GbSelection.Enabled = true;
							}
							else
							{
								GbSelection.Enabled = false;
							}
							// Refreshes the panels for the new state without calling CheckClick
							// again.
							AfterSelect(false);
						}
					}
				}
			}
		}

		private void Selectionner()
		{
			Selectionner(null, null);
		}

		/// <summary>
		/// A null check toggles from the node's current state, true unticks and false ticks, as
		/// CheckNode reads it. For a category, each child gets !tn.Checked: ticking an unticked
		/// category sets its own tick, and then each product gets false, so it is ticked and gets a
		/// list row.
		/// </summary>
		private void Selectionner(TreeNode tn, object check)
		{
			if (tn == null) 
			{
				tn = treeView1.SelectedNode;
			}
			CheckNode(tn, check);
			if (tn.GetNodeCount(true) > 0)
			{
				treeView1.BeginUpdate();
				foreach (TreeNode tnc in tn.Nodes)
				{
					CheckNode(tnc, !tn.Checked);
				}
				treeView1.EndUpdate();
			}
			if (tn.Parent != null)
			{
				// The parent's tick and image are worked out again from all its children after the
				// change.
				if (Tools.AllChildChecked (tn.Parent))
				{
					tn.Parent.Checked = true;
					tn.Parent.ImageIndex = 1;
					tn.Parent.SelectedImageIndex = 1;
				}
				else if (Tools.AllChildUnChecked(tn.Parent))
				{
					tn.Parent.Checked = false;
					tn.Parent.ImageIndex = 0;
					tn.Parent.SelectedImageIndex = 0;
				}
				else
				{
					tn.Parent.Checked=false;
					tn.Parent.ImageIndex = 2;
					tn.Parent.SelectedImageIndex = 2;
				}
			}
		}

		/// <summary>
		/// Same as the two-argument form, but every node gets the given quantity, price and type
		/// instead of its product's defaults.
		/// </summary>
		private void Selectionner(TreeNode tn, object check, int qte, float prix, int type_prix)
		{
			if (tn == null) 
			{
				tn = treeView1.SelectedNode;
			}
			CheckNode(tn, check, qte, prix, type_prix);
			if (tn.GetNodeCount(true) > 0)
			{
				treeView1.BeginUpdate();
				foreach (TreeNode tnc in tn.Nodes)
				{
					CheckNode(tnc, !tn.Checked, qte, prix, type_prix);
				}
				treeView1.EndUpdate();
			}
			if (tn.Parent != null)
			{
				if (Tools.AllChildChecked (tn.Parent))
				{
					tn.Parent.Checked = true;
					tn.Parent.ImageIndex = 1;
					tn.Parent.SelectedImageIndex = 1;
				}
				else if (Tools.AllChildUnChecked(tn.Parent))
				{
					tn.Parent.Checked = false;
					tn.Parent.ImageIndex = 0;
					tn.Parent.SelectedImageIndex = 0;
				}
				else
				{
					tn.Parent.Checked=false;
					tn.Parent.ImageIndex = 2;
					tn.Parent.SelectedImageIndex = 2;
				}
			}
		}

		private void ToutSelectionner()
		{
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			foreach (TreeNode tn in treeView1.Nodes)
			{
				// False ticks each category and, through it, each of its products.
				Selectionner(tn, false);
			}
			Cursor.Current = Cursors.Default;
		}
	
		private void ToutDeselectionner()
		{
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			foreach (TreeNode tn in treeView1.Nodes)
			{
				// True unticks each category and its products, deleting their list rows.
				Selectionner(tn, true);
			}
			Cursor.Current = Cursors.Default;
		}

		private void CheckNode(TreeNode tn)
		{
			// A null check toggles the node from its current state.
			CheckNode(tn, null);
		}

		private void CheckNode(TreeNode tn, object check)
		{
			// -1 in each value means the product's own value is used in the full CheckNode; the
			// values stay -1 when no product row matches the node.
			int qte= -1;
			float prix = -1;
			int type_prix = -1;
			DataRow dr;
			dr = Tools.FindRow(Tools.dsModel.Tables["produit"], tn);
			if (dr != null) 
			{
				qte = (int)dr["qte"];
				prix = (float)dr["prix"];
				type_prix = (int)dr["type_prix"];
			}
			CheckNode(tn, check, qte, prix, type_prix);
		}

		
		private void CheckNode(TreeNode tn, object check, int qte, float prix, int type_prix)
		{
			if (check == null) 
			{
				check = tn.Checked;
			} 
			DataRow dr;
			// True unticks: image 0 and the node's list row, if any, deleted.
			if ((bool)check == true)
			{
				tn.ImageIndex = 0;
				tn.SelectedImageIndex = 0;
				tn.Checked = false;
				dr = Tools.FindRow(dsListe.Tables["liste"], tn);
				if (dr != null) 
				{
					dr.Delete();
				}
			}
			else
			{
				// Only an unticked node is ticked, so ticking twice never adds a second list row.
				if (tn.Checked == false)
				{
					tn.ImageIndex = 1;
					tn.SelectedImageIndex = 1;
					tn.Checked = true;
					int id_produit = int.Parse(Tools.GetTagValue(tn, 1));
					// A category's Tag has -1 as its product part, so a category is ticked without
					// any list row.
					if (id_produit != -1)
					{
						//Recherche du produit dans la table produits
						DataRow drproduit;
						drproduit  = Tools.FindRow(Tools.dsModel.Tables["produit"], tn);
						
						//Ajout de l'element dans la table liste
						dr = dsListe.Tables["liste"].NewRow();
						dr["id_produit"] = id_produit;
						// Each -1 takes the product's value; for example, qte -1 with a product
						// quantity of 3 gives a list row with qte 3.
						if (qte != -1) 
						{
							dr["qte"] = qte;						
						} 
						else 
						{
							dr["qte"] = drproduit["qte"];
						}
						if (prix != -1) 
						{
							dr["prix"] = prix;						
						} 
						else 
						{
							dr["prix"] = drproduit["prix"];
						}
						if (type_prix != -1) 
						{
							dr["type_prix"] = type_prix;						
						} 
						else 
						{
							dr["type_prix"] = drproduit["type_prix"];
						}
						dsListe.Tables["liste"].Rows.Add(dr);
					}
				}
			}
		}

		private void GbSelection_Enter(object sender, System.EventArgs e)
		{
			// Each visit to the selection panel starts with no recorded change.
			SelModified = false;
		}

		private void NumQte_ValueChanged_1(object sender, System.EventArgs e)
		{
			// As with the product panel, only focused changes count as user edits.
			if (NumQte.Focused)
			{
				SelModified = true;
			}
		}

		private void NumPrix_ValueChanged_1(object sender, System.EventArgs e)
		{
			if (NumPrix.Focused)
			{
				SelModified = true;
			}
		}

		private void RbUnite_CheckedChanged_1(object sender, System.EventArgs e)
		{
			if (RbUnite.Focused)
			{
				SelModified = true;
			}
		}

		private void RbGlobal_CheckedChanged_1(object sender, System.EventArgs e)
		{
			if (RbGlobal.Focused)
			{
				SelModified = true;
			}
		}

		private void GbSelection_Leave(object sender, System.EventArgs e)
		{
			// Copies the panel into the list row of the selected product; with no row found,
			// SelModified stays set.
			if (SelModified) 
			{
				TreeNode tn = treeView1.SelectedNode;
				DataRow dr = Tools.FindRow(dsListe.Tables["liste"], tn);
				if (dr != null) 
				{
					dr["qte"] =NumQte.Value;
					dr["prix"] =NumPrix.Value;
					// 0 for a unit price and 1 for a global price.
					dr["type_prix"] = RbUnite.Checked ? 0 : 1;
					SelModified = false;
				}
			}
		}

		private void BtAddListe_Click(object sender, System.EventArgs e)
		{
			NewListe n = new NewListe();
			n.ShowDialog();
			// The new list is created through Tools and made the default, so reloading the combo
			// selects it and loads it.
			if (n.DialogResult == DialogResult.OK) 
			{
				Application.DoEvents();
				Cursor.Current = Cursors.WaitCursor;

				int IdNewListe = Tools.CreateListe(n.ListeName, n.ModelName);
				Tools.SetDefautIdListe(IdNewListe);
				LoadCbListe();
			}
		}

		private void BtOpenBrowser_Click(object sender, System.EventArgs e)
		{
			Browser b = new Browser();
			b.ShowDialog();
			// The chosen path goes into TbDataPath, whose change handler passes it to Tools.
			if (b.DialogResult == DialogResult.OK) 
			{
				TbDataPath.Text = b.Path;
				BtConnect.Enabled = true;
			}			
		}

		private void TbDataPath_TextChanged(object sender, System.EventArgs e)
		{
			// Keeps the Tools data directory in step with every edit of the path.
			Tools.SetDataDirectory(TbDataPath.Text);		
		}

		private void BtDeleteListe_Click(object sender, System.EventArgs e)
		{
			// Button2, No, is the default answer.
			if (MessageBox.Show("Voulez-vous vraiment supprimer \"" + ListeName + "\"", this.Text, MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				// Deletes the list last chosen in CbListe, then clears the tree and list rows
				// before the combo reload selects the default list again.
				Tools.DeleteListe(id_DataSetListe);
				treeView1.Nodes.Clear();
				dsListe.Clear();
				ListeName = "";
				LoadCbListe();
			}
		}

		private void BtStats_Click(object sender, System.EventArgs e)
		{
			stats s = new stats();
			s.Show();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void button3_Click_1(object sender, System.EventArgs e)
		{
			// Shown modally, so the form waits until it closes.
			Splash s = new Splash();
			s.ShowDialog();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			RegistryKey rkRoot = Registry.CurrentUser; 
			RegistryKey rkTempSK = rkRoot.OpenSubKey( @"Software\TaFeTaListe");
			if (rkTempSK != null)
			{
				// The fallback path is used when the key exists but holds no DataPath value; the
				// else branch covers a missing key.
				TbDataPath.Text = (string)rkTempSK.GetValue("DataPath", @"\Storage\Program Files\TaFeTaListe\data");
				rkTempSK.Close();
			}
			else
			{
				TbDataPath.Text = @"\Storage\Program Files\TaFeTaListe\data";
			}
		}
	}
}
