/*
 * Shows the outcome of a registration in a WinForms panel. A group box sized to the panel holds a
 * status icon, a one-line status label, a larger message label and three coupon controls (link,
 * code label, copy button). The coupon controls start hidden and appear when eCouponUrl or
 * CouponCode is set, or through ShowECouponControls. The text setters change the label text and
 * colour, then call Update so the change is painted at once. Clicking the link opens the stored
 * URL and logs any failure. The copy button puts the code kept in its Tag on the clipboard.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using ApplicationLogger;

namespace RendavanRegistration
{
	public class PostRegistrationControlsPanel : System.Windows.Forms.Panel
	{
		private GroupBox					m_controlsGroupBox		= null;
		private PictureBox					m_statusImageBox		= null;
		private Label						m_registrationStatusLabel	= null;
		private Label						m_postRegistrationMessageLabel = null;
		private LinkLabel					m_eCouponLinkLabel		= null;
		private Label						m_couponCodeLabel		= null;
		private Button						m_copyCodeToClipBoardButton = null;

		/// <summary>
		/// Rows stack down the group box: status at y=15, message at 15+40=55, link at 55+160=215
		/// (below the 150-high message area), code label at 245. The status label and the icon
		/// share (10, 15).
		/// </summary>
		private Point						m_registrationStatusLabelLocation	= new Point (10, 15);
		private Point						m_postRegistrationMessageLabelLocation = new Point (10, 15 + 40);
		private Point						m_eCouponLinkLabelLocation = new Point(10, 15 + 40 + 160);
		private Point						m_eCouponCodeLabelLocation = new Point(10, 15 + 40 + 160 + 30);
		private Point						m_statusImageBoxLocation = new Point(10, 15);
		/// <summary>
		/// The button sits at x=180, to the right of the code label's start, and at y=240, 5 above
		/// the code label, so the two line up on one row.
		/// </summary>
		private Point						m_copyCodeToClipBoardButtonLocation = new Point(10 + 170, 15 + 40 + 160 + 30 - 5);

		private Size						m_registrationStatusLabelSize = new Size (180, 25);
		private Size						m_postRegistrationMessageLabelSize = new Size (300, 150);
		private Size						m_eCouponCodeLabelSize = new Size(300, 20);
		private Size						m_copyCodeToClipBoardButtonSize = new Size(150, 20);
		private Size						m_statusImageBoxSize = new Size(32, 32);
		private string						m_eCouponUrlLink;

		public PostRegistrationControlsPanel(Size panelSize)
		{
			// Size has to be set before initializeControls, because the group box takes its size
			// from base.Size.
			base.Size = panelSize;
			initializeControls();
		}

		private void initializeControls()
		{
			m_controlsGroupBox                                 = new GroupBox();
			m_controlsGroupBox.FlatStyle					   = FlatStyle.System;
			m_controlsGroupBox.Size                            = base.Size;
			base.Controls.Add (m_controlsGroupBox);

			//StatusBoxPicture
			m_statusImageBox								   = new PictureBox();
			m_statusImageBox.SizeMode						   = PictureBoxSizeMode.StretchImage;
			m_statusImageBox.Size							   = m_statusImageBoxSize;
			m_statusImageBox.Location						   = m_statusImageBoxLocation;
			m_controlsGroupBox.Controls.Add (m_statusImageBox);

			//RegistrationStatusLabel
			m_registrationStatusLabel						   = new Label();
			m_registrationStatusLabel.TextAlign				   = ContentAlignment.BottomLeft;
			m_registrationStatusLabel.AutoSize				   = true;
			m_registrationStatusLabel.Font					   = new Font("Veranda", 12, FontStyle.Bold);
			m_controlsGroupBox.Controls.Add (m_registrationStatusLabel);
			m_registrationStatusLabel.Location				   = m_registrationStatusLabelLocation;
			m_registrationStatusLabel.Size					   = m_registrationStatusLabelSize;

			//PostRegistration Message Label
			m_postRegistrationMessageLabel					   = new Label();
			m_postRegistrationMessageLabel.TextAlign		   = ContentAlignment.TopLeft;
			m_postRegistrationMessageLabel.AutoSize			   = false;
			m_controlsGroupBox.Controls.Add (m_postRegistrationMessageLabel);
			m_postRegistrationMessageLabel.Location			   = m_postRegistrationMessageLabelLocation;
			m_postRegistrationMessageLabel.Size				   = m_postRegistrationMessageLabelSize;

			//eCouponCode Label
			m_couponCodeLabel								   = new Label();
			m_couponCodeLabel.TextAlign						   = ContentAlignment.BottomLeft;
			m_controlsGroupBox.Controls.Add (m_couponCodeLabel);
			m_couponCodeLabel.Location						   = m_eCouponCodeLabelLocation;
			m_couponCodeLabel.Size							   = m_eCouponCodeLabelSize;
			m_couponCodeLabel.Text							   = "Your Coupon code is: ";
			// It stays hidden until CouponCode is assigned or ShowECouponControls(true) is called.
			m_couponCodeLabel.Visible						   = false;

			//eCoupon LinkLabel
			m_eCouponLinkLabel								   = new LinkLabel();
			m_eCouponLinkLabel.AutoSize						   = true;
			m_eCouponLinkLabel.TextAlign					   = ContentAlignment.BottomLeft;
			m_controlsGroupBox.Controls.Add (m_eCouponLinkLabel);
			m_eCouponLinkLabel.Location						   = m_eCouponLinkLabelLocation;
			// The handler reads m_eCouponUrlLink, so eCouponUrl should be set before the link can
			// be clicked.
			m_eCouponLinkLabel.LinkClicked					   += new LinkLabelLinkClickedEventHandler(m_eCouponLinkLabel_LinkClicked);
			m_eCouponLinkLabel.Text							   = "Click here to redeem your coupon";
			m_eCouponLinkLabel.Visible						   = false;

			//CopyToClipboard Button
			m_copyCodeToClipBoardButton						   = new Button();
			m_copyCodeToClipBoardButton.FlatStyle			   = FlatStyle.System;
			m_controlsGroupBox.Controls.Add (m_copyCodeToClipBoardButton);
			m_copyCodeToClipBoardButton.Location			   = m_copyCodeToClipBoardButtonLocation;
			m_copyCodeToClipBoardButton.Size				   = m_copyCodeToClipBoardButtonSize;
			m_copyCodeToClipBoardButton.Text				   = "Copy Code To Clipboard";
			m_copyCodeToClipBoardButton.Visible				   = false;
			m_copyCodeToClipBoardButton.BackColor			   = SystemColors.Control;
		}

		private void m_saveButton_Click(object sender, System.EventArgs e)
		{
		}

		private void m_printButton_Click(object sender, System.EventArgs e)
		{
		}



		/// <summary>
		/// This, RegistrationSuccessfulMessage and RegistrationFailedMessage all write the same
		/// label and differ only in colour: black here, green and red in the others.
		/// </summary>
		public string RegistrationStatus
		{
			get
			{
				return (m_registrationStatusLabel.Text);
			}
			set
			{
				m_registrationStatusLabel.ForeColor = Color.Black;
				m_registrationStatusLabel.Text		= value;
				// Update paints the pending change right away instead of waiting for the next pass
				// of the message loop.
				base.Update();
			}
		}

		public string RegistrationSuccessfulMessage
		{
			set
			{
				m_registrationStatusLabel.ForeColor		= Color.Green;
				m_registrationStatusLabel.Text			= value;
				base.Update();
			}
		}

		public string RegistrationFailedMessage
		{
			set
			{
				m_registrationStatusLabel.ForeColor		= Color.Red;
				m_registrationStatusLabel.Text			= value;
				base.Update();
			}
		}

		public string RegistrationMessage
		{
			get
			{
				return (m_postRegistrationMessageLabel.Text);
			}
			set
			{
				m_postRegistrationMessageLabel.ForeColor	= Color.Black;
				m_postRegistrationMessageLabel.Text			= value;
				base.Update();
			}
		}

		/// <summary>
		/// Setting this always shows the link and sets the link's tooltip to the URL. A new ToolTip
		/// is created on each set.
		/// </summary>
		public string eCouponUrl
		{
			get
			{
				return (m_eCouponUrlLink);
			}
			set
			{
				m_eCouponLinkLabel.Visible					= true;
				m_eCouponUrlLink							= value;
				ToolTip tipLink = new ToolTip();
				tipLink.ShowAlways							= true;
				tipLink.SetToolTip(m_eCouponLinkLabel, value);
			}
		}

		/// <summary>
		/// The getter returns the whole label text with its prefix, not the bare code. For example,
		/// after setting "ABC" it returns "Your Coupon Code is: ABC".
		/// </summary>
		public string CouponCode
		{
			get
			{
				return (m_couponCodeLabel.Text);
			}
			set
			{
				m_couponCodeLabel.Visible					= true;
				// With a null value the label still shows, with only the prefix, and the copy
				// button stays as it was.
				if ((value != null) && (m_copyCodeToClipBoardButton != null))
				{
					// The click handler reads the code from Tag, not from the label.
					m_copyCodeToClipBoardButton.Tag				= value;
					m_copyCodeToClipBoardButton.Visible			= true;
					m_copyCodeToClipBoardButton.Click		    += new EventHandler(m_copyCodeToClipBoardButton_Click);				
				}
				m_couponCodeLabel.Text						= "Your Coupon Code is: " + value;
			}
		}


		/// <summary>
		/// All three coupon controls are switched together, whether or not a URL or code has been
		/// set.
		/// </summary>
		public void ShowECouponControls(bool show)
		{
			m_eCouponLinkLabel.Visible					= show;
			m_couponCodeLabel.Visible					= show;
			m_copyCodeToClipBoardButton.Visible			= show;
		}


		public Image StatusImage
		{
			get
			{
				return m_statusImageBox.Image;
			}
			set
			{
				m_statusImageBox.Image = value;
				m_statusImageBox.Update();
			}
		}

		//Button Click Handlers
		private void m_copyCodeToClipBoardButton_Click(object sender, EventArgs e)
		{
			// Tag is null until CouponCode is given a non-null value, and then nothing is copied.
			// Passing true keeps the data on the clipboard after the application exits.
			if (m_copyCodeToClipBoardButton.Tag != null)
			{
				Clipboard.SetDataObject(m_copyCodeToClipBoardButton.Tag, true);
			}
		}

		private void m_eCouponLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Exceptions from Process.Start are logged and not rethrown. This includes an
				// empty or unset URL.
				Process.Start(m_eCouponUrlLink);
			}
			catch (Exception logException)
			{
				Logger.LogErrorMsg(RegistryValues.LogFilePath, "PostRegistrationControlsPanel.cs", "RegisterUserData", "Source = " + logException.TargetSite + " Message = " + logException.Message);
			}

		}
	}
}
