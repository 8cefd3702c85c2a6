/*
 * Lists every network interface the system reports as a check box labelled with its Description,
 * ticked when the shared Settings already selects it, and on OK writes each tick back into that
 * Settings object. Cancel closes the dialog without writing anything, because the settings change
 * only in the OK handler.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace NET_Traffic_Meter {
	/// <summary>
	/// Lists the network cards with check boxes. OK adds each checked card to the settings under its
	/// Description, the name the meter looks it up by, and removes the unchecked ones.
	/// </summary>
	public class Wizard : System.Windows.Forms.Form {
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckedListBox cbCards;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.ComponentModel.Container components = null;
		Settings sets;

		public Wizard(Settings s) {
			InitializeComponent();
			sets = s;
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces()) {
				// The second argument sets the box's starting check state.
				cbCards.Items.Add(ni.Description, s.isInterfaceSelected(ni.Description));
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.cbCards = new System.Windows.Forms.CheckedListBox();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(304, 32);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select the network cards to monitor:";
            // 
            // cbCards
            // 
            this.cbCards.CheckOnClick = true;
            this.cbCards.Location = new System.Drawing.Point(8, 40);
            this.cbCards.Name = "cbCards";
            this.cbCards.Size = new System.Drawing.Size(304, 124);
            this.cbCards.TabIndex = 1;
            // 
            // btOk
            // 
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOk.Location = new System.Drawing.Point(152, 176);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(76, 24);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "OK";
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(236, 176);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(76, 24);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "Cancel";
            // 
            // Wizard
            // 
            this.AcceptButton = this.btOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(320, 208);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.cbCards);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Wizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NET Traffic Meter - network cards";
            this.ResumeLayout(false);

        }
		#endregion

		private void btOk_Click(object sender, System.EventArgs e) {
			for (int i = 0; i < cbCards.Items.Count; i++) {
				// Only listed cards are touched, so a card held in the settings but absent from
				// this machine stays as it was. If two cards share a Description, the later one in
				// the list decides.
				if (cbCards.GetItemChecked(i)) sets.addInterface((string)cbCards.Items[i]);
				else sets.removeInterface((string)cbCards.Items[i]);
			}
			// Setting DialogResult closes the modal form and returns OK to the caller of
			// ShowDialog.
			DialogResult = DialogResult.OK;
		}
	}
}
