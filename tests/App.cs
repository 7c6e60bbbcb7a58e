using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TaFeTaListeRC.Tests
{
	/// <summary>
	/// Form1 started as Main starts it, on a stand-in device folder seeded from data/.
	/// </summary>
	public class App : IDisposable
	{
		public const string DataPath = @"\Storage\Program Files\TaFeTaListe\data";
		public readonly string Data = NewDevice();
		public readonly Form1 Form;
		private static Exception failed;
		private static Timer pending;

		static App()
		{
			Application.ThreadException += delegate(object s, System.Threading.ThreadExceptionEventArgs e) { failed = e.Exception; };
		}

		public App(bool connect = true)
		{
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\TaFeTaListe", false);
			Form = new Form1();
			Form.Show();
			Application.DoEvents();
			if (connect)
			{
				Click("BtConnect");
			}
		}

		/// <summary>
		/// A new device folder, named by RAPI_DEVICE_ROOT, seeded from data/; returns the local
		/// folder of DataPath.
		/// </summary>
		public static string NewDevice()
		{
			string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string data = Path.Combine(root, "Storage/Program Files/TaFeTaListe/data");
			Directory.CreateDirectory(data);
			foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
			{
				File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
			}
			Environment.SetEnvironmentVariable("RAPI_DEVICE_ROOT", root);
			return data;
		}

		public T Get<T>(string name) where T : Control
		{
			return (T)Form.Controls.Find(name, true)[0];
		}

		public void Click(string name)
		{
			Get<Button>(name).PerformClick();
			Application.DoEvents();
			Exception e = failed;
			failed = null;
			if (e != null)
			{
				throw new Exception("Failed behind " + name, e);
			}
			if (pending != null && pending.Enabled)
			{
				pending.Stop();
				throw new Exception("No window opened behind " + name);
			}
		}

		public static object Call(object target, string method, params object[] args)
		{
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				if (m.Name == method && m.GetParameters().Length == args.Length)
				{
					return m.Invoke(target, args);
				}
			}
			throw new MissingMethodException(method);
		}

		/// <summary>
		/// Runs act on the next modal window (dialog or message box) once it is shown; Click
		/// rethrows what it throws.
		/// </summary>
		public static void OnModal(Action<Form> act)
		{
			Timer t = new Timer();
			pending = t;
			t.Interval = 50;
			t.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f.Modal && f.Visible)
					{
						t.Stop();
						try
						{
							act(f);
						}
						catch (Exception e)
						{
							failed = e;
							f.Close();
						}
						return;
					}
				}
			};
			t.Start();
		}

		/// <summary>
		/// Answers the next message box with the button of that text ("Yes", "No", "OK").
		/// </summary>
		public static void Answer(string button)
		{
			OnModal(delegate(Form f)
			{
				foreach (Control c in f.Controls)
				{
					if (c is Button && c.Text == button)
					{
						((Button)c).PerformClick();
					}
				}
			});
		}

		/// <summary>
		/// Selects the node of that text as a click on its label does: the tree takes the focus.
		/// </summary>
		public void Select(string text)
		{
			Get<TreeView>("treeView1").Focus();
			Get<TreeView>("treeView1").SelectedNode = Node(text);
			Application.DoEvents();
		}

		public TreeNode Node(string text)
		{
			foreach (TreeNode c in Get<TreeView>("treeView1").Nodes)
			{
				if (c.Text == text) return c;
				foreach (TreeNode p in c.Nodes)
				{
					if (p.Text == text) return p;
				}
			}
			return null;
		}

		/// <summary>
		/// The device's parameters file, as the device holds it.
		/// </summary>
		public static DataSet Parametres(string data)
		{
			DataSet p = new DataSet();
			p.ReadXml(Path.Combine(data, "DSParametres.xml"));
			return p;
		}

		public static string Parametre(string data, string id)
		{
			return Parametres(data).Tables["parametres"].Select("id_param = '" + id + "'")[0]["value"].ToString();
		}

		public string Read(string file)
		{
			return File.ReadAllText(Path.Combine(Data, file));
		}

		public void Dispose()
		{
			Form.Dispose();
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\TaFeTaListe", false);
			Directory.Delete(Environment.GetEnvironmentVariable("RAPI_DEVICE_ROOT"), true);
		}
	}
}
