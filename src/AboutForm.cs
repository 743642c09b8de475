using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace StockInfo
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxIcon;
		private System.Windows.Forms.Label labelCopyright;
		internal System.Windows.Forms.Panel panelReg;
		private System.Windows.Forms.TextBox textBoxCode3;
		private System.Windows.Forms.TextBox textBoxCode2;
		private System.Windows.Forms.TextBox textBoxCode1;
		private System.Windows.Forms.Label labelRegCode;
		private System.Windows.Forms.Button buttonRegister;
		private System.Windows.Forms.MainMenu mainMenu;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.Label labelName;
		internal System.Windows.Forms.Label labelReg;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Holds the nine characters last submitted; it is reset to empty after a failed attempt or
		/// Cancel.
		/// </summary>
		public string CodeIn;

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
			this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
			this.labelName = new System.Windows.Forms.Label();
			this.labelCopyright = new System.Windows.Forms.Label();
			this.panelReg = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonRegister = new System.Windows.Forms.Button();
			this.textBoxCode3 = new System.Windows.Forms.TextBox();
			this.textBoxCode2 = new System.Windows.Forms.TextBox();
			this.textBoxCode1 = new System.Windows.Forms.TextBox();
			this.labelRegCode = new System.Windows.Forms.Label();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.labelReg = new System.Windows.Forms.Label();
			this.pictureBoxIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon.Image")));
			this.pictureBoxIcon.Location = new System.Drawing.Point(10, 10);
			this.pictureBoxIcon.Size = new System.Drawing.Size(32, 32);
			this.labelName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelName.Location = new System.Drawing.Point(55, 15);
			this.labelName.Size = new System.Drawing.Size(135, 20);
			this.labelName.Text = "TelneTra StockInfo";
			this.labelCopyright.Location = new System.Drawing.Point(5, 40);
			this.labelCopyright.Size = new System.Drawing.Size(225, 30);
			this.labelCopyright.Text = "©2004 TelneTra http://www.telnetra.example";
			this.labelCopyright.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.panelReg.Controls.Add(this.buttonCancel);
			this.panelReg.Controls.Add(this.buttonRegister);
			this.panelReg.Controls.Add(this.textBoxCode3);
			this.panelReg.Controls.Add(this.textBoxCode2);
			this.panelReg.Controls.Add(this.textBoxCode1);
			this.panelReg.Controls.Add(this.labelRegCode);
			this.panelReg.Location = new System.Drawing.Point(0, 105);
			this.panelReg.Size = new System.Drawing.Size(239, 65);
			this.buttonCancel.Location = new System.Drawing.Point(170, 40);
			this.buttonCancel.Size = new System.Drawing.Size(60, 20);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.buttonRegister.Location = new System.Drawing.Point(100, 40);
			this.buttonRegister.Size = new System.Drawing.Size(60, 20);
			this.buttonRegister.Text = "Register";
			this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
			this.textBoxCode3.Location = new System.Drawing.Point(195, 5);
			this.textBoxCode3.Size = new System.Drawing.Size(35, 22);
			this.textBoxCode3.Text = "";
			this.textBoxCode3.GotFocus += new System.EventHandler(this.textBoxCode_GotFocus);
			this.textBoxCode3.TextChanged += new System.EventHandler(this.textBoxCode3_TextChanged);
			this.textBoxCode2.Location = new System.Drawing.Point(155, 5);
			this.textBoxCode2.Size = new System.Drawing.Size(35, 22);
			this.textBoxCode2.Text = "";
			this.textBoxCode2.GotFocus += new System.EventHandler(this.textBoxCode_GotFocus);
			this.textBoxCode2.TextChanged += new System.EventHandler(this.textBoxCode2_TextChanged);
			this.textBoxCode1.Location = new System.Drawing.Point(115, 5);
			this.textBoxCode1.Size = new System.Drawing.Size(35, 22);
			this.textBoxCode1.Text = "";
			this.textBoxCode1.GotFocus += new System.EventHandler(this.textBoxCode_GotFocus);
			this.textBoxCode1.TextChanged += new System.EventHandler(this.textBoxCode1_TextChanged);
			this.labelRegCode.Location = new System.Drawing.Point(5, 5);
			this.labelRegCode.Size = new System.Drawing.Size(105, 20);
			this.labelRegCode.Text = "Registration Code:";
			this.labelReg.Location = new System.Drawing.Point(10, 80);
			this.labelReg.Size = new System.Drawing.Size(220, 20);
			this.labelReg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.Controls.Add(this.labelReg);
			this.Controls.Add(this.panelReg);
			this.Controls.Add(this.labelCopyright);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.pictureBoxIcon);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Text = "About StockInfo";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AboutForm_Closing);

		}
		#endregion

		private void textBoxCode_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel.Enabled = true;		
		}

		private void buttonRegister_Click(object sender, System.EventArgs e)
		{
			// One exception object serves both failure paths, so a wrong length and a rejected
			// code show the same message; the catch also handles anything thrown by GetCodeIn.
			Exception e2 = new Exception("Code you entered is not valid! Please try again!");
			try
			{
				// Each box must hold exactly three characters; "AB" in the second box fails
				// without calling GetCodeIn.
				if(textBoxCode1.TextLength == 3
					&& textBoxCode2.TextLength == 3
					&& textBoxCode3.TextLength == 3)
				{
					inputPanel.Enabled = false;

					// For example, "ABC", "DEF" and "GHI" give "ABCDEFGHI".
					CodeIn = textBoxCode1.Text +
						textBoxCode2.Text +
						textBoxCode3.Text;

					if(MainForm.GetCodeIn(CodeIn))
					{
						labelReg.Text = "This copy is registered. Thank you!";
						MessageBox.Show("This copy of StockInfo was successfully registered! Thank you!","Registration");
						panelReg.Visible = false;
					}
					else
						throw e2;
				}
				else
					throw e2;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,"Registration", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				// Clearing the text fires each box's TextChanged with length 0, which sets
				// ReadOnly back to false so the boxes can be typed in again.
				textBoxCode1.Text = "";
				textBoxCode2.Text = "";
				textBoxCode3.Text = "";
				textBoxCode1.Focus();
				CodeIn = "";
			}
		}

		private void textBoxCode1_TextChanged(object sender, System.EventArgs e)
		{
			// Locking a full box and moving focus lets the user type the code without tapping each
			// box.
			if(textBoxCode1.TextLength == 3)
			{
				textBoxCode1.ReadOnly = true;
				textBoxCode2.Focus();
			}
			else
				textBoxCode1.ReadOnly = false;
		}

		private void textBoxCode2_TextChanged(object sender, System.EventArgs e)
		{
			if(textBoxCode2.TextLength == 3)
			{
				textBoxCode2.ReadOnly = true;
				textBoxCode3.Focus();
			}
			else
				textBoxCode2.ReadOnly = false;
		}

		private void AboutForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Turns off the input panel that a code box's focus may have turned on.
			inputPanel.Enabled = false;
		}

		private void textBoxCode3_TextChanged(object sender, System.EventArgs e)
		{
			// The last box has no next box, so it only locks.
			if(textBoxCode3.TextLength == 3)
				textBoxCode3.ReadOnly = true;
			else
				textBoxCode3.ReadOnly = false;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Same reset as the failure path in buttonRegister_Click, without a message.
			textBoxCode1.Text = "";
			textBoxCode2.Text = "";
			textBoxCode3.Text = "";
			textBoxCode1.Focus();
			CodeIn = "";
		}
	}
}
