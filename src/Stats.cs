/*
 * Window that draws one bar per list showing that list's total. Clicking Calc connects to the
 * device over RAPI and reads every list file named in the DataSetListe table of
 * Tools.dsParametres, using the shared DsListe.xsd schema. The first table of each file is copied
 * into DsListes under a numbered name. Invalidating the picture box then makes pictureBox1_Paint
 * draw the bars, using GetSum for their heights, and write the grand total into LbSum. Resizing
 * stretches the chart and repaints it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using OpenNETCF.Desktop.Communication; 
using System.Data;  

namespace TaFeTaListeRC
{
	/// <summary>
	/// Description résumée de stats.
	/// </summary>
	public class stats : System.Windows.Forms.Form
	{
		/// <summary>
		/// One table per list read from the device, each renamed with an index suffix so that
		/// tables sharing the schema's name can coexist in one DataSet.
		/// </summary>
		private System.Data.DataSet _DsListes;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label LbSum;
		private System.Windows.Forms.PictureBox pictureBox1;
		public System.Data.DataSet DsListes
		{
			get
			{ 
				return _DsListes;
			}
			set
			{
				_DsListes = value;
			}
		}

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public stats()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();

			DsListes = new DataSet();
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
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.button1 = new System.Windows.Forms.Button();
			this.LbSum = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(0, 32);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(472, 248);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.LbSum);
			this.panel1.Controls.Add(this.button1);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(488, 31);
			this.panel1.TabIndex = 2;
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Location = new System.Drawing.Point(8, 4);
			this.button1.Name = "button1";
			this.button1.TabIndex = 1;
			this.button1.Text = "Calc";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// LbSum
			// 
			this.LbSum.Location = new System.Drawing.Point(96, 8);
			this.LbSum.Name = "LbSum";
			this.LbSum.Size = new System.Drawing.Size(136, 16);
			this.LbSum.TabIndex = 2;
			// 
			// stats
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 285);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pictureBox1);
			this.Name = "stats";
			this.Text = "stats";
			this.Resize += new System.EventHandler(this.stats_Resize);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void stats_Resize(object sender, System.EventArgs e)
		{
			// Keeps the chart the size of the form's client area below the buttons and forces a
			// redraw at the new size.
			this.pictureBox1.Width = this.ClientSize.Width;
			this.pictureBox1.Height = this.ClientSize.Height - this.pictureBox1.Top;
			this.pictureBox1.Invalidate();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			RAPI rapi = new RAPI(); 
			rapi.Connect(); 

			// Reset drops the tables of the previous Calc, so a second click does not add
			// duplicate table names, which DataTableCollection rejects.
			DsListes.Reset(); 
			int i = 0;
			foreach ( DataRow dr in Tools.dsParametres.Tables["DataSetListe"].Rows)
			{
				int id_DataSetListe = (int) dr["id_DataSetListe"];

				DataSet ds = new DataSet();
				// GetXmlFile returns only the base name, so the extension is appended here.
				string XmlDs = Tools.GetXmlFile(id_DataSetListe) +".xml";
				// The schema is read before the data so the columns get their declared types;
				// GetSum casts qte, type_prix and prix straight to int and float.
				rapi.ReadXmlShemaFromDevice(ref ds, Tools.GetDataDirectory() + "\\DsListe.xsd"); 
				rapi.ReadXmlFromDevice(ref ds, Tools.GetDataDirectory() + "\\" + XmlDs);
				// The first list becomes the schema table's name plus 0, the second plus 1, and so
				// on.
				ds.Tables[0].TableName += i.ToString(); 
				// Copy detaches the table from ds so that it can join DsListes and survive
				// ds.Dispose.
				DsListes.Tables.Add(ds.Tables[0].Copy());
				ds.Dispose(); 
				i ++; 
			}
			rapi.Disconnect(); 
			// Only schedules a repaint; the bars themselves are computed in the Paint handler.
			this.pictureBox1.Invalidate(); 
		}

		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Calcule Offsets

			int xOrigin = 10;
			int yOrigin = pictureBox1.ClientRectangle.Height - 10;
			int xMax = xOrigin + pictureBox1.ClientRectangle.Width - 30;
			// With a 248-pixel-high box, yOrigin is 238 and yMax is 10, so the axes leave a
			// 10-pixel margin at the top and bottom.
			int yMax = yOrigin - pictureBox1.ClientRectangle.Height + 20;
			int Screen_Width = xMax - xOrigin;
			// Negative on purpose: screen y grows downward, so scaling by this value moves up.
			// With a height of 248 it is -228.
			int Screen_Height = yMax - yOrigin;
			int Bar_Width;
			int nTable;
			float sum;
			float tot = 0; 
			float ScreenValue; 
			float Tick;
			System.Drawing.Pen BarPen = new Pen(Color.Black,3);
			System.Drawing.SolidBrush BarBrush = new SolidBrush(Color.Black);
			System.Drawing.Font drawFont = new System.Drawing.Font("Arial", 10); 
			System.Drawing.StringFormat drawFormat = new System.Drawing.StringFormat();
			drawFormat.Alignment = System.Drawing.StringAlignment.Center;

			// Efface le graphique
			e.Graphics.Clear(Color.White);
			// Dessine les axes
			e.Graphics.DrawLine(BarPen,xOrigin,yOrigin ,xOrigin,yMax);
			e.Graphics.DrawLine(BarPen,xOrigin-1,yOrigin ,xMax,yOrigin);


			
			// Dessine les Barres
			if( DsListes.Tables.Count>0)
			{
				int xleft = xOrigin;
				// Integer division: 442 pixels shared by 3 tables gives slots 147 wide, and the
				// one leftover pixel stays blank.
				Bar_Width = Screen_Width / DsListes.Tables.Count;
				for (nTable = 0; nTable < DsListes.Tables.Count; nTable++)
				{
					sum = GetSum( DsListes.Tables[nTable] );
					tot += sum;
					// A sum of 200 spans the full height. With Screen_Height -228, Tick is -1.14,
					// so a sum of 100 gives ScreenValue -114.
					Tick = (Screen_Height)/200f; 
					ScreenValue = (int)(Tick * sum);

					// The bar's top is yOrigin+ScreenValue (238-114=124), and -ScreenValue makes
					// the height positive; the 5-pixel offset and the reduced width leave gaps
					// between bars.
					e.Graphics.FillRectangle( BarBrush , xleft+5 , yOrigin + ScreenValue , Bar_Width-5, -(int) ScreenValue);
					// Centred over the bar, 20 pixels above its top, in the current culture's
					// currency format.
					e.Graphics.DrawString ( string.Format("{0:C}",sum) , drawFont ,BarBrush , xleft + Bar_Width / 2 + 5 , yOrigin + ScreenValue-20 , drawFormat );

					xleft += Bar_Width; 
				}
			}
			// drawing done
			this.LbSum.Text = String.Format("Total : {0:C}",tot); 
			// The pen, brush, font and format are created on every paint, so they are released
			// here each time.
			BarPen.Dispose();
			BarBrush.Dispose();
			drawFont.Dispose();
			drawFormat.Dispose();
		}
		/// <summary>
		/// Totals one list: a row with type_prix 0 counts qte times prix, any other row counts prix
		/// alone. For example, rows (0, qte 3, prix 2.5) and (1, prix 4) give 11.5, and an empty
		/// table gives 0.
		/// </summary>
		private float GetSum(DataTable dt)
		{
			float sum = 0;

			foreach (DataRow dr in dt.Rows)
			{
				if ( (int) dr["type_prix"] == 0 )
				{
					sum += ( (int) dr["qte"] * (float) dr["prix"]) ;
					
				}
				else
				{
					sum += ( (float) dr["prix"]);
				}
			}

			return sum; 

		}
	}
}
