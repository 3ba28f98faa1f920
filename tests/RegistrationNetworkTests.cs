/*
 * Runs the registration program end to end through App, against the local RegistrationServer that
 * /etc/hosts points its host names to. All tests share one process, one server and one registry.
 * So each test first puts the eCoupon on or off the server with App.Coupon and sets the registry
 * state with App.State. It then drives the forms step by step and checks the recorded query and
 * the registry values afterward. The last tests use the engine, the connection monitor and the
 * downloader directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RendavanRegistration;
using Xunit;

public class RegistrationNetworkTests
{
	private static PostRegistrationControlsPanel post(Form form)
	{
		return App.Field<PostRegistrationControlsPanel>(form, "m_postRegistrationControlsPanel");
	}

	private static bool showsCoupon(Form form)
	{
		// The text is the panel's prefix plus the code of the sample eCoupon file that
		// App.Coupon(true) puts on the server.
		return post(form).CouponCode == "Your Coupon Code is: REG10-4F7K-2Q9D";
	}

	[Fact]
	public void RegisterSendsTheDataAndMachineFactsThenLaterStartsExit()
	{
		App.Coupon(false);
		// Status 0 means not yet registered, so the program opens on the registration form.
		App.State(0);
		// The sample machine's own facts: an en-US locale and the Evritra brand.
		using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Control Panel\\International"))
			key.SetValue("locale", "00000409");
		// Hex locale 409 is 4 × 256 + 9 = 1033, which the query below carries as LCIDDec=1033.
		// Brand 1 gives the navy banner that the first step checks.
		using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\Evritra\\MachineInfo"))
			key.SetValue("Brand", "1");
		App.Run(App.Main,
			form =>
			{
				Assert.Equal(System.Drawing.Color.Navy, App.Field<Hudson2Banner>(form, "m_banner").BackColor);
				return App.Register(form, ProductUseValues.Personal, "Ann", "Lee", "ann@example.com", "Typed Before");
			},
			form => App.Status(form) == "Registration Successful" && App.Click(form, "m_cancelButton"));
		// CompanyName is sent empty for Personal use even though a company was typed. '@' goes as
		// %40, and RegisterDate is today in yyyyMMdd, as DateEntry.getDate formats it.
		Assert.StartsWith("FName=Ann&LName=Lee&EmailName=ann%40example.com&CompanyName=&Model=2468A12&Serial=R8K4TX2&RegisterDate="
			+ DateTime.Now.ToString("yyyyMMdd"), App.Recorded().Last());
		// Q1=1 marks Personal use, and the spaces in Q6 travel as %20.
		Assert.EndsWith("&Edition=7_Professional&UseEmail=1&Q1=1&Source=RENDAVAN&LCIDDec=1033&Q4=4096MB&Q5=466GB&Q6=42T4911%20SANYO%2045N1001",
			App.Recorded().Last());
		Assert.Equal(1, RegistryValues.RegistrationStatus);
		// With RegistrationStatus now 1 and no eCoupon downloaded, a second start opens no form,
		// so Run returns false.
		Assert.False(App.Run(App.Main));

		App.State(0);
		App.Run(App.Main,
			form => App.Register(form, ProductUseValues.Business, "Bo", "Chan", "bo@acme.example", "Chan & Sons"),
			form => App.Status(form) == "Registration Successful" && App.Click(form, "m_cancelButton"));
		// What the user typed stays in its own field.
		Assert.StartsWith("FName=Bo&LName=Chan&EmailName=bo%40acme.example&CompanyName=Chan+%26+Sons&Model=", App.Recorded().Last());
		// "Chan & Sons" was sent as Chan+%26+Sons, so its ampersand did not split the query. Q1=2
		// marks Business use.
		Assert.Contains("&Q1=2&", App.Recorded().Last());
	}

	[Fact]
	public void CouponIsShownAfterRegisteringItsCodeCopiedAndItsLinkOpened()
	{
		App.Coupon(true);
		App.State(0);
		// The log is cleared so that the last step finds only this run's entry.
		File.Delete(App.Log);
		App.Run(App.Main,
			form => App.Register(form, ProductUseValues.Personal, "Ann", "Lee", "ann@example.com"),
			form =>
			{
				// Returning false repeats this step on the next timer tick until the coupon
				// appears.
				if (!showsCoupon(form))
					return false;
				Assert.Equal("Save 10% on your next Evritra accessory.", post(form).RegistrationMessage);
				Assert.Equal("http://shop.example/redeem?offer=REG10", post(form).eCouponUrl);
				// The button is clicked directly rather than through App.Click, whose deferred
				// click would come after the clipboard is read.
				App.Field<Button>(post(form), "m_copyCodeToClipBoardButton").PerformClick();
				Assert.Equal("REG10-4F7K-2Q9D", Clipboard.GetText());
				return App.ClickLink(post(form), "m_eCouponLinkLabel");
			},
			// No browser here: Process.Start of the coupon URL fails and the panel logs it.
			form => File.ReadAllText(App.Log).Contains("PostRegistrationControlsPanel.cs RegisterUserData: Source = ")
				&& App.Click(form, "m_cancelButton"));
		Assert.Equal(1, RegistryValues.ECouponDeliveryStatus);
	}

	[Fact]
	public void FailedRegistrationShowsFailedScreenAndTryAgainRegisters()
	{
		App.Coupon(false);
		App.State(0);
		// The server has no such path, so it answers 404 and the registration fails.
		RegistryValues.BaseRegistrationUrl = "http://registration.example/cgi-bin/missing.cgi?";
		try
		{
			App.Run(App.Main,
				form => App.Register(form, ProductUseValues.Personal, "Ann", "Lee", "ann@example.com"),
				form =>
				{
					if (App.Status(form) != "Registration Failed")
						return false;
					Assert.Equal(0, RegistryValues.RegistrationStatus);
					// The real path is restored before Try Again so that the retry reaches the
					// recording handler. The finally block restores it too, in case Run throws.
					RegistryValues.BaseRegistrationUrl = App.RegistrationUrl;
					return App.Click(form, "m_tryAgainButton");
				},
				form => App.Status(form) == "Registration Successful" && App.Click(form, "m_cancelButton"));
		}
		finally { RegistryValues.BaseRegistrationUrl = App.RegistrationUrl; }
		Assert.Equal(1, RegistryValues.RegistrationStatus);

		// A server that fails the first attempt only: the next attempt registers.
		System.Net.HttpListener flaky = new System.Net.HttpListener();
		// This listener uses the same port as App.Server. HttpListener hands each request to the
		// longest matching prefix, so /flaky/ requests come here while "/" still reaches the stub.
		flaky.Prefixes.Add("http://+:80/flaky/");
		flaky.Start();
		int calls = 0;
		// Once flaky is closed, GetContext throws; the catch swallows it and IsListening ends the
		// loop.
		System.Threading.ThreadPool.QueueUserWorkItem(_ =>
		{
			while (flaky.IsListening)
			{
				try
				{
					System.Net.HttpListenerContext context = flaky.GetContext();
					// Only the first request gets 503; every later one gets 200.
					context.Response.StatusCode = ++calls == 1 ? 503 : 200;
					context.Response.Close();
				}
				catch (Exception) { }
			}
		});
		App.State(0);
		RegistryValues.BaseRegistrationUrl = "http://registration.example/flaky/?";
		try
		{
			App.Run(App.Main,
				form => App.Register(form, ProductUseValues.Personal, "Ann", "Lee", "ann@example.com"),
				form => App.Status(form) == "Registration Successful" && App.Click(form, "m_cancelButton"));
		}
		finally { RegistryValues.BaseRegistrationUrl = App.RegistrationUrl; flaky.Close(); }
		// The steps never click Try Again, so two calls mean the program retried on its own
		// exactly once after the 503.
		Assert.Equal(2, calls);
	}

	[Fact]
	public void CancelWhileRegisteringReturnsToTheFilledForm()
	{
		App.Coupon(false);
		App.State(0);
		// The count is taken first to show afterwards that the cancelled registration recorded
		// nothing.
		int recorded = App.Recorded().Length;
		App.Run(App.Main,
			form => App.Register(form, ProductUseValues.Personal, "Ann", "Lee", "ann@example.com"),
			form => App.Field<Button>(form, "m_cancelButton").Text == "Cancel" && App.Click(form, "m_cancelButton"),
			form =>
			{
				RegistrationInputControlsPanel panel = App.Field<RegistrationInputControlsPanel>(form, "m_inputControlsPanel");
				// Returns false until Cancel has put the filled input panel back on the form.
				if (!form.Controls.Contains(panel))
					return false;
				Assert.True(panel.Enabled);
				Assert.Equal("Lee", panel.LastName);
				Assert.Equal("ann@example.com", panel.EmailAddress);
				Assert.Equal("Register", App.Field<Button>(form, "m_actionButton").Text);
				// The pause gives a request still in flight time to reach the server before the
				// count check after Run.
				System.Threading.Thread.Sleep(3500);
				return App.Click(form, "m_cancelButton");
			});
		Assert.Equal(recorded, App.Recorded().Length);
		Assert.Equal(0, RegistryValues.RegistrationStatus);

		// The cancelled engine still reports its end, once, as a failure.
		WebRegistrationEngine engine = new WebRegistrationEngine(new RegistrationData("Lee", "Ann", "ann@example.com", 1, ProductUseValues.Personal));
		int completed = 0;
		engine.RegistrationCompleted += args => { if (!args.Success) completed++; };
		engine.RegisterUserData();
		// The pause lets the registration get under way before it is cancelled.
		System.Threading.Thread.Sleep(500);
		engine.CancelRegistration();
		System.Threading.Thread.Sleep(1000);
		// After the cancel, exactly one failure is reported and the engine is no longer
		// registering.
		Assert.Equal(1, completed);
		Assert.False(engine.IsRegistering);
	}

	[Fact]
	public void ConnectionLostWhileRegisteringWaitsThenOffersTryAgain()
	{
		App.Coupon(false);
		App.State(0);
		try
		{
			App.Run(App.Main,
				form => App.Register(form, ProductUseValues.Personal, "Ann", "Lee", "ann@example.com"),
				form =>
				{
					// Stopping the server right after Register takes the connection away during
					// registration.
					App.Server.Stop();
					return true;
				},
				form =>
				{
					Button tryAgain = App.Field<Button>(form, "m_tryAgainButton");
					if (App.Status(form) != "No Internet connection")
						return false;
					// While offline, Try Again reads Waiting and can't be pressed.
					Assert.Equal("Waiting", tryAgain.Text);
					Assert.False(tryAgain.Enabled);
					// Restarting the server lets the monitor see the connection come back.
					App.StartServer();
					return true;
				},
				form => App.Field<Button>(form, "m_tryAgainButton").Enabled
					&& App.Status(form) == "Internet connection available" && App.Click(form, "m_cancelButton"));
		}
		finally { if (!App.Server.IsListening) App.StartServer(); }
		Assert.Equal(0, RegistryValues.RegistrationStatus);
	}

	[Fact]
	public void MonitorReportsNoChangeWhileTheConnectionStaysAndStopsWhenAsked()
	{
		InternetConnectionMonitor monitor = new InternetConnectionMonitor();
		int changes = 0;
		monitor.InternetAvailablityChanged += args => changes++;
		// The server keeps answering throughout, so two seconds of checks leave the connection
		// available with no change reported.
		Assert.True(monitor.StartMonitoring());
		System.Threading.Thread.Sleep(2000);
		Assert.True(monitor.Avaliable);
		Assert.Equal(0, changes);
		Assert.True(monitor.StopMonitoring());
		Assert.False(monitor.Monitoring);
	}

	[Fact]
	public void DeliverCouponOnlyShowsTheCouponOrThatItIsUnavailable()
	{
		App.Coupon(true);
		// Registered with the eCoupon downloaded but not delivered, the program opens straight on
		// the coupon.
		App.State(1, eCouponDownloaded: 1);
		App.Run(App.Main, form => showsCoupon(form) && App.Click(form, "m_cancelButton"));
		Assert.Equal(1, RegistryValues.ECouponDeliveryStatus);

		App.Coupon(false);
		App.State(1, eCouponDownloaded: 1);
		App.Run(App.Main, form => App.Status(form) == "Your eCoupon is unavailable." && App.Click(form, "m_cancelButton"));
		// With the eCoupon gone from the server, the delivery status stays 0.
		Assert.Equal(0, RegistryValues.ECouponDeliveryStatus);
	}

	[Fact]
	public void DownloaderReportsFailureForAMissingFile()
	{
		HttpDownloadCompleteEventArgs result = null;
		// The coupon folder has no such file, so the server answers 404 and the download fails.
		HttpFileDownloader downloader = new HttpFileDownloader("http://shop.example" + RegistrationServer.ECouponPath + "none.txt",
			Path.GetTempFileName());
		downloader.FileDownloaded += args => result = args;
		downloader.DownloadFile();
		// Polls up to 100 × 100 ms = 10 s for the event, which is raised on the downloader's
		// worker thread.
		for (int i = 0; i < 100 && result == null; i++)
			System.Threading.Thread.Sleep(100);
		Assert.False(result.DownloadSuccessful);
	}
}
