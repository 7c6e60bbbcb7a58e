/*
 * Static helpers shared by the forms, holding process-wide state in two DataSets: dsParametres for
 * settings, lists and models, and dsModel for the current model's categories and products.
 * LoadParametres must run before anything reads dsParametres. LoadModel records the model name
 * that SaveModel later writes back to. ReadXml and WriteXml calls join the data directory and file
 * name with no separator, while RAPI calls to the device insert a backslash. TreeNode tags hold
 * pipe-separated ids, with the category in field 0 and the product in field 1.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Globalization; 

using OpenNETCF.Desktop.Communication;

namespace TaFeTaListeRC
{
	/// <summary>
	/// Description résumée de Tools.
	/// </summary>
	/// 

	public class Tools
	{
		public static DataSet dsModel= new DataSet();
		public static DataSet dsParametres= new DataSet();
		private static string _DataDirectory;
		private static string _ModelName = "";

		/// <summary>
		/// An index past the last field throws IndexOutOfRangeException.
		/// </summary>
		public static string GetTagValue(TreeNode tn, int index)
		{
			string [] splits = tn.Tag.ToString().Split('|') ;
			return splits[index];
		}

		/// <summary>
		/// Rebuilds the tag with '|' after every field; for example, "12|34" with index 1 set to
		/// "7" becomes "12|7|".
		/// </summary>
		public static void SetTagValue(TreeNode tn, int index, string val)
		{
			string [] splits = tn.Tag.ToString().Split('|') ;
			string tag=""; 
			splits[index] = val;
			foreach (string split in splits)
			{
				tag += split +"|" ; 
			}
			tn.Tag = tag;
		}
		/// <summary>
		/// Rows.Find requires a primary key on dt and returns null when no row has that id.
		/// </summary>
		public static DataRow FindRow(DataTable dt, int id)
		{
			// Find corresponding row in ds using ID
			return dt.Rows.Find(id);
		}

		public static DataRow FindRowCat (DataTable dt, TreeNode tn)
		{
			// Find corresponding category in ds using ID store in TreeNode tag
			string id_categorie = GetTagValue(tn, 0);
			
			// Int32.Parse throws when field 0 is not a number.
			return FindRow(dt, Int32.Parse(id_categorie)); 
		}
		public static DataRow FindRow (DataTable dt, TreeNode tn)
		{
			// Find corresponding product in ds using ID store in TreeNode tag
			string id_produit = GetTagValue(tn, 1);
			return FindRow(dt, Int32.Parse(id_produit)); 
		}

		/// <summary>
		/// A missing id gives an empty string, which ReadOptions treats as "use the default".
		/// </summary>
		public static string GetParametre(string id_param)
		{
			string results = "";
			DataRow dr = dsParametres.Tables["parametres"].Rows.Find(id_param); 
			if (dr != null)
			{
				results = dr["value"].ToString(); 
			}

			return results ;
		}

		/// <summary>
		/// Updates the row or inserts one, then pushes the whole of dsParametres to the device, so
		/// each call costs a RAPI connection.
		/// </summary>
		public static void SetParametre(string id_param, string value)
		{
			DataRow dr = dsParametres.Tables["parametres"].Rows.Find(id_param);
			if (dr != null)
			{
				dr["value"] = value;
			}
			else
			{
				dr = dsParametres.Tables["parametres"].NewRow();
				dr["id_param"] = id_param;
				dr["value"] = value;
				dsParametres.Tables["parametres"].Rows.Add(dr);
			}
			// AcceptChanges commits every pending change in dsParametres, not only this row.
			dsParametres.AcceptChanges();
			SaveParametres();
		}
		/// <summary>
		/// Looks only at direct children; a node with no children yields true, and the same holds
		/// for AllChildUnChecked.
		/// </summary>
		public static bool AllChildChecked(TreeNode tn)
		{
			foreach (TreeNode tn2 in tn.Nodes)
			{
				if (!tn2.Checked)
				{
					return false ;
				}
			}
			return true;
		}

		public static bool AllChildUnChecked(TreeNode tn)
		{
			foreach (TreeNode tn2 in tn.Nodes)
			{
				if (tn2.Checked)
				{
					return false ;
				}
			}
			return true;
		}

		public static string GetDirectory()
		{
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			// CodeBase is a URI, so it goes through Uri.LocalPath to become a file path.
			Uri myUri = new Uri(myAssembly.GetName().CodeBase);

			return (Path.GetDirectoryName(myUri.LocalPath));
		}

		public static void SetDataDirectory(string path)
		{
			// Stored in a static field; GetDataDirectory returns null until this has been called.
			_DataDirectory = path;
		}

		public static string GetDataDirectory()
		{
			return _DataDirectory;
		}

		/// <summary>
		/// Writes an empty list file built from DsListe.xsd to the device, naming it from the local
		/// time as yyyyMMddHHmmss, so two lists created in the same second get the same name. Then
		/// adds the list's row to DataSetListe and returns the id_DataSetListe value the table
		/// holds after Rows.Add. Nothing is saved to the parameters file here.
		/// </summary>
		public static int CreateListe(string ListeName, string ModelName)
		{
			// create a new XML file 
			DataSet ds; 
			string tmpXmlName = ""; 
			RAPI rapi = new RAPI();
			rapi.Connect(); 
			ds = new DataSet();
			rapi.ReadXmlShemaFromDevice(ref ds, Tools.GetDataDirectory() + "\\DsListe.xsd"); 
			tmpXmlName = DateTime.Now.ToString("yyyyMMddHHmmss");
			rapi.WriteXmlToDevice(ds , Tools.GetDataDirectory() + "\\" + tmpXmlName + ".xml");
			rapi.Disconnect(); 
			
			// Ajoute nouvelle liste aux paramètres
			DataRow dr = dsParametres.Tables["DataSetListe"].NewRow();
			dr["name"] = ListeName; 
			dr["file"] = tmpXmlName; 
			dr["model"] = ModelName; 

			dsParametres.Tables["DataSetListe"].Rows.Add(dr);

			return (int) dr["id_DataSetListe"] ; 

		}

		/// <summary>
		/// Returns the base name without an extension, or an empty string for an unknown id.
		/// </summary>
		public static string GetXmlFile(int id_DataSetListe)
		{
			string file = "";
			DataRow dr = dsParametres.Tables["DataSetListe"].Rows.Find(id_DataSetListe);
			if (dr != null)
			{
				file = dr["file"].ToString(); 
			}
			return file; 
		}

		public static string GetListeLib(int id_DataSetListe)
		{
			string results = "";
			DataRow dr = dsParametres.Tables["DataSetListe"].Rows.Find(id_DataSetListe);
			if (dr != null)
			{
				results = dr["name"].ToString(); 
			}
			return results; 
		}
		/// <summary>
		/// Unlike the neighbouring lookups, falls back to the DefautModel parameter when the id is
		/// unknown.
		/// </summary>
		public static string GetListeModel(int id_DataSetListe)
		{
			string results = "";
			DataRow dr = dsParametres.Tables["DataSetListe"].Rows.Find(id_DataSetListe);
			if (dr != null)
			{
				results = dr["model"].ToString(); 
			}
			else
			{
				results = GetParametre("DefautModel");
			}
			return results; 
		}

		public static string GetXMLModelFile(string ModelName)
		{
			string file = "";
			DataRow dr = dsParametres.Tables["DataSetModel"].Rows.Find(ModelName);
			if (dr != null)
			{
				file = dr["file"].ToString(); 
			}
			return file; 
		}

		public static string GetModelLib(string ModelName)
		{
			string lib = "";
			DataRow dr = dsParametres.Tables["DataSetModel"].Rows.Find(ModelName);
			if (dr != null)
			{
				lib = dr["lib"].ToString(); 
			}
			return lib; 
		}

		/// <summary>
		/// The name is recorded first, so SaveModel targets this model even if reading fails.
		/// FileExists shows a warning for each missing file and that step is skipped, which leaves
		/// the tables empty.
		/// </summary>
		public static void LoadModel( string ModelName, bool ViewCursor  )
		{
			string path = Tools.GetDataDirectory(); 
			_ModelName = ModelName;
			if (ViewCursor) {Cursor.Current = Cursors.WaitCursor; }

			if (Tools.FileExists(path + "DSModel.xsd"))
			{
				dsModel.ReadXmlSchema(path + "DSModel.xsd");
			}
			// Clearing first keeps the previous model's rows out, because ReadXml adds to existing
			// tables.
			dsModel.Tables["categorie"].Clear(); 
			dsModel.Tables["produit"].Clear();
			string XmlModel = Tools.GetXMLModelFile(ModelName); 
			if (Tools.FileExists(path + XmlModel))
			{
				dsModel.ReadXml(path + XmlModel); 
			}
			dsModel.Tables["categorie"].DefaultView.Sort = "lib_categorie"; 
			if (ViewCursor) { Cursor.Current = Cursors.Default; }
		}


		/// <summary>
		/// Schema first, then data, each skipped with a warning when its file is missing; ReadXml
		/// merges into whatever dsParametres already holds.
		/// </summary>
		public static void LoadParametres ( bool ViewCursor )
		{
			string path = Tools.GetDataDirectory(); 
			if (ViewCursor) { Cursor.Current = Cursors.WaitCursor; }
			// Load Parameters file
			if (Tools.FileExists(path + "DSParametres.xsd"))
			{
				dsParametres.ReadXmlSchema(path + "DSParametres.xsd");
			}
			if (Tools.FileExists(path + "DSParametres.xml"))
			{
				dsParametres.ReadXml(path + "DSParametres.xml");
			}

			if (ViewCursor) { Cursor.Current = Cursors.Default; }
		}

		/// <summary>
		/// Always writes to the device over RAPI, connecting and disconnecting on every call.
		/// </summary>
		public static void SaveParametres ()
		{	
			Cursor.Current = Cursors.WaitCursor;
			RAPI rapi = new RAPI(); 
			rapi.Connect(); 

			rapi.WriteXmlToDevice(dsParametres, Tools.GetDataDirectory() +"\\DSParametres.xml") ;

			rapi.Disconnect(); 

			Cursor.Current = Cursors.Default;

		}

		/// <summary>
		/// Writes dsModel to the file of the model last passed to LoadModel, looked up through
		/// GetXMLModelFile.
		/// </summary>
		public static void SaveModel ()
		{
			Cursor.Current = Cursors.WaitCursor;
			dsModel.WriteXml(GetDataDirectory() + GetXMLModelFile(GetModelName())); 
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Besides testing, shows a modal warning for a missing file, so every failed check stops
		/// the user.
		/// </summary>
		public static bool FileExists(string FileName)
		{
			if(! System.IO.File.Exists(FileName))
			{
				MessageBox.Show("Impossible de trouver le fichier : " + FileName ,"Erreur" , MessageBoxButtons.OK , MessageBoxIcon.Warning , MessageBoxDefaultButton.Button1 );
				return false; 
			}

			return true;
		}

		/// <summary>
		/// Returns null for an empty name or a missing file, so the result must be checked.
		/// </summary>
		public static DataSet LoadListe(string xml)
		{
			DataSet ds = null;
			Cursor.Current = Cursors.WaitCursor;

			if (xml!="")
			{
				string fullpath = GetDataDirectory() + xml +".xml"; 
				if (FileExists(fullpath ))
				{
					ds = new DataSet();
					ds.ReadXmlSchema(GetDataDirectory() + "DsListe.xsd"); 
					ds.ReadXml(fullpath); 
				}
			}

			Cursor.Current = Cursors.Default;
			return ds;
		}

		/// <summary>
		/// Returns false without writing when the name is empty or ds is null.
		/// </summary>
		public static bool SaveListe(DataSet ds, string xml)
		{
			bool results = false; 
			Cursor.Current = Cursors.WaitCursor;

			if (xml!="" && ds!=null)
			{
				ds.WriteXml(GetDataDirectory() + xml +".xml");
				results = true;
			}


			Cursor.Current = Cursors.Default;
			return results;
		}

		/// <summary>
		/// Fixed order: parameters 1, 2 and 3, then the default quantity, price and price type; any
		/// empty value is replaced by the default below.
		/// </summary>
		public static string [] ReadOptions()
		{
			string[] results = new string[6];
			results[0] = GetParametre("1");
			results[1] = GetParametre("2");
			results[2] = GetParametre("3"); 
			results[3] = GetParametre("DefautQte"); 
			results[4] = GetParametre("DefautPrix"); 
			results[5] = GetParametre("DefautTypePrix"); 

			// default value if empty
			if (results[0] == "") { results[0] = "True"; } 
			if (results[1] == "") { results[1] = "True"; } 
			if (results[2] == "") { results[2] = "False"; } 
			if (results[3] == "") { results[3] = "1"; } 
			if (results[4] == "") { results[4] = "0"; } 
			if (results[5] == "") { results[5] = "0"; }

			return results ; 
		}

		public static string GetModelName()
		{
			// The model last read by LoadModel, which SaveModel writes back.
			return _ModelName;
		}

		public static void DeleteListe(int id_DataSetListe)
		{
			string XmlFile = Tools.GetXmlFile(id_DataSetListe);
			// A list whose file name is DataSetListe is left untouched.
			if (XmlFile != "DataSetListe")
			{
				// delete file
				RAPI rapi = new RAPI();
				rapi.Connect(); 

				rapi.DeleteDeviceFile(Tools.GetDataDirectory() + "\\" + XmlFile +".xml" );
				rapi.Disconnect(); 
				// erase label
				DataRow dr = FindListeRow( id_DataSetListe );
				if (dr!=null ) 
				{
					// AcceptChanges after Delete removes the row for good, so the save below
					// writes the parameters without it. It is called on the table: a row just read
					// is still Added, and Delete has already taken it out.
					dr.Delete ();
					dr.Table.AcceptChanges(); 
					SaveParametres (); 
				}
				// Deleting the default list leaves no default. 0 is also what GetDefautIdListe
				// returns when the stored value is missing or not a number.
				if (GetDefautIdListe() == id_DataSetListe)
				{
					SetDefautIdListe(0); 
				}
			}
		}

		/// <summary>
		/// Changes only the in-memory row; nothing is saved here.
		/// </summary>
		public static void Renommerliste(int id_DataSetListe, string NewName)
		{
			DataRow dr = FindListeRow( id_DataSetListe );
			if (dr!=null ) 
			{
				dr["name"] = NewName; 
			}
		}

		public static DataRow FindListeRow (int id_DataSetListe)
		{
			DataRow dr = Tools.dsParametres.Tables["DataSetListe"].Rows.Find(id_DataSetListe); 
			return dr ;
		}

		public static int GetDefautIdListe()
		{
			try
			{
				return Int32.Parse(Tools.GetParametre("DefautXML"));
			}
			catch { return 0 ;}
		}

		public static void SetDefautIdListe (int id)
		{
			Tools.SetParametre("DefautXML",  id.ToString() );
		}

		/// <summary>
		/// If the trimmed text ends with the culture's currency symbol, Remove cuts one character
		/// at that symbol's last position, then the text is parsed as a Single. Any exception,
		/// including one caused by a null s, yields false.
		/// </summary>
		public static bool IsCurrency(string s)
		{
			bool results = true;
			try
			{
				if ( s.TrimEnd(null).EndsWith(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol) )
				{
					Single.Parse(s.Remove(s.LastIndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol),1),NumberStyles.Currency ,CultureInfo.CurrentCulture);
				}
				else
				{
					Single.Parse(s, NumberStyles.Currency ,CultureInfo.CurrentCulture);
				}
			}
			catch {results = false ;}
			return results ;
		}
		/// <summary>
		/// Parses the same way as IsCurrency but returns the value, or 0 on failure, so "0" and
		/// unparsable text look the same.
		/// </summary>
		public static float StrToCurrency(string s)
		{
			try
			{
				if ( s.TrimEnd(null).EndsWith(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol) )
				{
					return Single.Parse(s.Remove(s.LastIndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol),1), NumberStyles.Currency ,CultureInfo.CurrentCulture);
				}
				else
				{
					return Single.Parse(s, NumberStyles.Currency ,CultureInfo.CurrentCulture);
				}
			}
			catch {return  0;}
		}
	}
}
