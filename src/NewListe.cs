/*
 * Dialog that asks for a new list's name and lets the user pick a model from the DataSetmodel
 * table of Tools.dsParametres. Enter and Escape act as Ok and Annuler, because AcceptButton and
 * CancelButton are set. ListeName and ModelName expose the choices once the dialog has closed.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;




namespace TaFeTaListeRC
{
	/// <summary>
	/// Description résumée de NewListe.
	/// </summary>
	public class NewListe : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TbNomListe;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox CbModel;
		private System.Windows.Forms.Button TbCancel;
		private System.Windows.Forms.Button TbOk;
		public string ListeName
		{
			get
			{
				return this.TbNomListe.Text; 
			}
		}

		public string ModelName
		{
			get
			{
				// SelectedValue is the chosen row's Name column because of the ValueMember set in
				// the constructor; with no selection it is null and ToString throws.
				return this.CbModel.SelectedValue.ToString(); 
			}
		}

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewListe()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();

			// Binding runs after InitializeComponent so the combo exists; each model shows its lib
			// text while SelectedValue yields its Name.
			this.CbModel.DataSource = Tools.dsParametres.Tables["DataSetmodel"];
			this.CbModel.ValueMember = "Name";
			this.CbModel.DisplayMember = "lib";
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
			this.label1 = new System.Windows.Forms.Label();
			this.TbNomListe = new System.Windows.Forms.TextBox();
			this.CbModel = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.TbCancel = new System.Windows.Forms.Button();
			this.TbOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Nom de la liste :";
			// 
			// TbNomListe
			// 
			this.TbNomListe.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TbNomListe.Location = new System.Drawing.Point(96, 8);
			this.TbNomListe.Name = "TbNomListe";
			this.TbNomListe.Size = new System.Drawing.Size(160, 20);
			this.TbNomListe.TabIndex = 1;
			this.TbNomListe.Text = "";
			// 
			// CbModel
			// 
			this.CbModel.Location = new System.Drawing.Point(96, 40);
			this.CbModel.Name = "CbModel";
			this.CbModel.Size = new System.Drawing.Size(160, 21);
			this.CbModel.TabIndex = 2;
			this.CbModel.Text = "comboBox1";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Model :";
			// 
			// TbCancel
			// 
			this.TbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.TbCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.TbCancel.Location = new System.Drawing.Point(147, 96);
			this.TbCancel.Name = "TbCancel";
			this.TbCancel.TabIndex = 5;
			this.TbCancel.Text = "&Annuler";
			// 
			// TbOk
			// 
			this.TbOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.TbOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.TbOk.Location = new System.Drawing.Point(51, 96);
			this.TbOk.Name = "TbOk";
			this.TbOk.TabIndex = 4;
			this.TbOk.Text = "&Ok";
			// 
			// NewListe
			// 
			this.AcceptButton = this.TbOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.TbCancel;
			this.ClientSize = new System.Drawing.Size(272, 133);
			this.Controls.Add(this.TbCancel);
			this.Controls.Add(this.TbOk);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.CbModel);
			this.Controls.Add(this.TbNomListe);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "NewListe";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Nouvelle liste";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
