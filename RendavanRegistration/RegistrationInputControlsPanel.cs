/*
 * Builds a registration panel whose group box holds a product-use drop-down, a hidden notice label
 * and four labelled text fields, each field with its own error provider. Picking a product use
 * runs the selection handler, which shows the matching fields and passes the
 * ProductUseSelectionChanged subscribers true for Personal or Business and false otherwise.
 * Callers read and write the fields through the string properties and call validateFormData, which
 * checks the fields for the current use and marks each failure with an error icon. Entering a
 * field clears its icon. All visible text comes from the StringTable resources except two
 * product-use entries.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ApplicationLogger;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Text;
using System.Management;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Resources;

namespace RendavanRegistration
{
    public class RegistrationInputControlsPanel : System.Windows.Forms.Panel
    {
        private const string EMAILMATCHINGREGEXP =
            @"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$";

        /// <summary>
        /// Backing delegate for ProductUseSelectionChanged. The selection handler calls it with
        /// true for Personal or Business and false for SelectOne or USGovernment.
        /// </summary>
        private ProductUseSelectionDelegate m_productUseSelectionChanged;

        /// <summary>
        /// The Synchronized accessors lock the panel instance, so concurrent add and remove calls
        /// on the delegate field do not overwrite each other.
        /// </summary>
        public event ProductUseSelectionDelegate ProductUseSelectionChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_productUseSelectionChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_productUseSelectionChanged -= value;
            }
        }
        /// <summary>
        /// The rows lie below the form's intro label, which covers the panel's top 55 px.
        /// </summary>
        public RegistrationInputControlsPanel(Size panelSize)
        {
            // The size must be set before initializeControls runs, because the group box copies
            // this.Size once when it is created.
            this.Size = panelSize;
            // Labels sit at x 40 and are 100 px wide, ending at 140, so inputs start at x 150
            // after a 10 px gap. Rows step 35 px, from y 75 to y 215.
            m_productUseLabelLocation = new Point(40, 75);
            m_productUseComboBoxLocation = new Point(150, 75);
            // The notice shares the first-name box's position. The two never show together,
            // because selecting USGovernment hides every field before the notice is shown.
            m_usGovNoticeLabelLocation = new Point(150, 110);
            // At 80 px tall the notice reaches y 190, covering the first-name row, the last-name
            // row and part of the email row, all of which are hidden whenever it shows.
            m_usGovNoticeLabelSize = new Size(400, 80);
            m_firstNameLabelLocation = new Point(40, 110);
            m_firstNameTextBoxLocation = new Point(150, 110);
            m_lastNameLabelLocation = new Point(40, 145);
            m_lastNameTextBoxLocation = new Point(150, 145);
            m_emailAddressLabelLocation = new Point(40, 180);
            m_emailAddressTextBoxLocation = new Point(150, 180);
            m_companyNameLabelLocation = new Point(40, 215);
            m_companyNameTextBoxLocation = new Point(150, 215);
            // initializeControls reads the location and size fields assigned above, so they must
            // be set first.
            initializeControls();
        }
        /// <summary>
        /// Creates every child control inside one group box, loads texts from the resources and
        /// wires the combo and text box handlers. All four fields are left hidden to match the
        /// initial SelectOne choice.
        /// </summary>
        private void initializeControls()
        {
            m_resourceManager = new System.Resources.ResourceManager("RendavanRegistration.StringTables.StringTable", Assembly.GetExecutingAssembly());
            m_inputControlsGroupBox = new System.Windows.Forms.GroupBox();
            m_inputControlsGroupBox.FlatStyle = FlatStyle.System;
            // The group box takes the panel size as it is at this moment. No Dock is set here, so
            // it does not follow later changes to the panel's size.
            m_inputControlsGroupBox.Size = this.Size;
            m_inputControlsGroupBox.Text = m_resourceManager.GetString("IDS_REG_INFO");
            this.Controls.Add(m_inputControlsGroupBox);

            m_productUseLabel = new System.Windows.Forms.Label();
            m_productUseLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            m_productUseLabel.Text = m_resourceManager.GetString("IDS_PROD_USE");
            m_inputControlsGroupBox.Controls.Add(m_productUseLabel);
            m_productUseLabel.Width = 100;
            m_productUseLabel.Location = m_productUseLabelLocation;

            m_productUseComboBox = new ReadOnlyComboBox();
            m_inputControlsGroupBox.Controls.Add(m_productUseComboBox);
            m_productUseComboBox.Width = 300;
            m_productUseComboBox.Location = m_productUseComboBoxLocation;

            // Item order is a contract. ProductUse casts SelectedIndex directly to
            // ProductUseValues, and the selection handler and validateFormData compare the index
            // with its values, so inserting or reordering items shifts every meaning.
            this.m_productUseComboBox.Items.Add(m_resourceManager.GetString("IDS_SELECT_ONE"));
            this.m_productUseComboBox.Items.Add(m_resourceManager.GetString("IDS_PERSONAL"));
            // This entry is a literal, unlike the resource-loaded entries above.
            this.m_productUseComboBox.Items.Add("Business");
            // The government entry exists only when the UI culture's language is English, so
            // USGovernment can be selected only then.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "en")
            {
                this.m_productUseComboBox.Items.Add("U.S Government");
            }
            // SelectOne is chosen before the handler is attached, so this first selection neither
            // runs the handler nor calls the event delegate. The delegate cannot have subscribers
            // while the constructor is still running.
            this.m_productUseComboBox.SelectedIndex = (int)ProductUseValues.SelectOne;
            this.m_productUseComboBox.SelectedIndexChanged += new System.EventHandler(this.m_productUseComboBox_SelectedIndexChanged);

            
            this.m_usGovNoticeLabel = new Label();
            this.m_usGovNoticeLabel.AutoSize = false;
            this.m_usGovNoticeLabel.Location = m_usGovNoticeLabelLocation;
            this.m_usGovNoticeLabel.Size = m_usGovNoticeLabelSize ;
            this.m_inputControlsGroupBox.Controls.Add(this.m_usGovNoticeLabel);
            this.m_usGovNoticeLabel.Text = m_resourceManager.GetString("IDS_US_GOV_MSG");
            // Hidden until USGovernment is chosen; the selection handler is the only code here
            // that shows it.
            this.m_usGovNoticeLabel.Visible = false;
            
                      
            m_firstNameLabel = new System.Windows.Forms.Label();
            m_firstNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            m_firstNameLabel.Text = m_resourceManager.GetString("IDS_FNAME"); 
            m_inputControlsGroupBox.Controls.Add(m_firstNameLabel);
            m_firstNameLabel.Width = 100;
            m_firstNameLabel.Location = m_firstNameLabelLocation;

            m_firstNameTextBox = new RegistrationInputTextBox();
            m_firstNameTextBox.AutoSize = false;
            m_inputControlsGroupBox.Controls.Add(m_firstNameTextBox);
            m_firstNameTextBox.Width = 300;
            m_firstNameTextBox.Location = m_firstNameTextBoxLocation;
            m_firstNameTextBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);

            // Each text box has its own provider, so setting or clearing one field's error leaves
            // the other fields' icons alone.
            m_firstNameTextBoxErrorProvider = new System.Windows.Forms.ErrorProvider();
            m_firstNameTextBoxErrorProvider.SetIconAlignment(m_firstNameTextBox, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            // Never blinking keeps the error icon steady instead of flashing (a blink rate of zero,
            // which means the same on Windows, throws under Mono).
            m_firstNameTextBoxErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            // The icon sits 5 px to the right of the box's right edge, which is at x 450 (150 +
            // 300).
            m_firstNameTextBoxErrorProvider.SetIconPadding(m_firstNameTextBox, 5);
            // Entering the box runs TextBox_Enter, which removes this box's error icon when the
            // user returns to correct it.
            this.m_firstNameTextBox.Enter += new EventHandler(this.TextBox_Enter);
            


            m_lastNameLabel = new System.Windows.Forms.Label();
            m_lastNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            m_lastNameLabel.Text = m_resourceManager.GetString("IDS_LNAME");
            m_inputControlsGroupBox.Controls.Add(m_lastNameLabel);
            m_lastNameLabel.Width = 100;
            m_lastNameLabel.Location = m_lastNameLabelLocation;

            m_lastNameTextBox = new RegistrationInputTextBox();
            m_lastNameTextBox.AutoSize = false;
            m_inputControlsGroupBox.Controls.Add(m_lastNameTextBox);
            m_lastNameTextBox.Width = 300;
            m_lastNameTextBox.Location = m_lastNameTextBoxLocation;
            m_lastNameTextBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);

            m_lastNameTextBoxErrorProvider = new System.Windows.Forms.ErrorProvider();
            m_lastNameTextBoxErrorProvider.SetIconAlignment(m_lastNameTextBox, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            m_lastNameTextBoxErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            m_lastNameTextBoxErrorProvider.SetIconPadding(m_lastNameTextBox, 5);
            this.m_lastNameTextBox.Enter += new EventHandler(this.TextBox_Enter);



            m_emailAddressLabel = new System.Windows.Forms.Label();
            m_emailAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            m_emailAddressLabel.Text = m_resourceManager.GetString("IDS_EMAIL_ADDRESS");
            m_inputControlsGroupBox.Controls.Add(m_emailAddressLabel);
            m_emailAddressLabel.Width = 100;
            m_emailAddressLabel.Location = m_emailAddressLabelLocation;

            m_emailAddressTextBox = new RegistrationInputTextBox();
            m_emailAddressTextBox.AutoSize = false;
            m_inputControlsGroupBox.Controls.Add(m_emailAddressTextBox);
            m_emailAddressTextBox.Width = 300;
            m_emailAddressTextBox.Location = m_emailAddressTextBoxLocation;
            m_emailAddressTextBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);

            m_emailAddressTextBoxErrorProvider = new System.Windows.Forms.ErrorProvider();
            m_emailAddressTextBoxErrorProvider.SetIconAlignment(m_emailAddressTextBox, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            m_emailAddressTextBoxErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            m_emailAddressTextBoxErrorProvider.SetIconPadding(m_emailAddressTextBox, 5);
            this.m_emailAddressTextBox.Enter += new EventHandler(this.TextBox_Enter);


            

            m_companynameLabel = new System.Windows.Forms.Label();
            m_companynameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            m_companynameLabel.Text = m_resourceManager.GetString("IDS_COMP_NAME");
            m_inputControlsGroupBox.Controls.Add(m_companynameLabel);
            m_companynameLabel.Width = 100;
            m_companynameLabel.Location = m_companyNameLabelLocation;

            m_companyNameTextBox = new RegistrationInputTextBox();
            m_companyNameTextBox.AutoSize = false;
            m_inputControlsGroupBox.Controls.Add(m_companyNameTextBox);
            m_companyNameTextBox.Width = 300;
            m_companyNameTextBox.Location = m_companyNameTextBoxLocation;
            m_companyNameTextBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);

            m_companyNameTextBoxErrorProvider = new System.Windows.Forms.ErrorProvider();
            m_companyNameTextBoxErrorProvider.SetIconAlignment(m_companyNameTextBox, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            m_companyNameTextBoxErrorProvider.SetIconPadding(m_companyNameTextBox, 5);
            m_companyNameTextBoxErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.m_companyNameTextBox.Enter += new EventHandler(this.TextBox_Enter);

            // Starts with every field hidden, matching the SelectOne entry selected above. The
            // product-use row stays visible.
            showAllUserInputControls(false);
            // Update repaints any invalidated area now rather than waiting for the next paint
            // message.
            this.Update();
        }
        /// <summary>
        /// Maps the chosen index to a layout. SelectOne hides all fields; Personal shows first
        /// name, last name and email; Business shows all four; USGovernment hides the fields and
        /// shows the notice. Personal and Business pass true to the subscribers, and the other two
        /// pass false.
        /// </summary>
        private void m_productUseComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.m_productUseComboBox.SelectedIndex == (int)ProductUseValues.SelectOne)
            {
                this.m_usGovNoticeLabel.Visible = false;
                m_productUseSelectionChanged(false);
                showAllUserInputControls(false);
            }

            else if (this.m_productUseComboBox.SelectedIndex == (int)ProductUseValues.Personal)
            {
                this.m_usGovNoticeLabel.Visible = false;
                m_productUseSelectionChanged(true);
                // Hiding everything first is what hides the company row when switching from
                // Business, since showPersonalUserInputControls never touches it.
                showAllUserInputControls(false);      
                showPersonalUserInputControls(true);
            }
            else if (this.m_productUseComboBox.SelectedIndex == (int)ProductUseValues.Business)
            {
                this.m_usGovNoticeLabel.Visible = false;
                m_productUseSelectionChanged(true);
                showAllUserInputControls(true);
            }
            else if (this.m_productUseComboBox.SelectedIndex == (int)ProductUseValues.USGovernment)
            {
                // The notice covers the fields' area, so the fields are hidden whenever it shows.
                m_productUseSelectionChanged(false);
                showAllUserInputControls(false);
                this.m_usGovNoticeLabel.Visible = true;
            }
            this.Update();
        }     
        private void textBox_TextChanged(object sender, System.EventArgs e)
        {
            
            if (sender == m_firstNameTextBox)
            {
                return;
            }
            if (sender == m_lastNameTextBox)
            {
                return;
            }
            if (sender == m_emailAddressTextBox)
            {
                return;
            }
            if(sender == m_companyNameTextBox)
            {
                return;
            }
        }     
        /// <summary>
        /// Converts directly between the combo index and ProductUseValues, relying on the
        /// item-order contract. Assigning a value that changes the index raises
        /// SelectedIndexChanged, so the setter also updates the layout and notifies subscribers.
        /// Setting USGovernment when the UI language is not English throws
        /// ArgumentOutOfRangeException, because that item was never added.
        /// </summary>
        public ProductUseValues ProductUse
        {
            get
            {
                return (ProductUseValues)this.m_productUseComboBox.SelectedIndex;
            }
            set 
            {
                this.m_productUseComboBox.SelectedIndex = (int)value;
            }
        }
        /// <summary>
        /// Returns the box's text as typed, untrimmed. Validation and the email check work on
        /// copies and never change it.
        /// </summary>
        public string FirstName
        {
            get
            {
                return m_firstNameTextBox.Text;
            }
            set
            {
                m_firstNameTextBox.Text = value;
            }
        }

        public string LastName
        {
            get
            {
                return m_lastNameTextBox.Text;
            }
            set
            {
                m_lastNameTextBox.Text = value;
            }
        }
        public string EmailAddress
        {
            get
            {
                return m_emailAddressTextBox.Text;
            }
            set
            {
                m_emailAddressTextBox.Text = value;
            }
        }
        /// <summary>
        /// Returns the company text even when the company row is hidden, so text typed under
        /// Business is still there after a switch to Personal.
        /// </summary>
        public string CompName
        {
            get
            {
                return m_companyNameTextBox.Text;
            }
            set
            {
                m_companyNameTextBox.Text = value;
            }
        }     
        /// <summary>
        /// Toggles the four label and text box pairs together. The product-use row and the notice
        /// label are left as they are.
        /// </summary>
        private void showAllUserInputControls(bool show)
        {
            m_firstNameLabel.Visible = show;
            m_lastNameLabel.Visible = show;
            m_emailAddressLabel.Visible = show;
            m_companynameLabel.Visible = show;
            m_firstNameTextBox.Visible = show;
            m_lastNameTextBox.Visible = show;
            m_emailAddressTextBox.Visible = show;
            m_companyNameTextBox.Visible = show;
        }
        /// <summary>
        /// Works like showAllUserInputControls but skips the company pair, so a caller that needs
        /// the company row gone must hide everything first.
        /// </summary>
        private void showPersonalUserInputControls(bool show)
        {
            m_firstNameLabel.Visible = show;
            m_lastNameLabel.Visible = show;
            m_emailAddressLabel.Visible = show;
            m_firstNameTextBox.Visible = show;
            m_lastNameTextBox.Visible = show;
            m_emailAddressTextBox.Visible = show;
        }

         /// <remarks>
        /// Remarks: Test for validity and return true or false
        /// </remarks>   
        public bool validateFormData()
        {
            // Business runs the four-field check. Every other index, SelectOne and USGovernment
            // included, runs the three-field personal check. Failures set error icons, but a
            // passing field's earlier icon is not cleared here; only entering that box clears it.
            bool validFormData = false;

            if (this.m_productUseComboBox.SelectedIndex == (int)ProductUseValues.Business)
            {
                validFormData = validateFormForBusinessUse();
                
            }
            else
            {
                validFormData = validateFormForPersonalUse();
            }
            return (validFormData);
        }
        /// <summary>
        /// Any non-empty text passes, spaces included, so " " counts as a first name. Empty text
        /// sets the IDS_REQUIRED error and returns false.
        /// </summary>
        private bool validateFirstNameEntry()
        {
            bool validFirstName = false;

            if (this.m_firstNameTextBox.Text.Length > 0)
            {
                validFirstName = true;
            }
            else
            {
                this.m_firstNameTextBoxErrorProvider.SetError(this.m_firstNameTextBox, m_resourceManager.GetString("IDS_REQUIRED"));
            }
            return validFirstName;
        }        
        /// <summary>
        /// Applies the same rule as validateFirstNameEntry to the last-name box.
        /// </summary>
        private bool validateLastNameEntry()
        {
            bool validLastName = false;

            if (this.m_lastNameTextBox.Text.Length > 0)
            {
                validLastName = true;
            }
            else
            {
                this.m_lastNameTextBoxErrorProvider.SetError(this.m_lastNameTextBox, m_resourceManager.GetString("IDS_REQUIRED"));
            }
            return validLastName;
        }
        private bool validateEmailAddressEntry()
        {
            bool validEmail = false;

            if (this.m_emailAddressTextBox.Text.Length > 0)
            {
                if (isValidEmailAddress(this.m_emailAddressTextBox.Text))
                {
                    validEmail = true;
                }
                else
                {
                    this.m_emailAddressTextBoxErrorProvider.SetError(this.m_emailAddressTextBox, m_resourceManager.GetString("IDS_INVALID_EMAIL"));
                }
            }
            else
            {
                this.m_emailAddressTextBoxErrorProvider.SetError(this.m_emailAddressTextBox, m_resourceManager.GetString("IDS_REQUIRED"));
            }
            return validEmail;
        }
        /// <summary>
        /// Applies the same non-empty rule to the company box; only validateFormForBusinessUse
        /// calls it.
        /// </summary>
        private bool validateCompanyNameEntry()
        {
            bool validCompanyName = false;

            if (this.m_companyNameTextBox.Text.Length > 0)
            {
                validCompanyName = true;
            }
            else
            {
                this.m_companyNameTextBoxErrorProvider.SetError(this.m_companyNameTextBox, m_resourceManager.GetString("IDS_REQUIRED"));
            }
            return validCompanyName;

        }
        /// <summary>
        /// Returns false for null. Otherwise it lowercases and trims its local copy and tests it
        /// against EMAILMATCHINGREGEXP, building a new Regex on every call.
        /// </summary>
        private bool isValidEmailAddress(string emailAddress)
        {
            bool validEmail = false;
            if (emailAddress != null)
            {
                emailAddress = emailAddress.ToLower();
                emailAddress = emailAddress.Trim();
                Regex emailExpression = new Regex(EMAILMATCHINGREGEXP);
                Match m = emailExpression.Match(emailAddress);

                if (m.Success == true)
                {
                    validEmail = true;
                }
            }
            return (validEmail);
        }
        /// <summary>
        /// Runs all three checks without stopping at the first failure, so every empty or bad field
        /// gets its icon in one pass.
        /// </summary>
        private bool validateFormForPersonalUse()
        {

            bool validateResult = true;

            if (!validateFirstNameEntry())
            {
                validateResult = false;
            }
            if (!validateLastNameEntry())
            {
                validateResult = false;
            }
            if (!validateEmailAddressEntry())
            {
                validateResult = false;
            }
            return (validateResult);
        }
        /// <summary>
        /// Always runs both the personal checks and the company check, so all four fields can be
        /// flagged at once.
        /// </summary>
        private bool validateFormForBusinessUse()
        {
            bool validateResult = true;

            if (!validateFormForPersonalUse())
            {
                validateResult = false;
            }
            if (!validateCompanyNameEntry())
            {
                validateResult = false;
            }
            return (validateResult);
        }  
        /// <summary>
        /// Clears the error icon of whichever box received focus; passing an empty string to
        /// SetError removes the icon.
        /// </summary>
        private void TextBox_Enter(System.Object sender, System.EventArgs e)
        {
            if (sender == m_firstNameTextBox)
            {
                if (this.m_firstNameTextBoxErrorProvider != null)
                {
                    this.m_firstNameTextBoxErrorProvider.SetError(this.m_firstNameTextBox, "");
                }
            }
            else if (sender == m_lastNameTextBox)
            {
                if (this.m_lastNameTextBoxErrorProvider != null)
                {
                    this.m_lastNameTextBoxErrorProvider.SetError(this.m_lastNameTextBox, "");
                }
            }
            else if (sender == m_emailAddressTextBox)
            {
                if (this.m_emailAddressTextBoxErrorProvider != null)
                {
                    this.m_emailAddressTextBoxErrorProvider.SetError(this.m_emailAddressTextBox, "");
                }
            }
            else if (sender == m_companyNameTextBox)
            {
                if (this.m_companyNameTextBoxErrorProvider != null)
                {
                    this.m_companyNameTextBoxErrorProvider.SetError(this.m_companyNameTextBox, "");
                }
            }
        }


        #region Control Declaration

        private System.Windows.Forms.GroupBox m_inputControlsGroupBox;
        private System.Windows.Forms.Label m_productUseLabel;
        private System.Windows.Forms.Label m_firstNameLabel;
        private System.Windows.Forms.Label m_lastNameLabel;
        private System.Windows.Forms.Label m_emailAddressLabel;
        private System.Windows.Forms.Label m_companynameLabel;
        private System.Windows.Forms.Label m_usGovNoticeLabel;
        private ReadOnlyComboBox m_productUseComboBox;       
        private RegistrationInputTextBox m_firstNameTextBox;
        private RegistrationInputTextBox m_lastNameTextBox;
        private RegistrationInputTextBox m_emailAddressTextBox;
        private RegistrationInputTextBox m_companyNameTextBox;
        /// <summary>
        /// Positions are assigned in the constructor and read once by initializeControls, so moving
        /// a control means changing its value there.
        /// </summary>
        private System.Drawing.Point m_productUseLabelLocation;
        private System.Drawing.Point m_productUseComboBoxLocation;
        private System.Drawing.Point m_usGovNoticeLabelLocation;
        private System.Drawing.Point m_firstNameLabelLocation;
        private System.Drawing.Point m_firstNameTextBoxLocation;
        private System.Drawing.Point m_lastNameLabelLocation;
        private System.Drawing.Point m_lastNameTextBoxLocation;
        private System.Drawing.Point m_emailAddressLabelLocation;
        private System.Drawing.Point m_emailAddressTextBoxLocation;
        private System.Drawing.Point m_companyNameLabelLocation;
        private System.Drawing.Point m_companyNameTextBoxLocation;
        private System.Drawing.Size m_usGovNoticeLabelSize;
        /// <summary>
        /// One provider per text box, created in initializeControls. The validate methods set the
        /// errors, and TextBox_Enter clears them.
        /// </summary>
        private System.Windows.Forms.ErrorProvider m_firstNameTextBoxErrorProvider;
        private System.Windows.Forms.ErrorProvider m_lastNameTextBoxErrorProvider;
        private System.Windows.Forms.ErrorProvider m_emailAddressTextBoxErrorProvider;
        private System.Windows.Forms.ErrorProvider m_companyNameTextBoxErrorProvider;
        /// <summary>
        /// Loads the StringTable resources from this assembly. It is created in initializeControls
        /// and supplies the labels, two combo entries, the notice and the error messages.
        /// </summary>
        private System.Resources.ResourceManager m_resourceManager;
        #endregion
    }
}
