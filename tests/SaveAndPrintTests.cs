/*
 * Covers two end-to-end flows. The first points the base URL at a missing script so registration
 * fails; it saves the data and a desktop shortcut, then starts again to check that the saved data
 * refills the form, that the request is recorded and that both files are removed after success.
 * The second starts already registered with a downloaded coupon, saves the coupon through the save
 * dialog, prints it, and reads the new PDF back with pdftotext.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RendavanRegistration;
using Xunit;

public class SaveAndPrintTests
{
	private static readonly string Desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

	[Fact]
	public void FailedRegistrationIsSavedRefilledOnNextStartAndRemovedAfterRegistering()
	{
		// The stored path uses backslashes; they are turned into forward slashes so the file
		// system here accepts it.
		string saved = RegistryValues.SavedUserRegistrationDataPath.Replace('\\', '/');
		string shortcut = Path.Combine(Desktop, GlobalValues.ShortcutName);
		Directory.CreateDirectory(Desktop);
		// The saved file is cleared first, so the later checks see only what this run wrote.
		File.Delete(saved);
		App.Coupon(false);
		App.State(0);
		// finally restores App.RegistrationUrl, so later tests reach the working endpoint.
		RegistryValues.BaseRegistrationUrl = "http://registration.example/cgi-bin/missing.cgi?";
		try
		{
			App.Run(App.Main,
				form => App.Register(form, ProductUseValues.Business, "Ann", "Smith", "ann@example.com", "Acme"),
				form => App.Status(form) == "Registration Failed" && App.Click(form, "m_actionButton"),
				form => App.Status(form) == "Registration Data Saved" && App.Click(form, "m_cancelButton"));
		}
		finally { RegistryValues.BaseRegistrationUrl = App.RegistrationUrl; }
		// The file is read as raw bytes; neither the last name nor the address may appear in
		// clear.
		string stored = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(saved));
		Assert.DoesNotContain("Smith", stored);
		Assert.DoesNotContain("ann@example.com", stored);
		Assert.Contains("Target=", File.ReadAllText(shortcut));

		App.Run(App.Main,
			form =>
			{
				RegistrationInputControlsPanel panel = App.Field<RegistrationInputControlsPanel>(form, "m_inputControlsPanel");
				Assert.Equal(ProductUseValues.Business, panel.ProductUse);
				Assert.Equal("Ann", panel.FirstName);
				Assert.Equal("Smith", panel.LastName);
				Assert.Equal("ann@example.com", panel.EmailAddress);
				Assert.Equal("Acme", panel.CompName);
				return App.Click(form, "m_actionButton");
			},
			form => App.Status(form) == "Registration Successful" && App.Click(form, "m_cancelButton"));
		// The last recorded request body starts with the fields in this order, with '@'
		// percent-encoded as %40.
		Assert.StartsWith("FName=Ann&LName=Smith&EmailName=ann%40example.com&CompanyName=Acme&", App.Recorded().Last());
		Assert.False(File.Exists(saved));
		Assert.False(File.Exists(shortcut));
	}

	[Fact]
	public void CouponIsSavedThroughTheSaveDialogAndPrinted()
	{
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
		string pdfs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
		// The PDFs already present are noted, so the new one can be found later by set difference.
		string[] before = Directory.Exists(pdfs) ? Directory.GetFiles(pdfs) : new string[0];
		App.Coupon(true);
		App.State(1, eCouponDownloaded: 1);
		App.Run(App.Main,
			form => App.Field<PostRegistrationControlsPanel>(form, "m_postRegistrationControlsPanel").CouponCode.EndsWith("2Q9D")
				&& App.Click(form, "m_actionButton"),
			form =>
			{
				if (form is RegistrationForm)
					return false;
				// In the save dialog the file-name box is the plain ComboBox with empty text; the
				// exact type match skips derived combo types.
				form.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = file;
				form.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
				return true;
			},
			form => form is RegistrationForm && App.Click(form, "m_tryAgainButton"),
			form => Directory.Exists(pdfs) && Directory.GetFiles(pdfs).Length > before.Length && App.Click(form, "m_cancelButton"));

		ECoupon saved = new ECoupon();
		Assert.True(new ECouponFileReader(file).LoadECoupon(saved));
		Assert.Equal("REG10-4F7K-2Q9D", saved.Code);
		Assert.Equal("http://shop.example/redeem?offer=REG10", saved.URL);

		string pdf = Directory.GetFiles(pdfs).Except(before).Single();
		// Waits a second after the file appears before reading it.
		System.Threading.Thread.Sleep(1000);
		Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 });
		// U+FB00 is the "ff" ligature. Replacing it lets the extracted "offer" in the URL match
		// plain text.
		string text = pdftotext.StandardOutput.ReadToEnd().Replace("\uFB00", "ff");
		Assert.Contains("Save 10% on your next Evritra accessory.", text);
		Assert.Contains("http://shop.example/redeem?offer=REG10", text);
		Assert.Contains("REG10-4F7K-2Q9D", text);
	}
}
