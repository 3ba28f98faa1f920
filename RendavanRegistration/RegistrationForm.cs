/*
 * Shows a registration dialog that collects the user's details, raises events so the host can
 * register, save, print or download, and rearranges itself as the host reports progress back. The
 * work behind each button is left to event handlers. The host answers through the public Notify
 * methods. Each of the three buttons stores an int enum value in its Tag, and the click handlers
 * branch on that tag, so every state change sets tag and text together. Most Notify methods move
 * to the UI thread with Invoke, and a WinForms timer animates the status text until
 * stopNotifyingRegistrationStatus disposes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;

namespace RendavanRegistration
	{
	/// <summary>
	/// Two panels share one location and are swapped in and out of Controls: the input panel for
	/// entering data and the post-registration panel for status, coupon and error screens.
	/// </summary>
	public class RegistrationForm : System.Windows.Forms.Form	
		{
		// simple public interface:
		#region public methods

		public event RegisterDataDelegate Register;
		
		/// <summary>
		/// Raised with the RegistrationData just filled from the input fields when Save is clicked
		/// in the failed or connection-lost state.
		/// </summary>
		public  event SaveRegistrationDataDelegate SaveRegData;
		
		/// <summary>
		/// Raised on Exit only when the never-register box is checked; in that case the form hides
		/// itself but does not call Close.
		/// </summary>
		public event NeverRegisterDelegate NeverRegister;

		/// <summary>
		/// Raised with no arguments when Save is clicked in the coupon state; the form passes no
		/// coupon data.
		/// </summary>
		public event SaveCouponInfoDelegate SaveCouponData;

		/// <summary>
		/// Raised when the third button is clicked while its tag is Print, which only the coupon
		/// state sets.
		/// </summary>
		public event PrintCouponInfoDelegate PrintCouponData;

		/// <summary>
		/// Raised on Cancel while a status animation runs, after the timer has already been
		/// stopped.
		/// </summary>
		public event CancelRegisteringDeleagate CancelRegistration;

		/// <summary>
		/// Raised from the privacy link; the link is visible only when PrivacyStatementLauncher
		/// reports that a statement exists.
		/// </summary>
		public event LaunchPrivacyStatementDelegate LaunchPrivacyStatement;

		/// <summary>
		/// Raised at the end of updateDownloadingECoupon, after the waiting layout is built and the
		/// animation is started.
		/// </summary>
		public event DownloadECouponDelegate DownloadECoupon;

		/// <summary>
		/// The registration form filled with data saved earlier.
		/// </summary>
		public RegistrationForm(RegistrationData regData)
			{
			InitializeComponent();
			initializeControls();
			m_regData = regData;
			// Must follow initializeControls, because it writes into the input panel created
			// there; a null regData leaves every field empty.
			fillRegistrationForm();
			}

		public RegistrationForm(bool downloadECouponOnly)
			{
			m_downloadECouponOnly = downloadECouponOnly;
			InitializeComponent();
			initializeControls();
			// The eCoupon download can end before the form is shown; with the handle made here,
			// the Notify methods see InvokeRequired on the worker thread and hand over to this one.
			CreateHandle();
			}

		// called after windows forms stuff has been instantiated
		private void initializeControls()
			{
			// allow UI theme support (since using fx 1.1, not automatic, since used to be 1.0 app).
			Application.EnableVisualStyles();

			// Every GetString call below reads this table, so it has to exist before any control
			// text is set.
			m_resourceManager = new ResourceManager("RendavanRegistration.StringTables.StringTable", Assembly.GetExecutingAssembly());

			// init generic registration form properites
			m_registrationIntroLabel.Font = new Font("Veranda", 8, FontStyle.Bold);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			// ResourceManager.GetString returns null for a missing key, which would leave the
			// caption blank.
			this.Text = m_resourceManager.GetString("IDS_APP_TITLE");
			this.BackColor = System.Drawing.Color.White;
			this.FormBorderStyle = FormBorderStyle.Fixed3D;
			// Stopping the timer on close keeps a 500 ms tick from writing to a form that is
			// closing.
			this.Closing += new System.ComponentModel.CancelEventHandler(RegistrationForm_Closing);

			// Both branches load the same icon and pass the same title; they differ only in the
			// brand value handed to the banner, and any brand other than Evritra gets
			// BrandType.Think.
			if ( (MachineInfo.BrandType)MachineInfo.GetMachineBrand() == MachineInfo.BrandType.Evritra )
				{
				System.IO.Stream icon = ImageResources.ThinkAppIcon;
				if (null != icon)
					this.Icon = new Icon(icon, 16, 16);
				m_banner = new Hudson2Banner(this.Size, m_resourceManager.GetString("IDS_APP_TITLE"), MachineInfo.BrandType.Evritra);
				}
			else
				{
				System.IO.Stream icon = ImageResources.ThinkAppIcon;
				if (null != icon)
					this.Icon = new Icon(icon, 16, 16);
				m_banner = new Hudson2Banner(this.Size, m_resourceManager.GetString("IDS_APP_TITLE"), MachineInfo.BrandType.Think);
				}


			// The banner is added first, and the panels below are positioned against the location
			// stored in m_controlsPanelLoaction.
			Controls.Add(m_banner);

			// Created but not added to Controls yet; the status, coupon and error methods add it
			// when they replace the input panel.
			m_postRegistrationControlsPanel = new PostRegistrationControlsPanel(m_controlsPanelSize);			

			// init panel which holds input controls and fill with values
			m_inputControlsPanel = new RegistrationInputControlsPanel(m_controlsPanelSize);
			Controls.Add(m_inputControlsPanel);
			m_inputControlsPanel.Location = m_controlsPanelLoaction;
			// The input panel reports whether a valid product use is selected, and that report is
			// what enables Register.
			m_inputControlsPanel.ProductUseSelectionChanged +=new ProductUseSelectionDelegate(m_inputControlsPanel_ProductUseSelectionChanged);			
			
			m_notifyByEmailCheckBox.Text = m_resourceManager.GetString("IDS_ALERT");
			m_registrationIntroLabel.Font = new Font("Veranda", 10, FontStyle.Bold);

			m_registrationIntroLabel.Text = m_resourceManager.GetString("IDS_REG_MSG");

			
			// Register starts disabled and stays so until the input panel reports a valid product
			// use selection.
			m_actionButton.Enabled = false;		
			m_neverRegisterCheckBox.CheckedChanged += new EventHandler(m_neverRegisterCheckBox_CheckedChanged);
			m_actionButton.Click += new EventHandler(m_actionButton_Click);
			m_cancelButton.Click += new EventHandler(m_cancelButton_Click);
			m_actionButton.Text = m_resourceManager.GetString("IDS_REGISTER");
			// Tags hold boxed ints, and the click handlers cast them back to the enums to decide
			// what a click means.
			m_actionButton.Tag = (int)ActionButtonValues.Register;
			// Enter clicks the action button, so it performs whatever the current tag says:
			// register, save coupon or save data.
			AcceptButton = m_actionButton;

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = m_resourceManager.GetString("IDS_EXIT");

			m_tryAgainButton.Visible = false;
			m_tryAgainButton.Click +=new EventHandler(m_tryAgainButton_Click);

			m_privacyStatementLinkLabel.Text = m_resourceManager.GetString("IDS_PRIVACY");
			m_privacyStatementLinkLabel.Visible = PrivacyStatementLauncher.PrivacyStatementExists();

			m_neverRegisterCheckBox.Text = m_resourceManager.GetString("IDS_NO_REG");

			m_infoSentDetailLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(m_infoSentDetailLinkLabel_LinkClicked);
			}		


		/// <summary>
		/// Setter only. Both showing and hiding the box leave it checked, so after setting false
		/// the box is hidden and disabled yet NotifyByMail still reads Notify.
		/// </summary>
		public bool ShowNotifyByEmailCheckBox
			{
			set
				{
				if ( null != m_notifyByEmailCheckBox )
					{
					m_notifyByEmailCheckBox.Visible = value;
					m_notifyByEmailCheckBox.Enabled = value;	
					m_notifyByEmailCheckBox.Checked = true;
					}
				}
			}

		
		/// <summary>
		/// The tag check keeps panel changes from re-enabling the button once it has become Save or
		/// Save Coupon.
		/// </summary>
		private void m_inputControlsPanel_ProductUseSelectionChanged(bool isValid)
			{
			// only enable the register button while a valid product use is selected
			if ( (int)m_actionButton.Tag == (int)ActionButtonValues.Register )
					m_actionButton.Enabled = isValid;
			}
		

		/// <summary>
		/// The company name is copied only for business use. If Use matches neither value, the
		/// product use on the panel is left as it was, but the names and email are still copied.
		/// </summary>
		private void fillRegistrationForm()
			{
			if ( null != m_regData )
				{				
				// fill panel with contents of registration data
				if ( RegistrationData.ProductUse.ProductUsePersonal == m_regData.Use)
					m_inputControlsPanel.ProductUse = ProductUseValues.Personal;
				else if ( RegistrationData.ProductUse.ProductUseBusiness == m_regData.Use)
					{
					m_inputControlsPanel.ProductUse = ProductUseValues.Business;
					m_inputControlsPanel.CompName = m_regData.CompanyName;
					}						

				m_inputControlsPanel.FirstName = m_regData.FirstName;
				m_inputControlsPanel.LastName = m_regData.LastName;
				m_inputControlsPanel.EmailAddress = m_regData.EmailAddress;				
				}
			}


		// handles click of 2 buttons that have different behavior based on context.
		private void m_actionButton_Click(object sender, System.EventArgs e)
			{
			// this event handler currently handles 3 different cases:
			// 1 - the user wants to start the registration process.
			// 2 - the user wants to save an e-coupon (registration completed successfully)
			// 3 - the user has chosen to save their registration data without having registered.

			if (sender == m_actionButton)
				{
				// are we registering okay?
				if ( ActionButtonValues.Register == ((ActionButtonValues)((Button)sender).Tag) && m_inputControlsPanel.validateFormData() )
					{
					// When validateFormData fails nothing happens, since the tag is still Register
					// and the other two branches do not match.
					startRegistration();					
					}
				// are we saving the coupon?
				else if (ActionButtonValues.SaveCoupon == ((ActionButtonValues)((Button)sender).Tag) )
					{
					if ( null != SaveCouponData )
						SaveCouponData();
					}
				// are we saving registration data?
				else if ( ActionButtonValues.SaveRegData == ((ActionButtonValues)((Button)sender).Tag) )
					{
					if (null != SaveRegData)
						{
						// With no saved data passed in, the object is created on the first save
						// and then reused.
						if (null == m_regData)
							{
							m_regData = new RegistrationData();
							}

						// Copies the current field values in before listeners see the object.
						udpateRegDataObject(m_regData);

						SaveRegData(m_regData); // let listeners know that we want to save data
						}
					}
				}		 
			}


		// handles clicks of the 2 extra buttons we have in the application
		private void m_tryAgainButton_Click(object sender, System.EventArgs e)
			{
			if (sender == m_tryAgainButton)
				{
				// are we trying again?
				if ( ((TryAgainValues)((Button)sender).Tag) == TryAgainValues.TryAgainRegister )
					{
					// Leaving the failed state: the third button is hidden while the registration
					// is attempted again.
					m_tryAgainButton.Visible = false;
					m_actionButton.Enabled = true;
					m_actionButton.Text = m_resourceManager.GetString("IDS_SAVE");

					// startRegistration disables the action button and retitles it, so the Save
					// text set above stays only when no Register listener is attached. The action
					// tag keeps the SaveRegData value it had.
					startRegistration();
					}
				else if ( ((TryAgainValues)((Button)sender).Tag) == TryAgainValues.Print)
					{
					if (PrintCouponData != null)
						{
						PrintCouponData();
						}
					}
				}

			}

		// handles clicks of the 2 extra buttons we have in the application
		private void m_cancelButton_Click(object sender, System.EventArgs e)
			{
			if (sender == m_cancelButton)
				{
				// are we cancelling while the registration process is still going on?
				if ( ((CancelButtonValues)((Button)sender).Tag) == CancelButtonValues.Cancel )
					{
					// The timer is stopped before listeners run. This handler does not restore the
					// input layout; UpdateRegistrationCanceled does that.
					stopNotifyingRegistrationStatus();
				
					if (CancelRegistration != null)
						{
						CancelRegistration();
						}
					}
				else if ( ((CancelButtonValues)((Button)sender).Tag) == CancelButtonValues.Exit)
					{
					// Hiding first removes the window from view at once. With the box checked and
					// a listener attached, closing is left to that listener; otherwise Close runs
					// and the Closing handler stops the timer.
					Visible = false;
					// are we exiting and choosing never to register?
					if ( m_neverRegisterCheckBox.Checked && null != NeverRegister )
						NeverRegister(); // let app know to set registry flag						
					else						
						Close();					
					}
				}
			}
		

		/// <summary>
		/// Swaps in the status panel, shows the wait image and begins animating actionMessage.
		/// Cancel is retagged so a click stops the animation and raises CancelRegistration.
		/// </summary>
		public void startNotifyingActionStatus(string actionMessage)
			{
			// ControlCollection.Remove does nothing for a control that is not a child, so repeated
			// swaps do no harm.
			Controls.Remove(m_inputControlsPanel);
			Controls.Remove(m_notifyByEmailCheckBox);
			Controls.Remove(m_neverRegisterCheckBox);

			Controls.Add(m_postRegistrationControlsPanel);
			m_postRegistrationControlsPanel.Location = m_controlsPanelLoaction;
			System.IO.Stream image = ImageResources.WaitImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);
			// Update paints at once, so the busy layout shows before any long call that follows on
			// this thread.
			Update();

			m_cancelButton.Tag = (int)CancelButtonValues.Cancel;
			m_cancelButton.Text = m_resourceManager.GetString("IDS_CANCEL");

			// Any running timer is disposed first so that only one animation ticks at a time.
			if ( m_updateRegisteringLabelTimer != null )
				{
				stopNotifyingRegistrationStatus();
				}

			m_currentStatusMessage = actionMessage;
			m_updateRegisteringLabelTimer = new System.Windows.Forms.Timer();
			// Each 500 ms tick rebuilds the status text from the saved message plus the ellipser's
			// output.
			m_updateRegisteringLabelTimer.Interval = 500;
			m_updateRegisteringLabelTimer.Tick +=new EventHandler(m_updateRegisteringLabelTimer_Tick);
			
			this.m_postRegistrationControlsPanel.RegistrationStatus = this.m_currentStatusMessage;
			this.m_postRegistrationControlsPanel.RegistrationMessage = null;
			this.m_labelEllipser = new LabelEllipser(4);
			this.m_updateRegisteringLabelTimer.Enabled = true;
			}


		private void m_updateRegisteringLabelTimer_Tick(object sender, System.EventArgs e)
			{
			// The base message is kept in m_currentStatusMessage, so the dots are appended to a
			// fixed string rather than piling up.
			this.m_postRegistrationControlsPanel.RegistrationStatus = this.m_currentStatusMessage 
				+ m_labelEllipser.GetEllipses();
			}


		/// <summary>
		/// Once the timer field is null a second call does nothing, which is why the many callers
		/// below can call it without checking.
		/// </summary>
		private void stopNotifyingRegistrationStatus()
			{			
			if ( null != this.m_updateRegisteringLabelTimer )
				{
				this.m_labelEllipser = null;
				this.m_updateRegisteringLabelTimer.Stop();
				this.m_updateRegisteringLabelTimer.Dispose();
				this.m_updateRegisteringLabelTimer = null;
				}
			}


		public void NotifyNoNetworkConnection()
			{
			// Invoke is synchronous: a worker thread calling this waits until the layout change
			// finishes on the UI thread.
			if (InvokeRequired)
				{
				Invoke( new MethodInvoker(udpateNoNetworkConnection));
				return;
				}
			udpateNoNetworkConnection();			
			}


		/// <summary>
		/// Only Exit is left: the third button and the action button are hidden and disabled, and
		/// Cancel is retagged as Exit.
		/// </summary>
		private void udpateNoNetworkConnection()
			{
			Controls.Remove(m_inputControlsPanel);
			Controls.Add(m_postRegistrationControlsPanel);
			m_postRegistrationControlsPanel.Location = m_controlsPanelLoaction;
			m_notifyByEmailCheckBox.Visible = false;
			m_neverRegisterCheckBox.Visible = false;
			System.IO.Stream image = ImageResources.NoInternetImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);
			stopNotifyingRegistrationStatus();
			m_postRegistrationControlsPanel.RegistrationStatus = m_resourceManager.GetString("IDS_NO_INET_STATUS");
			m_postRegistrationControlsPanel.RegistrationMessage = @"Your Internet connection is unavailable. Please check your Internet connection and try again";
			
			m_tryAgainButton.Visible = false;
			m_tryAgainButton.Enabled = false;

			m_actionButton.Visible = false;

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = m_resourceManager.GetString("IDS_EXIT");
			m_cancelButton.Visible = true;
			m_cancelButton.Enabled = true;
			}



		public void NotifyRegistrationSuccessfull(ECoupon coupon)
			{
			// Stored before marshaling so that UpdateShowECoupon, running on the UI thread, reads
			// it from the field; Invoke blocks until that read is done.
			m_coupon = coupon;

			if (InvokeRequired)
			{
            	Invoke( new MethodInvoker(UpdateShowECoupon));
				return;
			}

			this.UpdateShowECoupon();
			
			}

		/// <summary>
		/// Coupon screen: the third button becomes Print and the action button becomes Save Coupon.
		/// A null coupon leaves the message, URL and code on the panel as they were.
		/// </summary>
		private void UpdateShowECoupon()
			{
			stopNotifyingRegistrationStatus();

			m_postRegistrationControlsPanel.RegistrationSuccessfulMessage = m_resourceManager.GetString("IDS_REG_SUCCESS_STATUS");
			
			System.IO.Stream image = ImageResources.eCouponImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);
			
			if ( m_coupon != null )
				{				
				m_postRegistrationControlsPanel.RegistrationMessage = m_coupon.Message;
				m_postRegistrationControlsPanel.eCouponUrl = m_coupon.URL;
				m_postRegistrationControlsPanel.CouponCode = m_coupon.Code;
				}

			m_postRegistrationControlsPanel.Update();

			m_tryAgainButton.Visible = true;
			m_tryAgainButton.Text = m_resourceManager.GetString("IDS_PRINT");
			m_tryAgainButton.Tag = (int)TryAgainValues.Print;

			m_actionButton.Visible = true;
			m_actionButton.Enabled = true;
			m_actionButton.Tag = (int)ActionButtonValues.SaveCoupon;
			m_actionButton.Text = m_resourceManager.GetString("IDS_SAVE");

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = m_resourceManager.GetString("IDS_EXIT");
			}


		public void NotifyRegistrationSuccessful()
			{			
			if (InvokeRequired)
				{
				Invoke ( new MethodInvoker(updateRegistrationSuccessful) );
				return;
				}

			updateRegistrationSuccessful();
			}

		/// <summary>
		/// Plain success screen: coupon controls are hidden and only Exit remains.
		/// </summary>
		private void updateRegistrationSuccessful()
			{
			stopNotifyingRegistrationStatus();

			m_postRegistrationControlsPanel.RegistrationSuccessfulMessage = @"Registration Successful";
			System.IO.Stream image = ImageResources.CheckImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);
			m_postRegistrationControlsPanel.RegistrationMessage = @"Thank You for registering your Evritra Computer.";
			m_postRegistrationControlsPanel.ShowECouponControls(false);
			m_postRegistrationControlsPanel.Update();

			m_tryAgainButton.Visible = false;

			m_actionButton.Visible = false;

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = @"Exit";
			}


		#endregion

		#region public properties

			/// <summary>
			/// Maps the checkbox onto the two-value enum: checked gives Notify, anything else
			/// DoNotNotfiy.
			/// </summary>
			public RegistrationData.NotifyByMail NotifyByMail
			{
				get 
				{ 
					RegistrationData.NotifyByMail returnValue;

					if ( m_notifyByEmailCheckBox.Checked )
						returnValue = RegistrationData.NotifyByMail.Notify;
					else
						returnValue = RegistrationData.NotifyByMail.DoNotNotfiy;

					return returnValue; 
				}

				set
				{
					if ( RegistrationData.NotifyByMail.Notify == value )
						m_notifyByEmailCheckBox.Checked = true;
					else
						m_notifyByEmailCheckBox.Checked = false;
				}
			}

		#endregion

		#region private methods
		/// <summary>
		/// Does nothing at all when no Register listener is attached. Otherwise it locks the
		/// inputs, retags Cancel so a click raises CancelRegistration, and raises Register with the
		/// updated data.
		/// </summary>
		private void startRegistration()
			{
			if ( null != Register)
				{
				if ( null == m_regData)				
					m_regData = new RegistrationData();

				// disable all controls
				m_inputControlsPanel.Enabled = false;
				m_neverRegisterCheckBox.Enabled = false;
				m_notifyByEmailCheckBox.Enabled = false;

				// change label of the action button to Registering
				m_actionButton.Enabled = false;
				m_actionButton.Text = @"Registering";

				m_cancelButton.Tag = (int)CancelButtonValues.Cancel;
				m_cancelButton.Text = @"Exit";

				// Repaints the locked state before Register runs, since the listener may keep this
				// thread busy.
				Update();

				// Fields are read after the controls are disabled, so the values sent are the ones
				// shown.
				udpateRegDataObject(m_regData);

				Register(m_regData); // send register call to continue registration process
				}
			}
		

		public void NotifyRegistrationFailed()
			{
			if (InvokeRequired)
				{
				Invoke( new MethodInvoker(UpdateRegistrationFailed));
				return;
				}

			UpdateRegistrationFailed();
			
			}


		/// <summary>
		/// Failed screen: the third button is tagged TryAgainRegister to retry, and the action
		/// button is tagged SaveRegData to save the data for later.
		/// </summary>
		private void UpdateRegistrationFailed()
			{
			stopNotifyingRegistrationStatus();

			System.IO.Stream image = ImageResources.FailedImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);

			m_postRegistrationControlsPanel.RegistrationFailedMessage = @"Registration Failed";
			m_postRegistrationControlsPanel.RegistrationMessage = @"We apologize for the inconvenience. Please click Try Again to complete your registration. Otherwise, you can save your registration data for later by clicking Save.";

			m_tryAgainButton.Visible = true;
			m_tryAgainButton.Enabled = true;
			m_tryAgainButton.Text = @"Try Again";
			m_tryAgainButton.Enabled = true;
			m_tryAgainButton.Tag = (int)TryAgainValues.TryAgainRegister;

			m_actionButton.Enabled = true;
			m_actionButton.Tag = (int)ActionButtonValues.SaveRegData;
			m_actionButton.Text = @"Save";

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = @"Exit";
			}
		

		public void NotifyInternetConnectionLost()
			{
			if (InvokeRequired)
				{
				Invoke( new MethodInvoker(updateInternetConnectionLost));
				return;
				}

			updateInternetConnectionLost();
			}


		/// <summary>
		/// Unlike the no-network screen, this one offers Save and keeps the third button tagged
		/// TryAgainRegister, so NotifyNetworkConnectionAvailable can turn it back into Try Again.
		/// </summary>
		private void updateInternetConnectionLost()
			{
			stopNotifyingRegistrationStatus();

			Controls.Remove(m_inputControlsPanel);
			Controls.Add(m_postRegistrationControlsPanel);
			m_postRegistrationControlsPanel.Location = m_controlsPanelLoaction;
			m_notifyByEmailCheckBox.Visible = false;
			m_neverRegisterCheckBox.Visible = false;
			System.IO.Stream image = ImageResources.NoInternetImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);

			stopNotifyingRegistrationStatus();

			m_postRegistrationControlsPanel.RegistrationStatus = m_resourceManager.GetString("IDS_NO_INET_STATUS");
			m_postRegistrationControlsPanel.RegistrationMessage = m_resourceManager.GetString("IDS_NO_INET_MSG");

			m_tryAgainButton.Visible = true;
			m_tryAgainButton.Enabled = true;
			m_tryAgainButton.Text =m_resourceManager.GetString("IDS_WAITING");
			// Visible but disabled with the waiting text until updateNetworkConnectionAvailable
			// enables it.
			m_tryAgainButton.Enabled = false;
			m_tryAgainButton.Tag = (int)TryAgainValues.TryAgainRegister;

			m_actionButton.Enabled = true;
			m_actionButton.Tag = (int)ActionButtonValues.SaveRegData;
			m_actionButton.Text = m_resourceManager.GetString("IDS_SAVE");

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = m_resourceManager.GetString("IDS_EXIT");
			}


		public void NotifyRegistrationCanceled()
			{
			if (InvokeRequired)
				{
				Invoke(new MethodInvoker(UpdateRegistrationCanceled));				
				return;
				}

			this.UpdateRegistrationCanceled();
			}


		/// <summary>
		/// Restores the input layout. The two checkboxes are added back because
		/// startNotifyingActionStatus removed them from Controls.
		/// </summary>
		private void UpdateRegistrationCanceled()
			{
			// turn our status timer off
			stopNotifyingRegistrationStatus();
			
			Controls.Remove(m_postRegistrationControlsPanel);

			Controls.Add(m_inputControlsPanel);
			m_inputControlsPanel.Location = m_controlsPanelLoaction;			
			m_inputControlsPanel.Enabled = true;

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = @"Exit";
			m_actionButton.Tag = (int)ActionButtonValues.Register;
			m_actionButton.Text = @"Register";
			m_actionButton.Enabled = true;

			Controls.Add(m_notifyByEmailCheckBox);
			Controls.Add(m_neverRegisterCheckBox);

			// A box hidden through ShowNotifyByEmailCheckBox stays disabled; only a visible box is
			// re-enabled.
			if ( m_notifyByEmailCheckBox.Visible )
				m_notifyByEmailCheckBox.Enabled = true;

			m_neverRegisterCheckBox.Visible = true;
			m_neverRegisterCheckBox.Enabled = true;
			}


		public void NotifyRegistrationDataSaved()
			{
			if (InvokeRequired)
				{
				Invoke(new MethodInvoker(updateRegistrationDataSaved));
				return;
				}

			updateRegistrationDataSaved();
			}


		/// <summary>
		/// Updates only the status panel's image and text and hides the other buttons; it does not
		/// swap panels or stop the timer.
		/// </summary>
		private void updateRegistrationDataSaved()
			{
			System.IO.Stream image = ImageResources.SaveImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);

			m_postRegistrationControlsPanel.RegistrationStatus = @"Registration Data Saved";
			m_postRegistrationControlsPanel.RegistrationMessage = @"Your registration data has been saved. Please try again later by clicking the Evritra Registration icon on your desktop once you have established a connection to the Internet.";

			m_tryAgainButton.Visible = false;

			m_actionButton.Visible = false;

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = @"Exit";
			}


		public void NotifyNetworkConnectionAvailable()
			{
			if (InvokeRequired)
				{
				Invoke(new MethodInvoker(updateNetworkConnectionAvailable));
				return;
				}

			updateNetworkConnectionAvailable();
			}


		public void updateNetworkConnectionAvailable()
			{
			// Acts only when the third button is tagged TryAgainRegister, which the failed and
			// connection-lost states set. Before any state sets it, Tag is null, and the null
			// check keeps the int unbox from throwing. In the coupon state the tag is Print, so
			// the call is ignored.
			if ( null != m_tryAgainButton && null != m_tryAgainButton.Tag &&  ((int)m_tryAgainButton.Tag) == (int)TryAgainValues.TryAgainRegister )
				{
				m_tryAgainButton.Enabled = true;
				m_tryAgainButton.Text = @"Try Again";
				m_tryAgainButton.Tag = (int)TryAgainValues.TryAgainRegister;				
				System.IO.Stream image = ImageResources.InternetImage;
				if ( null != image)
					m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);
				m_postRegistrationControlsPanel.RegistrationStatus = m_resourceManager.GetString("IDS_INET_AVAIL_STATUS");
				m_postRegistrationControlsPanel.RegistrationMessage = m_resourceManager.GetString("IDS_INET_AVAIL_MSG");
				}
			}


		/// <summary>
		/// Reads from the input panel into m_regData. Use is left unchanged if the panel has
		/// neither value, and the company name is cleared unless use is business.
		/// </summary>
		private void udpateRegDataObject(RegistrationData regData)
			{
			// get the text from the UI controls and update our data object
			if ( ProductUseValues.Personal == m_inputControlsPanel.ProductUse)
				m_regData.Use = RegistrationData.ProductUse.ProductUsePersonal;
			else if ( ProductUseValues.Business == m_inputControlsPanel.ProductUse)
				m_regData.Use = RegistrationData.ProductUse.ProductUseBusiness;

			m_regData.FirstName = m_inputControlsPanel.FirstName;
			m_regData.LastName = m_inputControlsPanel.LastName;
			m_regData.EmailAddress = m_inputControlsPanel.EmailAddress;
			// The enum is stored as its int value.
			m_regData.NotifyByEmail = (int)this.NotifyByMail;
			if ( RegistrationData.ProductUse.ProductUseBusiness == m_regData.Use)
				{
				m_regData.CompanyName = m_inputControlsPanel.CompName;
				}
			else
				{
				m_regData.CompanyName = null;
				}
			}


		public void NotifyECouponError()
			{
			if (InvokeRequired)
				{
				Invoke(new MethodInvoker(updateECouponError));
				return;
				}

			updateECouponError();
			}


		/// <summary>
		/// Coupon error screen: the timer stops, the coupon controls are hidden and only Exit
		/// remains.
		/// </summary>
		private void updateECouponError()
			{
			stopNotifyingRegistrationStatus();
			this.m_postRegistrationControlsPanel.ShowECouponControls(false);

			System.IO.Stream image = ImageResources.FailedImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);
			
			m_postRegistrationControlsPanel.RegistrationStatus = @"Your eCoupon is unavailable.";
			m_postRegistrationControlsPanel.RegistrationMessage = @"Your eCoupon is unavailable at this time. Please check back later by clicking the Evritra Registration icon on your desktop to see if your eCoupon is available. We are sorry for the inconvenience.";

			m_tryAgainButton.Visible = false;

			m_actionButton.Visible = false;

			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = @"Exit";
		}


		
		public void NotifyDownloadingECoupon()
			{
			// Unlike the other Notify methods this one does no InvokeRequired check, so it runs on
			// the calling thread.
			updateDownloadingECoupon();
			}

		private void updateDownloadingECoupon()
			{
			stopNotifyingRegistrationStatus();

			Controls.Remove(m_inputControlsPanel);
			Controls.Add(m_postRegistrationControlsPanel);
			m_postRegistrationControlsPanel.Location = m_controlsPanelLoaction;
			m_notifyByEmailCheckBox.Visible = false;
			m_neverRegisterCheckBox.Visible = false;
			m_postRegistrationControlsPanel.ShowECouponControls(false);

			System.IO.Stream image = ImageResources.WaitImage;
			if ( null != image)
				m_postRegistrationControlsPanel.StatusImage = Image.FromStream(image);

			m_tryAgainButton.Visible = false;

			m_actionButton.Visible = false;

			// startNotifyingActionStatus sets the wait image again, retags Cancel as Cancel and
			// starts the animation.
			startNotifyingActionStatus(@"Downloading ECoupon");

			// This overrides the Cancel tag just set, so during a download the button exits
			// instead of raising CancelRegistration.
			m_cancelButton.Tag = (int)CancelButtonValues.Exit;
			m_cancelButton.Text = @"Exit";
									
			// Raised last, so the waiting screen is already in place before the listener starts
			// the download.
			if (this.DownloadECoupon != null)
				DownloadECoupon();
			}


		#region Visual Control Event Handlers

		/// <summary>
		/// Checked hides Register and locks the inputs, leaving only Exit, which then raises
		/// NeverRegister. Unchecked restores Register, enabled only if Business or Personal is
		/// selected.
		/// </summary>
		private void m_neverRegisterCheckBox_CheckedChanged(object sender, System.EventArgs e)
			{
			if ( m_neverRegisterCheckBox.Checked )
				{
				// turn off register button, leave cancel button
				m_actionButton.Visible = false;
				m_cancelButton.Enabled = true;
				m_cancelButton.Tag = (int)CancelButtonValues.Exit;
				m_cancelButton.Text = m_resourceManager.GetString("IDS_EXIT");

				m_inputControlsPanel.Enabled = false;
				m_notifyByEmailCheckBox.Enabled = false;

				this.Update();
				}			
			else
				{
				// turn on register button and turn other controls back on
				m_cancelButton.Tag = (int)CancelButtonValues.Exit;
				m_cancelButton.Text = m_resourceManager.GetString("IDS_EXIT");
				m_actionButton.Visible = true;
				if ( m_inputControlsPanel.ProductUse == ProductUseValues.Business ||
					 m_inputControlsPanel.ProductUse == ProductUseValues.Personal )
					m_actionButton.Enabled = true;
				else
					m_actionButton.Enabled = false;
				m_actionButton.Tag = (int)ActionButtonValues.Register;
				m_actionButton.Text = m_resourceManager.GetString("IDS_REGISTER");

				m_inputControlsPanel.Enabled = true;
				m_cancelButton.Enabled = true;
				m_notifyByEmailCheckBox.Enabled = true;

				this.Update();
				}
			}

		#endregion  // Visual Control Event Handlers


		/// <summary>
		/// Fixed pixel layout for a 692 by 502 client area; the three buttons sit side by side on
		/// one row.
		/// </summary>
		private void InitializeComponent()
		{
			m_actionButton = new System.Windows.Forms.Button();
			m_cancelButton = new System.Windows.Forms.Button();
			m_privacyStatementLinkLabel = new System.Windows.Forms.LinkLabel();
			m_registrationIntroLabel = new System.Windows.Forms.Label();
			m_tryAgainButton = new System.Windows.Forms.Button();
			m_notifyByEmailCheckBox = new System.Windows.Forms.CheckBox();
			m_neverRegisterCheckBox = new System.Windows.Forms.CheckBox();
			m_infoSentDetailLinkLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// m_actionButton
			// 
			this.m_actionButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_actionButton.Location = new System.Drawing.Point(416, 464);
			this.m_actionButton.Name = "m_actionButton";
			this.m_actionButton.Size = new System.Drawing.Size(112, 24);
			this.m_actionButton.TabIndex = 4;
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_cancelButton.Location = new System.Drawing.Point(536, 464);
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.Size = new System.Drawing.Size(112, 24);
			this.m_cancelButton.TabIndex = 5;
			// 
			// m_privacyStatementLinkLabel
			// 
			this.m_privacyStatementLinkLabel.Location = new System.Drawing.Point(456, 407);
			this.m_privacyStatementLinkLabel.Name = "m_privacyStatementLinkLabel";
			this.m_privacyStatementLinkLabel.Size = new System.Drawing.Size(192, 23);
			this.m_privacyStatementLinkLabel.TabIndex = 2;
			this.m_privacyStatementLinkLabel.TabStop = true;
			this.m_privacyStatementLinkLabel.Text = "Evritra Privacy Policy";
			this.m_privacyStatementLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_privacyStatementLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_privacyStatementLinkLabel_LinkClicked);
			// 
			// m_registrationIntroLabel
			// 
			this.m_registrationIntroLabel.Location = new System.Drawing.Point(47, 67);
			this.m_registrationIntroLabel.Name = "m_registrationIntroLabel";
			this.m_registrationIntroLabel.Size = new System.Drawing.Size(600, 44);
			this.m_registrationIntroLabel.TabIndex = 3;
			this.m_registrationIntroLabel.Text = "label1";
			// 
			// m_tryAgainButton
			// 
			this.m_tryAgainButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_tryAgainButton.Location = new System.Drawing.Point(296, 464);
			this.m_tryAgainButton.Name = "m_tryAgainButton";
			this.m_tryAgainButton.Size = new System.Drawing.Size(112, 24);
			this.m_tryAgainButton.TabIndex = 3;
			this.m_tryAgainButton.Text = "button1";
			// 
			// m_notifyByEmailCheckBox
			// 
			this.m_notifyByEmailCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_notifyByEmailCheckBox.Location = new System.Drawing.Point(48, 408);
			this.m_notifyByEmailCheckBox.Name = "m_notifyByEmailCheckBox";
			this.m_notifyByEmailCheckBox.Size = new System.Drawing.Size(208, 24);
			this.m_notifyByEmailCheckBox.TabIndex = 0;
			this.m_notifyByEmailCheckBox.Text = "checkBox1";
			// 
			// m_neverRegisterCheckBox
			// 
			this.m_neverRegisterCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_neverRegisterCheckBox.Location = new System.Drawing.Point(48, 388);
			this.m_neverRegisterCheckBox.Name = "m_neverRegisterCheckBox";
			this.m_neverRegisterCheckBox.Size = new System.Drawing.Size(168, 24);
			this.m_neverRegisterCheckBox.TabIndex = 1;
			// 
			// m_infoSentDetailLinkLabel
			// 
			this.m_infoSentDetailLinkLabel.Location = new System.Drawing.Point(456, 388);
			this.m_infoSentDetailLinkLabel.Name = "m_infoSentDetailLinkLabel";
			this.m_infoSentDetailLinkLabel.Size = new System.Drawing.Size(192, 23);
			this.m_infoSentDetailLinkLabel.TabIndex = 6;
			this.m_infoSentDetailLinkLabel.TabStop = true;
			this.m_infoSentDetailLinkLabel.Text = "Details on information sent to Evritra";
			this.m_infoSentDetailLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// RegistrationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 502);
			this.Controls.Add(this.m_infoSentDetailLinkLabel);
			this.Controls.Add(this.m_neverRegisterCheckBox);
			this.Controls.Add(this.m_notifyByEmailCheckBox);
			this.Controls.Add(this.m_tryAgainButton);
			this.Controls.Add(this.m_registrationIntroLabel);
			this.Controls.Add(this.m_privacyStatementLinkLabel);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_actionButton);
			this.Name = "RegistrationForm";
			this.ResumeLayout(false);
		}


		#endregion  // private methods

		#region private members

		/// <summary>
		/// Stored as ints in m_actionButton.Tag and read back by m_actionButton_Click and
		/// m_inputControlsPanel_ProductUseSelectionChanged.
		/// </summary>
		private enum ActionButtonValues
			{
			Register = 0,
			SaveCoupon = 1,
			SaveRegData = 2,
			TryAgainDownloadECoupon = 3,
			}

		/// <summary>
		/// Stored as ints in m_tryAgainButton.Tag; TryAgainRegister also gates
		/// updateNetworkConnectionAvailable.
		/// </summary>
		private enum TryAgainValues
			{
			TryAgainRegister = 0,
			Print = 1,
			TryAgainDownloadCoupon = 2,
			}

		/// <summary>
		/// Cancel stops the animation and raises CancelRegistration; Exit hides the form and then
		/// closes it or raises NeverRegister.
		/// </summary>
		private enum CancelButtonValues
			{
			Cancel = 0,
			Exit = 1,
			}

		
		// key data object passed around
		private RegistrationData m_regData;

		// misc stuff
		private ResourceManager m_resourceManager;
		private ECoupon m_coupon;

		/// <summary>
		/// Both panels use this size and location, so only one of them is in Controls at a time.
		/// </summary>
		private Size m_controlsPanelSize = new Size(708, 420);
		private Point m_controlsPanelLoaction = new Point(0, 60);
		private Hudson2Banner m_banner;
		private RegistrationInputControlsPanel m_inputControlsPanel;
		private PostRegistrationControlsPanel m_postRegistrationControlsPanel;

		// used to show the user the status of the registration
		private System.Windows.Forms.Timer m_updateRegisteringLabelTimer;
		private LabelEllipser m_labelEllipser;

		// UI elements
		private System.Windows.Forms.Button m_actionButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_tryAgainButton;
		private System.Windows.Forms.CheckBox m_notifyByEmailCheckBox;
		private System.Windows.Forms.CheckBox m_neverRegisterCheckBox;
		private System.Windows.Forms.LinkLabel m_privacyStatementLinkLabel;
		private System.Windows.Forms.LinkLabel m_infoSentDetailLinkLabel;
		private System.Windows.Forms.Label m_registrationIntroLabel;

		// other member variables
		private bool m_downloadECouponOnly = false;
		private string m_currentStatusMessage = null;

		#endregion // private members

		/// <summary>
		/// Makes sure no timer keeps ticking, whichever screen the form is closed from.
		/// </summary>
		private void RegistrationForm_Closing(object sender, CancelEventArgs e)
		{
			stopNotifyingRegistrationStatus();
		}

		private void m_privacyStatementLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (this.LaunchPrivacyStatement != null)
				LaunchPrivacyStatement();
		}

		
		/// <summary>
		/// Brings the dialog to the foreground and puts focus in the input panel once it first
		/// loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			this.Activate();
			this.BringToFront();

			m_inputControlsPanel.Focus();			   
		}

		/// <summary>
		/// Shows the details dialog modally; a form shown with ShowDialog is hidden rather than
		/// disposed on close, so it is disposed here.
		/// </summary>
		private void m_infoSentDetailLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
			{
			InfoDetailsForm infoForm = new InfoDetailsForm();
			infoForm.StartPosition = FormStartPosition.CenterParent;			
			infoForm.ShowDialog();
			infoForm.Dispose();
			}

		}
	}
