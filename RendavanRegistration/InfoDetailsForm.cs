/*
 * Shows a fixed dialog that tells the user which machine details registration will send: memory,
 * hard drive size and battery type. The constructor builds the designer layout first, then
 * overrides the window text, colour and label texts. The OK button closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for InfoDetailsForm.
	/// </summary>
	public class InfoDetailsForm : System.Windows.Forms.Form
	{
		// Class members  
		private System.Windows.Forms.Button m_okButton;
		private System.Windows.Forms.Label m_installedMemoryLabel;
		private System.Windows.Forms.Label m_hardDriveSizeLabel;
		private System.Windows.Forms.Label m_batteryTypeLabel;
		private System.Windows.Forms.Label m_titleLabel;
		private System.Windows.Forms.GroupBox groupBox1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InfoDetailsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These run after InitializeComponent, so they replace the designer's placeholder
			// window title and label texts.
			this.BackColor = System.Drawing.Color.White;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "Register With Evritra";
			System.Drawing.Font dialogFont = new Font("Veranda",10,FontStyle.Bold);

			// Register the click event
			this.m_okButton.Click += new System.EventHandler(this.m_okButton_Click);
			// Only the title label gets the bold font; the three list labels keep the form's
			// default font.
			m_titleLabel.Font = dialogFont;
			m_titleLabel.Text = "The following information will be sent with the registration process:";
			m_installedMemoryLabel.Text = "* Installed memory";
			m_hardDriveSizeLabel.Text = "* Hard drive size";
			m_batteryTypeLabel.Text = "* Battery type (Only applicable to notebook)";
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InfoDetailsForm));
			this.m_okButton = new System.Windows.Forms.Button();
			this.m_titleLabel = new System.Windows.Forms.Label();
			this.m_installedMemoryLabel = new System.Windows.Forms.Label();
			this.m_hardDriveSizeLabel = new System.Windows.Forms.Label();
			this.m_batteryTypeLabel = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_okButton
			// 
			this.m_okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_okButton.Location = new System.Drawing.Point(453, 192);
			this.m_okButton.Name = "m_okButton";
			this.m_okButton.TabIndex = 0;
			this.m_okButton.Text = "Ok";
			// 
			// m_titleLabel
			// 
			this.m_titleLabel.Location = new System.Drawing.Point(24, 24);
			this.m_titleLabel.Name = "m_titleLabel";
			this.m_titleLabel.Size = new System.Drawing.Size(464, 23);
			this.m_titleLabel.TabIndex = 1;
			this.m_titleLabel.Text = "m_titleLabel";
			// 
			// m_installedMemoryLabel
			// 
			this.m_installedMemoryLabel.Location = new System.Drawing.Point(48, 64);
			this.m_installedMemoryLabel.Name = "m_installedMemoryLabel";
			this.m_installedMemoryLabel.Size = new System.Drawing.Size(376, 23);
			this.m_installedMemoryLabel.TabIndex = 2;
			this.m_installedMemoryLabel.Text = "m_installedMemoryLabel";
			// 
			// m_hardDriveSizeLabel
			// 
			this.m_hardDriveSizeLabel.Location = new System.Drawing.Point(48, 88);
			this.m_hardDriveSizeLabel.Name = "m_hardDriveSizeLabel";
			this.m_hardDriveSizeLabel.Size = new System.Drawing.Size(376, 23);
			this.m_hardDriveSizeLabel.TabIndex = 3;
			this.m_hardDriveSizeLabel.Tag = "";
			this.m_hardDriveSizeLabel.Text = "m_hardDriveSizeLabel";
			this.m_hardDriveSizeLabel.Click += new System.EventHandler(this.m_hardDriveSizeLabel_Click);
			// 
			// m_batteryTypeLabel
			// 
			this.m_batteryTypeLabel.Location = new System.Drawing.Point(48, 112);
			this.m_batteryTypeLabel.Name = "m_batteryTypeLabel";
			this.m_batteryTypeLabel.Size = new System.Drawing.Size(376, 23);
			this.m_batteryTypeLabel.TabIndex = 4;
			this.m_batteryTypeLabel.Text = "m_batteryTypeLabel";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.m_titleLabel);
			this.groupBox1.Controls.Add(this.m_installedMemoryLabel);
			this.groupBox1.Controls.Add(this.m_hardDriveSizeLabel);
			this.groupBox1.Controls.Add(this.m_batteryTypeLabel);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox1.Location = new System.Drawing.Point(23, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(505, 160);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// InfoDetailsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(550, 228);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "InfoDetailsForm";
			this.Text = "InfoDetailsForm";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void m_okButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// This method is empty, but InitializeComponent subscribes it to the label's Click event,
		/// so deleting it also means removing that subscription.
		/// </summary>
		private void m_hardDriveSizeLabel_Click(object sender, System.EventArgs e)
		{
			
		}

	
	}
}
