/*
 * Drives the registration program's startup through xUnit: each test first calls App.State to set
 * the starting registration state, then runs App.Main through App.Run. Callbacks passed to App.Run
 * receive the forms shown, check their controls and click through them, and return a bool. The
 * input helper pulls the private input panel out of a form by its field name. The error helper
 * reads the message an ErrorProvider holds for one text box, so validation results can be checked
 * without any tooltip being shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RendavanRegistration;
using Xunit;

public class RegistrationStartTests
{
	private static RegistrationInputControlsPanel input(Form form)
	{
		return App.Field<RegistrationInputControlsPanel>(form, "m_inputControlsPanel");
	}

	private static string error(Form form, string box)
	{
		RegistrationInputControlsPanel panel = input(form);
		// The provider is found by appending "ErrorProvider" to the box's field name, so
		// m_lastNameTextBox pairs with m_lastNameTextBoxErrorProvider. GetError returns an empty
		// string when no error is set, which the first-name check relies on.
		return App.Field<ErrorProvider>(panel, box + "ErrorProvider").GetError(App.Field<TextBox>(panel, box));
	}

	[Fact]
	public void StartRoutingExitsWhenNeverRegisterOrRegisteredOrAlreadyRunning()
	{
		// Covers three startup cases in which App.Run is expected to report false: the
		// never-register flag is set, the registration status is already 1, or another process
		// with the program's name is running.
		App.State(0, neverRegister: 1);
		Assert.False(App.Run(App.Main));
		App.State(1);
		Assert.False(App.Run(App.Main));

		App.State(0);
		// Copies the system sleep binary into a fresh temp directory under the program's name and
		// runs it for 30 seconds, so a process with that name exists while Main starts; finally
		// kills it so it does not outlive the test.
		string fake = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(fake);
		File.Copy("/bin/sleep", Path.Combine(fake, "RendavanRegistration"));
		Process other = Process.Start(Path.Combine(fake, "RendavanRegistration"), "30");
		try { Assert.False(App.Run(App.Main)); }
		finally { other.Kill(); }
	}

	[Fact]
	public void WithoutInternetTheNoConnectionScreenShows()
	{
		App.State(0);
		// Connectivity is turned off through App.Online; finally turns it back on and strips the
		// added hosts line, even when an assertion fails.
		App.Online(false);
		try
		{
			// With no connection the form offers only a way out: the action button is hidden and
			// cancel reads "Exit".
			Assert.True(App.Run(App.Main, form =>
			{
				Assert.Equal("No Internet connection", App.Status(form));
				Assert.False(App.Field<Button>(form, "m_actionButton").Visible);
				Assert.Equal("Exit", App.Field<Button>(form, "m_cancelButton").Text);
				return App.Click(form, "m_cancelButton");
			}));

			// Another of the hosts it tries resolves: the Internet is there, the form shows.
			File.AppendAllText("/etc/hosts", "127.0.0.1 www.ibm.com\n");
			App.Run(App.Main, form => App.Field<Button>(form, "m_actionButton").Visible && App.Click(form, "m_cancelButton"));
		}
		finally
		{
			// Removes every hosts line that contains the name added above, leaving the rest of the
			// file unchanged.
			File.WriteAllLines("/etc/hosts", File.ReadAllLines("/etc/hosts").Where(l => !l.Contains("www.ibm.com")).ToArray());
			App.Online(true);
		}
	}

	[Fact]
	public void FormShowsFieldsPerUseAndValidatesThem()
	{
		App.State(0);
		App.Run(App.Main, form =>
		{
			RegistrationInputControlsPanel panel = input(form);
			ComboBox use = App.Field<ComboBox>(panel, "m_productUseComboBox");
			Button register = App.Field<Button>(form, "m_actionButton");
			// Item 0 is a placeholder, so register stays disabled until a real use is chosen.
			Assert.Equal(new[] { "Select one", "Personal", "Business", "U.S Government" }, use.Items.Cast<string>());
			Assert.False(register.Enabled);

			// Government use shows a notice, hides the name fields and keeps register disabled.
			panel.ProductUse = ProductUseValues.USGovernment;
			Assert.True(App.Field<Label>(panel, "m_usGovNoticeLabel").Visible);
			Assert.False(App.Field<TextBox>(panel, "m_firstNameTextBox").Visible);
			Assert.False(register.Enabled);

			panel.ProductUse = ProductUseValues.Personal;
			Assert.True(register.Enabled);
			Assert.True(App.Field<TextBox>(panel, "m_emailAddressTextBox").Visible);
			Assert.False(App.Field<TextBox>(panel, "m_companyNameTextBox").Visible);
			// With only a first name and the malformed address "ann@" filled in, each field gets
			// its own message: none for the filled name, "required" for the empty last name,
			// "invalid" for the address.
			panel.FirstName = "Ann";
			panel.EmailAddress = "ann@";
			Assert.False(panel.validateFormData());
			Assert.Equal("", error(form, "m_firstNameTextBox"));
			Assert.Equal("This field is required", error(form, "m_lastNameTextBox"));
			Assert.Equal("The e-mail address is invalid", error(form, "m_emailAddressTextBox"));
			panel.LastName = "Lee";
			panel.EmailAddress = "ann.lee@example.com";
			Assert.True(panel.validateFormData());

			// Switching to Business adds a company field, so the same data that passed for
			// Personal now fails because that field is empty.
			panel.ProductUse = ProductUseValues.Business;
			Assert.True(App.Field<TextBox>(panel, "m_companyNameTextBox").Visible);
			Assert.False(panel.validateFormData());
			Assert.Equal("This field is required", error(form, "m_companyNameTextBox"));
			return App.Click(form, "m_cancelButton");
		});
	}

	[Fact]
	public void NeverRegisterAndExitSetsTheFlagAndLaterStartsExit()
	{
		App.State(0);
		App.Run(App.Main, form =>
		{
			// Checking never-register hides the register button. Cancelling then stores 1 in
			// NeverRegisterStatus, and the next start returns false, as in the first test.
			App.Field<CheckBox>(form, "m_neverRegisterCheckBox").Checked = true;
			Assert.False(App.Field<Button>(form, "m_actionButton").Visible);
			return App.Click(form, "m_cancelButton");
		});
		Assert.Equal(1, RegistryValues.NeverRegisterStatus);
		Assert.False(App.Run(App.Main));
	}

	[Fact]
	public void DetailsDialogOpensAndPrivacyLinkStartsTheStatement()
	{
		App.State(0);
		// The log is deleted first so the final check can only match entries from this run.
		File.Delete(App.Log);
		// The second callback returns false until the form it is given is the details dialog. The
		// third clicks the privacy link back on the main form.
		App.Run(App.Main,
			form => App.ClickLink(form, "m_infoSentDetailLinkLabel"),
			form =>
			{
				if (!(form is InfoDetailsForm))
					return false;
				// The dialog's text sits one level down in child controls, so those children are
				// flattened before the search.
				Assert.Contains(form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()), c => c.Text == "* Installed memory");
				form.Close();
				return true;
			},
			form =>
			{
				Assert.True(App.Field<LinkLabel>(form, "m_privacyStatementLinkLabel").Visible);
				return App.ClickLink(form, "m_privacyStatementLinkLabel");
			},
			// privacy\privacy.en.htm exists, so Process.Start runs; with no browser here it
			// fails and the launcher logs that.
			form => File.ReadAllText(App.Log).Contains("LaunchPrivacyStatement: Source = Boolean StartWithShellExecuteEx")
				&& App.Click(form, "m_cancelButton"));
	}
}
