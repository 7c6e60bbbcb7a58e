/*
 * Drives Form1 end to end through App: each test builds a freshly seeded device folder and
 * registry key, and may click BtConnect first. It then acts through controls, through private
 * handlers reached by reflection, and through timers that answer modal windows while Click is
 * blocked inside them. Assertions read the visible controls, the private dsListe table,
 * Tools.dsModel and the XML files written back to the device folder. A dialog or message box
 * blocks the click that opens it, so App.OnModal or App.Answer must be armed before that click; if
 * no window then opens, Click throws.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace TaFeTaListeRC.Tests
{
	/// <summary>
	/// One test for each task of Form1, started as Main starts it, on a seeded device folder.
	/// </summary>
	public class Form1Tests
	{
		/// <summary>
		/// Reads Form1's private dsListe field by reflection and returns its liste table, whose
		/// rows (id_produit, qte, prix, type_prix) are looked up with Rows.Find by product id.
		/// </summary>
		private static DataTable Liste(App a)
		{
			return ((DataSet)typeof(Form1).GetField("dsListe", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(a.Form)).Tables["liste"];
		}

		/// <summary>
		/// Clicks the node's icon, 8 pixels left of its text, as a user would.
		/// </summary>
		private static void ClickIcon(App a, TreeNode n)
		{
			TreeView tv = a.Get<TreeView>("treeView1");
			tv.SelectedNode = n;
			// Calls the private MouseUp handler directly, at a point 8 pixels left of the node's
			// text and 2 below its top, which lands on the icon; the node is selected first, as a
			// real click would do. Bounds only place the point correctly for a shown node, hence
			// the ExpandAll calls before clicking child nodes.
			App.Call(a.Form, "treeView1_MouseUp", tv, new MouseEventArgs(MouseButtons.Left, 1, n.Bounds.Left - 8, n.Bounds.Top + 2, 0));
		}

		[Fact]
		public void Start_ShowsMainWindowWithDefaultPath_AndClosingSavesPath()
		{
			// Without connecting, the window shows only the default device path.
			using (App a = new App(false))
			{
				Assert.Equal("TaFéTaListe Remote Control", a.Form.Text);
				Assert.Equal(App.DataPath, a.Get<TextBox>("TbDataPath").Text);
				a.Get<TextBox>("TbDataPath").Text = @"\Carte\data";
				// Closing must store the text box value under HKCU\Software\TaFeTaListe, as the
				// next assertion reads back.
				a.Form.Close();
				Assert.Equal(@"\Carte\data", Registry.CurrentUser.OpenSubKey(@"Software\TaFeTaListe").GetValue("DataPath"));
				string path = null;
				// Main runs its own message loop and returns only when its window closes, so a
				// timer ticking inside that loop reads the path the new window loaded from the
				// registry, then closes it.
				Timer t = new Timer();
				t.Tick += delegate
				{
					t.Stop();
					path = Application.OpenForms[0].Controls.Find("TbDataPath", true)[0].Text;
					Application.OpenForms[0].Close();
				};
				t.Start();
				// Main is private and static, so it is invoked by reflection; this call blocks
				// until the timer closes the window.
				typeof(Form1).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
				Assert.Equal(@"\Carte\data", path);
			}
		}

		[Fact]
		public void Browse_OkPutsChosenDevicePath_AnnulerLeavesIt()
		{
			using (App a = new App(false))
			{
				TextBox path = a.Get<TextBox>("TbDataPath");
				path.Text = @"\Ailleurs";
				// Armed before the click because ShowDialog blocks Click; Annuler returns Cancel,
				// so the typed path must survive.
				App.OnModal(f => ((Button)f.Controls.Find("BtAnnuler", true)[0]).PerformClick());
				a.Click("BtOpenBrowser");
				Assert.Equal(@"\Ailleurs", path.Text);
				App.OnModal(delegate(Form f)
				{
					TreeView tv = (TreeView)f.Controls.Find("TvDossiers", true)[0];
					// Each Expand raises BeforeExpand, which swaps the blank placeholder for the
					// real subfolders; the seeded device has one folder at each level, so Nodes[0]
					// walks down to data.
					TreeNode n = tv.Nodes[0];
					Assert.Equal("Storage", n.Text);
					foreach (string name in new string[] { "Program Files", "TaFeTaListe", "data" })
					{
						n.Expand();
						n = n.Nodes[0];
						Assert.Equal(name, n.Text);
					}
					// Selecting sets Browser.Path to a backslash plus FullPath, \Storage\Program
					// Files\TaFeTaListe\data, which equals App.DataPath.
					tv.SelectedNode = n;
					((Button)f.Controls.Find("BtOk", true)[0]).PerformClick();
				});
				a.Click("BtOpenBrowser");
				Assert.Equal(App.DataPath, path.Text);
				// Connecting on the chosen path must find the seeded list.
				a.Click("BtConnect");
				Assert.Equal(1, a.Get<ComboBox>("CbListe").Items.Count);
			}
		}

		[Fact]
		public void Connect_ReadsParametersModelAndLists()
		{
			using (App a = new App())
			{
				// With the seeded data, the first progress bar ends at 4 and the combo boxes hold
				// the 3 seeded categories and the single list.
				Assert.Equal(4, a.Get<ProgressBar>("progressBar1").Value);
				Assert.Equal(3, a.Get<ComboBox>("CbCategorie").Items.Count);
				ComboBox cb = a.Get<ComboBox>("CbListe");
				Assert.Equal(1, cb.Items.Count);
				// The star marks the default list, as the new-list test also shows for a list that
				// becomes default.
				Assert.Equal("*Marché - 01/12/26 - Courses de la semaine", cb.SelectedItem.ToString());
				// Connecting is what enables the editing groups and the list buttons.
				Assert.True(a.Get<GroupBox>("GbCateg").Enabled && a.Get<GroupBox>("GbMAJ").Enabled);
				Assert.True(a.Get<Button>("BtAddListe").Enabled && a.Get<Button>("BtDeleteListe").Enabled && a.Get<Button>("BtStats").Enabled);
			}
		}

		[Fact]
		public void ChooseList_BuildsTreeWithCheckedProductsAndCategoryStates()
		{
			using (App a = new App(false))
			{
				// Before connecting, a liste row for product 5 is appended by replacing the
				// closing tag, so Boissons becomes fully checked.
				File.WriteAllText(Path.Combine(a.Data, "20261201093000.xml"), a.Read("20261201093000.xml").Replace("</DsListe>",
					"<liste><id_produit>5</id_produit><qte>1</qte><prix>1</prix><type_prix>1</type_prix></liste></DsListe>"));
				a.Click("BtConnect");
				Assert.Equal("Liste : Marché", a.Form.Text);
				Assert.Equal(3, a.Get<TreeView>("treeView1").Nodes.Count);
				Assert.True(a.Node("Pommes").Checked);
				Assert.Equal(1, a.Node("Pommes").ImageIndex);
				Assert.False(a.Node("Bananes").Checked);
				// ImageIndex reads here as 1 for a fully checked category, 0 for none checked and
				// 2 for some: Fruits has Pommes checked but not Bananes.
				Assert.Equal(2, a.Node("Fruits").ImageIndex);
				Assert.Equal(1, a.Node("Boissons").ImageIndex);
				Assert.True(a.Node("Boissons").Checked);
				Assert.Equal(0, a.Node("Légumes").ImageIndex);
			}
		}

		[Fact]
		public void SelectNode_FillsCategoryOrProductEditors()
		{
			using (App a = new App())
			{
				// A category node fills only the category editor and leaves the product and
				// selection groups disabled.
				a.Select("Fruits");
				Assert.Equal("Fruits", a.Get<TextBox>("TbCategorie").Text);
				Assert.False(a.Get<GroupBox>("GbProduit").Enabled || a.Get<GroupBox>("GbSelection").Enabled);
				a.Select("Pommes");
				Assert.Equal("Pommes", a.Get<TextBox>("TbProduit").Text);
				// Default quantity and price come from the model's product row, while NumQte shows
				// the quantity stored in the list row (6).
				Assert.Equal(6, a.Get<NumericUpDown>("NumQteDefaut").Value);
				Assert.Equal(0.5m, a.Get<NumericUpDown>("NumPrixDefaut").Value);
				Assert.True(a.Get<GroupBox>("GbProduit").Enabled && a.Get<GroupBox>("GbSelection").Enabled);
				Assert.Equal(6, a.Get<NumericUpDown>("NumQte").Value);
				// Bananes is not in the list, so the selection group stays disabled;
				// RbGlobalDefaut checked matches price type 1, as the product test writes it.
				a.Select("Bananes");
				Assert.True(a.Get<RadioButton>("RbGlobalDefaut").Checked);
				Assert.False(a.Get<GroupBox>("GbSelection").Enabled);
			}
		}

		[Fact]
		public void CheckIcon_AddsOrRemovesListRowsAndParentFollows()
		{
			using (App a = new App())
			{
				// Child nodes must be shown for their Bounds to place ClickIcon's point.
				a.Get<TreeView>("treeView1").ExpandAll();
				ClickIcon(a, a.Node("Bananes"));
				// Checking Bananes adds the row {id 2, qte 1, prix 2, type_prix 1}, and Fruits
				// turns fully checked.
				Assert.Equal(new object[] { 2, 1, 2f, 1 }, Liste(a).Rows.Find(2).ItemArray);
				Assert.Equal(1, a.Node("Fruits").ImageIndex);
				ClickIcon(a, a.Node("Bananes"));
				Assert.Null(Liste(a).Rows.Find(2));
				Assert.Equal(2, a.Node("Fruits").ImageIndex);
				// Row 1's quantity is changed first to prove that checking the whole category adds
				// only the missing rows and keeps existing ones untouched.
				Liste(a).Rows.Find(1)["qte"] = 9;
				ClickIcon(a, a.Node("Fruits"));
				Assert.Equal(9, Liste(a).Rows.Find(1)["qte"]);
				Assert.NotNull(Liste(a).Rows.Find(2));
				Assert.True(a.Node("Bananes").Checked);
				Assert.Equal(1, a.Node("Fruits").ImageIndex);
				// A second click on a fully checked category removes the rows of all its products,
				// which here empties the list.
				ClickIcon(a, a.Node("Fruits"));
				Assert.Equal(0, Liste(a).Rows.Count);
				Assert.False(a.Node("Pommes").Checked);
				Assert.Equal(0, a.Node("Fruits").ImageIndex);
				// Merely moving the selection across categories must not recreate any row.
				a.Select("Légumes");
				a.Select("Fruits");
				Assert.Equal(0, Liste(a).Rows.Count);
			}
		}

		[Fact]
		public void Categories_AddRenameUndoAndDeleteAfterYes()
		{
			using (App a = new App())
			{
				// Tools.dsModel is static and holds the model that BtConnect loaded.
				DataTable cat = Tools.dsModel.Tables["categorie"];
				a.Click("BtAjoutCateg");
				Assert.Equal("*Nouvelle catégorie", a.Get<TreeView>("treeView1").SelectedNode.Text);
				a.Get<TextBox>("TbCategorie").Text = "Épicerie";
				a.Click("BtValiderCateg");
				Assert.NotNull(a.Node("Épicerie"));
				// The new category takes id 4, after the 3 seeded ones.
				Assert.Equal("Épicerie", cat.Rows.Find(4)["lib_categorie"]);
				a.Click("BtAjoutCateg");
				a.Get<TextBox>("TbCategorie").Text = "Autre";
				// Undo brings back the last validated text and disables validation.
				a.Click("BtUndoCateg");
				Assert.Equal("*Nouvelle catégorie", a.Get<TextBox>("TbCategorie").Text);
				Assert.False(a.Get<Button>("BtValiderCateg").Enabled);
				a.Select("Fruits");
				// Answer must be armed before the click, since the confirmation box blocks it; No
				// leaves everything in place.
				App.Answer("No");
				a.Click("BtSupprimerCateg");
				Assert.NotNull(a.Node("Fruits"));
				App.Answer("Yes");
				// Yes removes the category and its products from the tree, from the model and from
				// the list.
				a.Click("BtSupprimerCateg");
				Assert.Null(a.Node("Fruits"));
				Assert.Null(a.Node("Pommes"));
				Assert.Null(Tools.dsModel.Tables["produit"].Rows.Find(1));
				Assert.Null(Liste(a).Rows.Find(1));
			}
		}

		[Fact]
		public void Products_AddEditUndoAndDeleteAfterYes()
		{
			using (App a = new App())
			{
				DataTable prod = Tools.dsModel.Tables["produit"];
				a.Select("Pommes");
				// Adding while Pommes is selected creates product 6 in Pommes' category 1, with
				// default values.
				a.Click("BtAjoutProduit");
				DataRow dr = prod.Rows.Find(6);
				// ItemArray order is id, category id, label, default quantity, default price,
				// price type.
				Assert.Equal(new object[] { 6, 1, "*Nouveau produit", 1, 0f, 0 }, dr.ItemArray);
				Assert.Equal("*Nouveau produit", a.Get<TreeView>("treeView1").SelectedNode.Text);
				// Changing category and then validating moves the node under Légumes (category 2);
				// RbGlobalDefaut stores price type 1.
				a.Get<ComboBox>("CbCategorie").SelectedValue = 2;
				a.Get<TextBox>("TbProduit").Text = "Navets";
				a.Get<NumericUpDown>("NumQteDefaut").Value = 4;
				a.Get<NumericUpDown>("NumPrixDefaut").Value = 1.5m;
				a.Get<RadioButton>("RbGlobalDefaut").Checked = true;
				a.Click("BtValiderProduit");
				Assert.Equal(new object[] { 6, 2, "Navets", 4, 1.5f, 1 }, dr.ItemArray);
				Assert.Equal("Légumes", a.Node("Navets").Parent.Text);
				a.Get<TextBox>("TbProduit").Focus();
				a.Get<TextBox>("TbProduit").Text = "Raves";
				// Undo brings back the validated label, not the typed one.
				a.Click("BtUndoProduit");
				Assert.Equal("Navets", a.Get<TextBox>("TbProduit").Text);
				App.Answer("No");
				a.Click("BtSupprimerProduit");
				Assert.NotNull(a.Node("Navets"));
				// The product is checked before deleting, so the deletion must also drop its list
				// row.
				ClickIcon(a, a.Node("Navets"));
				Assert.NotNull(Liste(a).Rows.Find(6));
				App.Answer("Yes");
				a.Click("BtSupprimerProduit");
				Assert.Null(a.Node("Navets"));
				Assert.Null(prod.Rows.Find(6));
				Assert.Null(Liste(a).Rows.Find(6));
			}
		}

		[Fact]
		public void Selection_LeavingTheGroupWritesTheListRow()
		{
			using (App a = new App())
			{
				a.Select("Pommes");
				NumericUpDown qte = a.Get<NumericUpDown>("NumQte");
				// Each control takes focus before its change, and the tree takes focus at the end
				// so the group loses it, which writes the row; DoEvents lets the focus events run.
				qte.Focus();
				qte.Value = 3;
				a.Get<NumericUpDown>("NumPrix").Focus();
				a.Get<NumericUpDown>("NumPrix").Value = 2.5m;
				a.Get<RadioButton>("RbGlobal").Focus();
				a.Get<RadioButton>("RbGlobal").Checked = true;
				a.Get<TreeView>("treeView1").Focus();
				Application.DoEvents();
				// Row 1 becomes {id 1, qte 3, prix 2.5, type_prix 1}: RbGlobal checked stores type
				// 1.
				Assert.Equal(new object[] { 1, 3, 2.5f, 1 }, Liste(a).Rows.Find(1).ItemArray);
			}
		}

		[Fact]
		public void Update_WritesModelAndListAndMakesListDefault()
		{
			using (App a = new App(false))
			{
				// Adds a second list (id 2) on model Fete, with a copy of the first list's file as
				// its own file and a minimal Fete.xml.
				DataSet p = App.Parametres(a.Data);
				p.Tables["DataSetListe"].Rows.Add("2", "Fête", "20261202100000", "Fete");
				p.Tables["DataSetModel"].Rows.Add("Fete", "Fête du village", "Fete.xml");
				p.WriteXml(Path.Combine(a.Data, "DSParametres.xml"));
				File.Copy(Path.Combine(a.Data, "20261201093000.xml"), Path.Combine(a.Data, "20261202100000.xml"));
				File.WriteAllText(Path.Combine(a.Data, "Fete.xml"), "<DSModel />");
				a.Click("BtConnect");
				// Index 1 is the added list.
				a.Get<ComboBox>("CbListe").SelectedIndex = 1;
				a.Select("Fruits");
				a.Get<TextBox>("TbCategorie").Focus();
				a.Get<TextBox>("TbCategorie").Text = "Fruits frais";
				a.Click("BtValiderCateg");
				a.Get<TreeView>("treeView1").ExpandAll();
				ClickIcon(a, a.Node("Eau"));
				// button1 writes the update to the device.
				a.Click("button1");
				// The renamed category lands in Courses.xml while Fete.xml stays as seeded, and
				// product 5 is saved only into the selected list's file.
				Assert.Contains("<lib_categorie>Fruits frais</lib_categorie>", a.Read("Courses.xml"));
				Assert.Equal("<DSModel />", a.Read("Fete.xml"));
				Assert.Contains("<id_produit>5</id_produit>", a.Read("20261202100000.xml"));
				Assert.DoesNotContain("<id_produit>5</id_produit>", a.Read("20261201093000.xml"));
				// The updated list becomes the default.
				Assert.Equal("2", App.Parametre(a.Data, "DefautXML"));
				Assert.Equal(3, a.Get<ProgressBar>("progressBar2").Value);
			}
		}

		[Fact]
		public void NewList_WritesFileAndRowAndSelectsIt()
		{
			using (App a = new App())
			{
				// The new-list dialog is modal, so the timer fills its fields and clicks TbOk.
				App.OnModal(delegate(Form f)
				{
					f.Controls.Find("TbNomListe", true)[0].Text = "Fête";
					((ComboBox)f.Controls.Find("CbModel", true)[0]).SelectedIndex = 0;
					((Button)f.Controls.Find("TbOk", true)[0]).PerformClick();
				});
				// The file name is a yyyyMMddHHmmss timestamp; fixed-width digit strings compare
				// like numbers, so InRange between timestamps taken before and after the click
				// bounds the creation time.
				string before = DateTime.Now.ToString("yyyyMMddHHmmss");
				a.Click("BtAddListe");
				DataRow dr = App.Parametres(a.Data).Tables["DataSetListe"].Select("name = 'Fête'")[0];
				Assert.Equal("Courses", dr["model"]);
				Assert.InRange(dr["file"].ToString(), before, DateTime.Now.ToString("yyyyMMddHHmmss"));
				Assert.True(File.Exists(Path.Combine(a.Data, dr["file"] + ".xml")));
				// The new list becomes the default and shows selected and starred in the combo box
				// and the title.
				Assert.Equal(dr["id_DataSetListe"], App.Parametre(a.Data, "DefautXML"));
				ComboBox cb = a.Get<ComboBox>("CbListe");
				Assert.Equal(2, cb.Items.Count);
				Assert.StartsWith("*Fête", cb.SelectedItem.ToString());
				Assert.Equal("Liste : Fête", a.Form.Text);
			}
		}

		[Fact]
		public void DeleteList_AfterYesOnlyRemovesFileAndRow()
		{
			using (App a = new App())
			{
				string file = Path.Combine(a.Data, "20261201093000.xml");
				// No must leave both the file and the combo entry.
				App.Answer("No");
				a.Click("BtDeleteListe");
				Assert.True(File.Exists(file));
				Assert.Single(a.Get<ComboBox>("CbListe").Items);
				App.Answer("Yes");
				a.Click("BtDeleteListe");
				Assert.False(File.Exists(file));
				Assert.Empty(a.Get<ComboBox>("CbListe").Items);
				// A click on the tree with no list loaded must not throw; an exception from the
				// handler would come back wrapped in a TargetInvocationException and fail the
				// test.
				App.Call(a.Form, "treeView1_MouseUp", a.Get<TreeView>("treeView1"), new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				// The device parameters keep no list row, and DefautXML falls back to 0.
				Assert.DoesNotContain("<DataSetListe>", a.Read("DSParametres.xml"));
				Assert.Equal("0", App.Parametre(a.Data, "DefautXML"));
			}
		}

		[Fact]
		public void Statistics_CalcReadsEveryListAndShowsTotal()
		{
			using (App a = new App())
			{
				// The stats window is not modal, so Click returns and the window is found among
				// the open forms.
				a.Click("BtStats");
				stats s = null;
				foreach (Form f in Application.OpenForms)
				{
					if (f is stats) s = (stats)f;
				}
				Control chart = s.Controls.Find("pictureBox1", true)[0];
				// The chart must fit inside the client area.
				Assert.True(chart.Bottom <= s.ClientSize.Height);
				((Button)s.Controls.Find("button1", true)[0]).PerformClick();
				chart.Refresh();
				// One table per list read, and the single seeded list totals 3.
				Assert.Single(s.DsListes.Tables);
				Assert.Equal(string.Format("Total : {0:C}", 3f), s.Controls.Find("LbSum", true)[0].Text);
				using (Bitmap b = new Bitmap(chart.Width, chart.Height))
				using (Graphics g = Graphics.FromImage(b))
				{
					// Calls the Paint handler onto a bitmap so pixels can be read; the pixel 10 px
					// above the bottom centre must be black.
					App.Call(s, "pictureBox1_Paint", chart, new PaintEventArgs(g, new Rectangle(0, 0, 20, 20)));
					Assert.Equal(Color.Black.ToArgb(), b.GetPixel(chart.Width / 2, chart.Height - 10).ToArgb());
				}
				s.Close();
			}
		}

		[Fact]
		public void About_ShowsSplashAndHandsMailtoToTheMailClient()
		{
			// The stubs folder goes first on PATH, joined with ':', so a mail client program there
			// is found before any other when the link opens.
			string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
			Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
			using (App a = new App(false))
			{
				LinkLabel link = null;
				App.OnModal(delegate(Form f)
				{
					Assert.IsType<Splash>(f);
					link = (LinkLabel)f.Controls.Find("linkLabel2", true)[0];
					// The link handler is called directly with null event args, and must mark the
					// link visited.
					App.Call(f, "linkLabel2_LinkClicked", link, null);
					f.Close();
				});
				a.Click("button3");
				Assert.True(link.LinkVisited);
			}
		}

		[Fact]
		public void Exit_ClosesTheMainWindow()
		{
			using (App a = new App(false))
			{
				// button2 closes the main window, which leaves it hidden.
				a.Click("button2");
				Assert.False(a.Form.Visible);
			}
		}
	}
}
