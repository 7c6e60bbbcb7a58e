/*
 * Exercises Tools' static helpers directly, without Form1. Load seeds a device folder and loads
 * the parameters and the Courses model from its local path, then points Tools at the device path,
 * so later saves land in the same files. dsParametres, dsModel and the data directory are static
 * and shared, so each test that needs data calls Load first, which resets both datasets; tests in
 * this assembly run one at a time. The other tests check tag fields, row lookups, parameter
 * defaults, list files, currency parsing, product sorting and stats sums on small tables.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TaFeTaListeRC.Tests
{
	/// <summary>
	/// Tools' public calls, and the rules underneath Form1's tasks.
	/// </summary>
	public class ToolsTests
	{
		/// <summary>
		/// Loads the seeded parameters and model from a new device folder, whose device path
		/// becomes the data directory.
		/// </summary>
		private static string Load()
		{
			string data = App.NewDevice();
			// The local folder, with a trailing '/', serves as the data directory for loading.
			Tools.SetDataDirectory(data + "/");
			// Reset drops the tables and schema left by earlier tests, so loading starts empty.
			Tools.dsParametres.Reset();
			Tools.dsModel.Reset();
			Tools.LoadParametres(false);
			Tools.LoadModel("Courses", false);
			// Switches back to the device path, which maps to the same folder.
			Tools.SetDataDirectory(App.DataPath);
			return data;
		}

		[Fact]
		public void LocalFiles_LoadAndSaveParametersModelAndLists()
		{
			string data = Load() + "/";
			Tools.SetDataDirectory(data);
			Assert.Equal("Courses de la semaine", Tools.GetModelLib("Courses"));
			// The seeded model holds 5 products.
			Assert.Equal(5, Tools.dsModel.Tables["produit"].Rows.Count);
			Tools.dsModel.Tables["categorie"].Rows.Find(1)["lib_categorie"] = "Agrumes";
			Tools.SaveModel();
			Assert.Contains("<lib_categorie>Agrumes</lib_categorie>", File.ReadAllText(data + "Courses.xml"));
			// List files are named by their timestamp, without extension.
			DataSet l = Tools.LoadListe("20261201093000");
			Assert.Equal(6, l.Tables["liste"].Rows.Find(1)["qte"]);
			Assert.True(Tools.SaveListe(l, "copie"));
			Assert.Equal(6, Tools.LoadListe("copie").Tables["liste"].Rows.Find(1)["qte"]);
			// An empty name or a null dataset is refused: LoadListe gives null and SaveListe
			// false.
			Assert.Null(Tools.LoadListe(""));
			Assert.False(Tools.SaveListe(l, ""));
			Assert.False(Tools.SaveListe(null, "vide"));
			string box = null;
			// A missing file shows a message box; the timer captures its last control's text plus
			// its title, then closes it.
			App.OnModal(delegate(Form f) { box = f.Controls[f.Controls.Count - 1].Text + f.Text; f.Close(); });
			Assert.Null(Tools.LoadListe("absente"));
			Assert.Contains("Erreur", box);
			// GetDirectory gives the program folder without its trailing '/'.
			Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), Tools.GetDirectory());
		}

		[Fact]
		public void Tags_ReadAndWriteTheirFields()
		{
			TreeNode tn = new TreeNode("Poireaux");
			// Tags hold '|'-separated fields; FindRow and FindRowCat below read field 0 as the
			// category id and field 1 as the product id.
			tn.Tag = "2|4";
			Assert.Equal("2", Tools.GetTagValue(tn, 0));
			Assert.Equal("4", Tools.GetTagValue(tn, 1));
			// An index past the fields throws, since '2|4' has only 2 fields.
			Assert.Throws<IndexOutOfRangeException>(() => Tools.GetTagValue(tn, 2));
			Tools.SetTagValue(tn, 1, "5");
			Assert.Equal("2", Tools.GetTagValue(tn, 0));
			Assert.Equal("5", Tools.GetTagValue(tn, 1));
		}

		[Fact]
		public void FindRow_ByIdOrByTheNodesTag()
		{
			Load();
			TreeNode tn = new TreeNode();
			tn.Tag = "2|4";
			// Tag '2|4' resolves to product 4 and category 2, and an unknown id gives null.
			Assert.Equal("Poireaux", Tools.FindRow(Tools.dsModel.Tables["produit"], tn)["lib_produit"]);
			Assert.Equal("Légumes", Tools.FindRowCat(Tools.dsModel.Tables["categorie"], tn)["lib_categorie"]);
			Assert.Null(Tools.FindRow(Tools.dsModel.Tables["produit"], 99));
		}

		[Fact]
		public void Parametres_UnknownIsEmpty_SetAddsThenUpdatesAndSaves()
		{
			string data = Load();
			DataTable t = Tools.dsParametres.Tables["parametres"];
			int count = t.Rows.Count;
			// An unknown parameter reads as ''; the first Set adds a row and saves it to the
			// device file, the second updates that same row.
			Assert.Equal("", Tools.GetParametre("Couleur"));
			Tools.SetParametre("Couleur", "bleu");
			Assert.Equal(count + 1, t.Rows.Count);
			Assert.Equal("bleu", App.Parametre(data, "Couleur"));
			Tools.SetParametre("Couleur", "vert");
			Assert.Equal(count + 1, t.Rows.Count);
			Assert.Equal("vert", Tools.GetParametre("Couleur"));
			Assert.Equal("vert", App.Parametre(data, "Couleur"));
		}

		[Fact]
		public void ReadOptions_GivesDefaultsForUnsetValues()
		{
			Load();
			// DefautQte fills the fourth option; with no parameter rows at all, every option takes
			// its default.
			Tools.dsParametres.Tables["parametres"].Rows.Find("DefautQte")["value"] = "5";
			Assert.Equal(new string[] { "True", "True", "False", "5", "0", "0" }, Tools.ReadOptions());
			Tools.dsParametres.Tables["parametres"].Clear();
			Assert.Equal(new string[] { "True", "True", "False", "1", "0", "0" }, Tools.ReadOptions());
		}

		[Fact]
		public void ModelAndDefaultList_FallBackWhenUnknownOrUnset()
		{
			Load();
			DataTable t = Tools.dsParametres.Tables["parametres"];
			t.Rows.Find("DefautModel")["value"] = "Autre";
			// List 1's model is read from its row; an unknown list id falls back to the
			// DefautModel parameter.
			Assert.Equal("Courses", Tools.GetListeModel(1));
			Assert.Equal("Autre", Tools.GetListeModel(99));
			Assert.Equal(1, Tools.GetDefautIdListe());
			// A non-numeric or deleted DefautXML gives 0.
			t.Rows.Find("DefautXML")["value"] = "abc";
			Assert.Equal(0, Tools.GetDefautIdListe());
			t.Rows.Find("DefautXML").Delete();
			Assert.Equal(0, Tools.GetDefautIdListe());
		}

		[Fact]
		public void Lists_CreateRenameAndDelete()
		{
			string data = Load();
			string before = DateTime.Now.ToString("yyyyMMddHHmmss");
			// One seeded list has id 1, so the new list gets 2, with a fresh timestamp-named list
			// file.
			int id = Tools.CreateListe("Fête", "Courses");
			Assert.Equal(2, id);
			string file = Tools.GetXmlFile(id);
			Assert.InRange(file, before, DateTime.Now.ToString("yyyyMMddHHmmss"));
			Assert.Contains("DsListe", File.ReadAllText(Path.Combine(data, file + ".xml")));
			Tools.Renommerliste(id, "Noël");
			Assert.Equal("Noël", Tools.GetListeLib(id));
			// Deleting removes the file and the row but leaves DefautXML at 1, the remaining list.
			Tools.DeleteListe(id);
			Assert.False(File.Exists(Path.Combine(data, file + ".xml")));
			Assert.Null(Tools.FindListeRow(id));
			Assert.Equal("1", App.Parametre(data, "DefautXML"));
			Assert.DoesNotContain("Noël", File.ReadAllText(Path.Combine(data, "DSParametres.xml")));
			// A list whose file is named DataSetListe is kept, file and row both.
			Tools.FindListeRow(1)["file"] = "DataSetListe";
			File.WriteAllText(Path.Combine(data, "DataSetListe.xml"), "");
			Tools.DeleteListe(1);
			Assert.True(File.Exists(Path.Combine(data, "DataSetListe.xml")));
			Assert.NotNull(Tools.FindListeRow(1));
		}

		[Fact]
		public void Currency_WithOrWithoutSymbolAndBadInput()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// fr-FR gives a comma decimal separator and the euro sign; the old culture is restored
			// in finally because it is set per thread and would carry into later tests on this
			// thread.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
			try
			{
				Assert.True(Tools.IsCurrency("12,50 €"));
				Assert.Equal(12.5f, Tools.StrToCurrency("12,50 €"));
				Assert.True(Tools.IsCurrency("12,50"));
				Assert.Equal(12.5f, Tools.StrToCurrency("12,50"));
				Assert.False(Tools.IsCurrency("douze"));
				// Unparseable text gives 0.
				Assert.Equal(0f, Tools.StrToCurrency("douze"));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void Products_SortByLabelIgnoringCase()
		{
			DataTable t = new DataTable();
			t.Columns.Add("lib_produit");
			DataRow[] rows = { t.Rows.Add("navets"), t.Rows.Add("Abricots"), t.Rows.Add("bananes") };
			Array.Sort(rows, new myReverserClass());
			Assert.Equal(new object[] { "Abricots", "bananes", "navets" }, Array.ConvertAll(rows, r => r[0]));
		}

		[Fact]
		public void Statistics_SumUnitPriceTimesQuantityAndGlobalPriceAsIs()
		{
			DataTable t = new DataTable();
			t.Columns.Add("qte", typeof(int));
			t.Columns.Add("prix", typeof(float));
			t.Columns.Add("type_prix", typeof(int));
			t.Rows.Add(3, 2f, 0);
			t.Rows.Add(5, 4f, 1);
			using (stats s = new stats())
			{
				// GetSum is private, so it is called by reflection; type 0 multiplies price by
				// quantity and type 1 adds the price as is: 3 × 2 + 4 = 10.
				Assert.Equal(10f, App.Call(s, "GetSum", t));
			}
		}
	}
}
