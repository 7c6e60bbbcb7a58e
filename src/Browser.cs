using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using OpenNETCF.Desktop.Communication;

namespace TaFeTaListeRC
{
	/// <summary>
	/// Parcourt les dossiers de l'appareil pour choisir le dossier des fichiers data.
	/// </summary>
	public class Browser : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView TvDossiers;
		private System.Windows.Forms.Button BtAnnuler;
		private System.Windows.Forms.Button BtOk;
		private string _Path = "";

		/// <summary>
		/// Chemin sur l'appareil du dossier choisi, par exemple \Storage\Program Files\TaFeTaListe\data.
		/// </summary>
		public string Path
		{
			get
			{
				return _Path;
			}
		}

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Browser()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();

			RemplirDossier(this.TvDossiers.Nodes, "");
		}

		/// <summary>
		/// Ajoute les sous-dossiers du dossier de l'appareil, chacun avec un noeud vide qui
		/// sera remplacé par ses propres sous-dossiers à l'ouverture.
		/// </summary>
		private void RemplirDossier(TreeNodeCollection nodes, string path)
		{
			RAPI rapi = new RAPI();
			rapi.Connect();
			nodes.Clear();
			foreach (string folder in rapi.GetDeviceFolders(path + "\\"))
			{
				TreeNode tn = nodes.Add(folder);
				tn.Nodes.Add("");
			}
			rapi.Disconnect();
		}

		private void TvDossiers_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == "")
			{
				RemplirDossier(e.Node.Nodes, "\\" + e.Node.FullPath);
			}
		}

		private void TvDossiers_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			_Path = "\\" + e.Node.FullPath;
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.TvDossiers = new System.Windows.Forms.TreeView();
			this.BtAnnuler = new System.Windows.Forms.Button();
			this.BtOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TvDossiers
			// 
			this.TvDossiers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TvDossiers.HideSelection = false;
			this.TvDossiers.Location = new System.Drawing.Point(8, 8);
			this.TvDossiers.Name = "TvDossiers";
			this.TvDossiers.PathSeparator = "\\";
			this.TvDossiers.Size = new System.Drawing.Size(256, 280);
			this.TvDossiers.TabIndex = 0;
			this.TvDossiers.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.TvDossiers_BeforeExpand);
			this.TvDossiers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TvDossiers_AfterSelect);
			// 
			// BtAnnuler
			// 
			this.BtAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtAnnuler.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtAnnuler.Location = new System.Drawing.Point(147, 296);
			this.BtAnnuler.Name = "BtAnnuler";
			this.BtAnnuler.TabIndex = 2;
			this.BtAnnuler.Text = "&Annuler";
			// 
			// BtOk
			// 
			this.BtOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtOk.Location = new System.Drawing.Point(51, 296);
			this.BtOk.Name = "BtOk";
			this.BtOk.TabIndex = 1;
			this.BtOk.Text = "&Ok";
			// 
			// Browser
			// 
			this.AcceptButton = this.BtOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.BtAnnuler;
			this.ClientSize = new System.Drawing.Size(272, 333);
			this.Controls.Add(this.BtAnnuler);
			this.Controls.Add(this.BtOk);
			this.Controls.Add(this.TvDossiers);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Browser";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Dossier data sur l'appareil";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
