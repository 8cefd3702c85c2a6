/*
 * Draws a bar chart of one column of a DataTable into an off-screen bitmap and shows it in a
 * window. The constructor fills the Display combo box from the column captions. Each selection
 * runs PaintChart, which turns each row's text value such as "1.5 KB" into bytes through fixValue
 * and scales the bars against the largest value. It labels the scale through roundNum. The picture
 * box's Paint handler only copies that bitmap, so every redraw goes through PaintChart and the
 * shared buf field, which Chart_SizeChanged replaces at the new size. The Save button writes the
 * same bitmap as JPEG, PNG or BMP.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;

namespace NET_Traffic_Meter{
	/// <summary>
	/// Summary description for Chart.
	/// </summary>
	public class Chart : System.Windows.Forms.Form{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Source table: column 0 is read as each row's label and later columns as value text.
		/// </summary>
		DataTable d;
		/// <summary>
		/// Off-screen image that PaintChart draws into and that the Paint handler and the Save
		/// button read.
		/// </summary>
		Bitmap buf;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbDisplay;
		GraphColors gc;
		public Chart(DataTable dt, string title,GraphColors grp){
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Only captions of two or more characters become choices.
			foreach(DataColumn dc in dt.Columns){
				if(dc.Caption.Length >= 2)
				cbDisplay.Items.Add(dc.Caption);
			}
			// The last listed caption is then dropped, so it can never be charted.
			cbDisplay.Items.RemoveAt(cbDisplay.Items.Count-1);
			gc = grp;
			d = dt;
			this.Text = title;
			// The bitmap must exist before SelectedIndex is set below, because that change raises
			// SelectedIndexChanged and so runs PaintChart at once; d and gc are set first for the
			// same reason.
			buf = new Bitmap(pictureBox1.Width,pictureBox1.Height,PixelFormat.Format24bppRgb);
			cbDisplay.SelectedIndex = 0;
		}
		private void PaintChart(){
			//Surface
			Graphics g = Graphics.FromImage(buf);
			// The plot area leaves 80 pixels on the left for the scale labels and room below for
			// the row labels; at the 538 by 280 designer size it starts at 80,4 and is 453 by 250.
			Rectangle rect = new Rectangle(80,4,pictureBox1.Width - 85,pictureBox1.Height - 30);
			//BackGround
			Brush backgroundBrush = new LinearGradientBrush(pictureBox1.ClientRectangle,gc.backLight,gc.backPlain,45);
			Brush chartBrush = new LinearGradientBrush(rect,gc.blockLight,gc.blockPlain,45);
			Brush limitBrush = new LinearGradientBrush(rect,gc.limitFreelight,gc.limitFreeDark,0f);
			Brush blackBrush = new SolidBrush(Color.Black);

			Pen p = new Pen(Color.White);
			Pen dp = (Pen)p.Clone();
			dp.DashStyle = DashStyle.Dash;
			Pen bp = (Pen)dp.Clone();
			bp.Color = Color.Black;

			g.FillRectangle(backgroundBrush,pictureBox1.ClientRectangle);

			g.FillRectangle(chartBrush,rect);

			// Each of the first Count-1 rows gets an equal slot; with 11 rows and a 453-pixel plot
			// each slot is about 45.3 pixels wide.
			float w = (float)rect.Width / (d.Rows.Count-1);
			int h = 0;
			float maxValue = 0;
			// The last row is left out of both the maximum and the bars, matching the Count-1
			// slots.
			for(int i=0;i<d.Rows.Count-1;i++){
				object[] row = d.Rows[i].ItemArray;
				// SelectedIndex + 1 skips column 0, the label, so the chosen combo entry maps to
				// the column after it.
				float val = (float)Double.Parse(fixValue((String)row[cbDisplay.SelectedIndex + 1]));
				if(val > maxValue) maxValue = val;
			}

			// The integer division happens before the multiply: 538 / 11 = 48, times 3 gives 144.
			// The result is then clamped to a valid alpha of 0 to 255.
			int alpha = pictureBox1.Width / d.Rows.Count*3;
			if(alpha < 0) alpha = 0;
			if(alpha > 255) alpha = 255;

			for(h = 0;h<d.Rows.Count-1;h++){
				int start = (int)(rect.Left + w*(h));
				object[] row = d.Rows[h].ItemArray;
				float val = (float)Double.Parse(fixValue((String)row[cbDisplay.SelectedIndex + 1]));
				// With every value zero there is no bar to scale.
				if(maxValue > 0) val /= maxValue;
				Rectangle r = new Rectangle(start,4,(int)w+1,rect.Height);
				// s fills the slot from the bottom: val 0.5 on a 250-pixel plot gives a 125-pixel
				// bar whose top is at 4 + 125 = 129.
				Rectangle s = new Rectangle(start,4+(rect.Height-(int)(rect.Height*(val))),(int)w+1,(int)(rect.Height*(val)));
				Rectangle t = new Rectangle(r.Left,rect.Top+rect.Height+2,(int)w,rect.Height);
				String tmp = (String)row[0];
				// Rows labelled Total get neither a label nor a bar.
				if(!tmp.Equals("Total")){
					// With three or more slash-separated parts, the first two are joined by a
					// slash on one line and the third goes below, so a/b/c becomes a/b then c; any
					// later parts are not shown.
					if(tmp.Split('/').Length>2){tmp = tmp.Split('/')[0] + "/" +tmp.Split('/')[1] + "\n" + tmp.Split('/')[2];
					}else tmp = tmp.Split('/')[0] + "/" + tmp.Split('/')[1];
					g.DrawString(tmp,this.Font,blackBrush,t);
					g.FillRectangle(limitBrush,s);
					Pen v = new Pen(Color.FromArgb(alpha,Color.White));
					g.DrawLine(v,new Point(start+(int)w,rect.Top),new Point(start+(int)w,rect.Top+rect.Height));
					v.Dispose();
				}
			}
			// This pass draws a separator at the right edge of every slot, Total rows included, on
			// top of all bars.
			for(h=0;h<d.Rows.Count-1;h++){
				int start = (int)(rect.Left + w*(h));
				Pen v = new Pen(Color.FromArgb(alpha,Color.White));
				g.DrawLine(v,new Point(start+(int)w,rect.Top),new Point(start+(int)w,rect.Top+rect.Height));
				v.Dispose();
			}

			// rect.Height / 5 is integer division: 250 gives five 50-pixel bands. These are
			// labelled from the maximum down to one fifth of it, at y = 4, 54, 104, 154 and 204.
			float scaleheight = rect.Height/5;

			int y=0;
			for(int i=0;i<5;i++){
				y = 4+(int)(i*scaleheight);
				String val = roundNum((long)((maxValue*(5-i))/5));
				g.DrawString(val,this.Font,blackBrush,2,y);
				g.DrawLine(bp,new Point(5,y),new Point(rect.Left,y));
				g.DrawLine(dp,new Point(rect.Left,y),new Point(rect.Left + rect.Width,y));
			}
			// y still holds the last band's top, so the zero label lands one band lower, at 254 in
			// the example.
			g.DrawString(roundNum(0),this.Font,blackBrush,2,y+scaleheight);
			g.DrawLine(bp,new Point(5,y + (int)scaleheight),new Point(rect.Left,y + (int)scaleheight));
			
			g.DrawRectangle(p,rect);
			p.Dispose();
			chartBrush.Dispose();
			limitBrush.Dispose();
			backgroundBrush.Dispose();
			blackBrush.Dispose();
			dp.Dispose();
			bp.Dispose();
			g.Dispose();
			// Refresh raises the picture box Paint event, which copies the finished bitmap to the
			// screen.
			pictureBox1.Refresh();
		}
		/// <summary>
		/// Converts a size string into a plain byte count as text, with 1024 per step: "1.5 KB"
		/// becomes 1536 and "2 MB" 2097152. Text without one of the four unit markers is returned
		/// unchanged for Double.Parse to read.
		/// </summary>
		private String fixValue(String inp){
			String inp2 = inp;
			String tmp;
			inp.Replace(",",".");
			// Only the part before the first space is parsed, so the number and its unit must be
			// separated by a space.
			if(inp.IndexOf("MB")>= 0){
				tmp = inp.Split(' ')[0];
				inp2 = ""+Single.Parse(tmp)*1024*1024;
			}else if(inp.IndexOf("KB")>= 0){
				tmp = inp.Split(' ')[0];
				inp2 = ""+Single.Parse(tmp)*1024;
			}else if(inp.IndexOf("GB")>= 0){
				tmp = inp.Split(' ')[0];
				inp2 = ""+Single.Parse(tmp)*1024*1024*1024;
			}else if(inp.IndexOf(" B")>= 0){
				tmp = inp.Split(' ')[0];
				inp2 = ""+Single.Parse(tmp);
			}

			return inp2;
		}

		/// <summary>
		/// Formats a byte count for the scale labels: below 1000 as bytes, below a million in KB to
		/// one decimal, otherwise in MB to two. The thresholds are decimal but the divisor is 1024,
		/// so 1536 gives 1.5 KB and 1000 gives 1 KB.
		/// </summary>
		internal static String roundNum(long num){
			if(num < 1000) return ""+num+" B";
			if(num < 1000*1000) return ""+Math.Round(num/1024.0,1)+" KB";
			return ""+Math.Round(num/1024.0/1024.0,2)+" MB";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing){
			if(disposing && components != null){
				components.Dispose();
			}
			// buf is disposed whatever the disposing flag is.
			buf.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent(){
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Chart));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.cbDisplay = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();

			this.pictureBox1.BackColor = System.Drawing.Color.Black;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Location = new System.Drawing.Point(4, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(538, 280);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);

			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.button1.Location = new System.Drawing.Point(88, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Close";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.button2.Location = new System.Drawing.Point(0, 0);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 24);
			this.button2.TabIndex = 2;
			this.button2.Text = "Save...";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			this.label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.TabIndex = 3;
			this.label1.Text = "Display:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cbDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDisplay.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cbDisplay.Location = new System.Drawing.Point(72, 0);
			this.cbDisplay.Name = "cbDisplay";
			this.cbDisplay.Size = new System.Drawing.Size(208, 22);
			this.cbDisplay.TabIndex = 4;
			this.cbDisplay.SelectedIndexChanged += new System.EventHandler(this.cbDisplay_SelectedIndexChanged);
			this.panel1.Controls.Add(this.panel3);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.DockPadding.All = 3;
			this.panel1.Location = new System.Drawing.Point(4, 284);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(538, 32);
			this.panel1.TabIndex = 5;
			this.panel3.Controls.Add(this.button1);
			this.panel3.Controls.Add(this.button2);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.Location = new System.Drawing.Point(367, 3);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(168, 26);
			this.panel3.TabIndex = 1;
			this.panel2.Controls.Add(this.cbDisplay);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(3, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(288, 26);
			this.panel2.TabIndex = 0;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(4, 11);
			this.ClientSize = new System.Drawing.Size(546, 320);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.panel1);
			this.DockPadding.All = 4;
			this.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Chart";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Chart";
			this.Resize += new System.EventHandler(this.Chart_Resize);
			this.SizeChanged += new System.EventHandler(this.Chart_SizeChanged);
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e){
			this.Close();
		}

		/// <summary>
		/// Only copies the bitmap, skipping the copy while buf is not yet created; all drawing
		/// happens in PaintChart.
		/// </summary>
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e){
			if(buf!=null)
			e.Graphics.DrawImageUnscaled(buf,0,0);
		}

		private void cbDisplay_SelectedIndexChanged(object sender, System.EventArgs e){
			PaintChart();
		}

		/// <summary>
		/// The bitmap has a fixed size, so it is rebuilt at the new picture box size before
		/// repainting; a picture box with no size, as when minimised, keeps the old one.
		/// </summary>
		private void Chart_SizeChanged(object sender, System.EventArgs e){
			if(buf!=null && pictureBox1.Width > 0 && pictureBox1.Height > 0){
				buf.Dispose();
				buf = new Bitmap(pictureBox1.Width,pictureBox1.Height,PixelFormat.Format24bppRgb);
				PaintChart();
			}
		}

		private void button2_Click(object sender, System.EventArgs e){
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Title = "Save graphic as...";
			sfd.OverwritePrompt = true;
			sfd.Filter = "JPEG Image|*.jpg|PNG Image|*.png|Windows Bitmap (BMP)|*.bmp";
			// Any result other than Cancel counts as confirmation.
			if(sfd.ShowDialog(this)!=DialogResult.Cancel){
				try{
					// FilterIndex is 1-based and follows the order of the Filter string, so 1 is
					// JPEG, 2 PNG and 3 BMP.
					if(sfd.FilterIndex == 1) buf.Save(sfd.FileName,ImageFormat.Jpeg);
					if(sfd.FilterIndex == 2) buf.Save(sfd.FileName,ImageFormat.Png);
					if(sfd.FilterIndex == 3) buf.Save(sfd.FileName,ImageFormat.Bmp);
				}catch(Exception ex){
					// A failed save is reported in a message box and the form stays open.
					MessageBox.Show("Could not save this image: "+ex.Message+"!",this.Text,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// Repaints into the current bitmap; replacing it at the new size is left to
		/// Chart_SizeChanged.
		/// </summary>
		private void Chart_Resize(object sender, System.EventArgs e){
			PaintChart();
		}
	}
}
