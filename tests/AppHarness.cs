using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RendavanRegistration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the registration program's own entry point on an STA thread and drives its open forms
/// from a Windows Forms timer, one step at a time, as a user would.
/// </summary>
static class App
{
	public static readonly string Dir = Path.GetDirectoryName(typeof(RegistrationController).Assembly.Location);
	public static readonly string Log = Path.Combine(Dir, "RendavanRegistrationLog.txt");
	public const string RegistrationUrl = "http://registration.example/cgi-bin/OOBEXPv2.cgi?";
	public static readonly string Coupons = Path.Combine(Path.GetTempPath(), "rendavan-coupons-" + Guid.NewGuid().ToString("N"));
	public static readonly string Registrations = Path.Combine(Coupons, "registrations.txt");
	public static System.Net.HttpListener Server;

	static App()
	{
		Environment.SetEnvironmentVariable("PROCESSOR_ARCHITECTURE", "AMD64");
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "rendavan-tests-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("WMI_DATA", Path.Combine(Dir, "wmi-sample.xml"));
		Environment.CurrentDirectory = Dir;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
		Online(true);
		// Every run here shares one process, where the program's unclosed responses would soon
		// use up the two connections a host gets by default.
		System.Net.ServicePointManager.DefaultConnectionLimit = 1000;
		Directory.CreateDirectory(Coupons);
		StartServer();
		RegistryValues.BaseRegistrationUrl = RegistrationUrl;
		RegistryValues.eCouponFileUrl = "http://shop.example" + RegistrationServer.ECouponPath;
	}

	public static void StartServer()
	{
		Server = RegistrationServer.Start("http://+:80/", Coupons, Registrations);
	}

	/// <summary>
	/// Puts the sample eCoupon on the server, or takes it away.
	/// </summary>
	public static void Coupon(bool available)
	{
		string file = Path.Combine(Coupons, "eCoupon.en-US.txt");
		if (available)
			File.Copy(Path.Combine(Dir, "ecoupons", "eCoupon.en-US.txt"), file, true);
		else
			File.Delete(file);
	}

	public static string[] Recorded()
	{
		return File.Exists(Registrations) ? File.ReadAllLines(Registrations) : new string[0];
	}

	/// <summary>
	/// Fills the form for the given use and clicks Register.
	/// </summary>
	public static bool Register(Form form, ProductUseValues use, string first, string last, string email, string company = null)
	{
		RegistrationInputControlsPanel panel = Field<RegistrationInputControlsPanel>(form, "m_inputControlsPanel");
		panel.ProductUse = use;
		panel.FirstName = first;
		panel.LastName = last;
		panel.EmailAddress = email;
		if (company != null)
			panel.CompName = company;
		return Click(form, "m_actionButton");
	}

	/// <summary>
	/// Maps www.evritra.com (and the eCoupon host) to this machine in /etc/hosts, or removes it.
	/// </summary>
	public static void Online(bool online)
	{
		string[] lines = File.ReadAllLines("/etc/hosts").Where(l => !l.Contains("www.evritra.com")).ToArray();
		File.WriteAllLines("/etc/hosts", online ? lines.Concat(new[] { "127.0.0.1 www.evritra.com registration.example shop.example" }).ToArray() : lines);
	}

	public static void State(int regStatus, int neverRegister = 0, int eCouponDownloaded = 0, int eCouponDelivered = 0)
	{
		RegistryValues.RegistrationStatus = regStatus;
		RegistryValues.NeverRegisterStatus = neverRegister;
		RegistryValues.ECouponDownloadStatus = eCouponDownloaded;
		RegistryValues.ECouponDeliveryStatus = eCouponDelivered;
	}

	public static void Main()
	{
		typeof(RendavanRegistration.RendavanRegistration).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
			.Invoke(null, new object[] { new string[0] });
	}

	/// <summary>
	/// Runs entry; each step gets the top open form and runs again on the next tick until it
	/// returns true. Returns whether any form was shown.
	/// </summary>
	public static bool Run(Action entry, params Func<Form, bool>[] steps)
	{
		Exception failure = null;
		int step = 0;
		bool shown = false;
		Thread thread = new Thread(() =>
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += (s, e) =>
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				if (form == null || failure != null)
					return;
				shown = true;
				try
				{
					if (step < steps.Length && steps[step](form))
						step++;
				}
				catch (Exception ex)
				{
					failure = ex;
					foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToArray())
						open.Close();
				}
			};
			timer.Start();
			try { entry(); }
			catch (Exception ex) { failure = failure ?? ex; }
			timer.Dispose();
		});
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		if (!thread.Join(40000))
			throw new TimeoutException("Stuck at step " + step);
		if (failure != null)
			throw new Exception("Failed at step " + step, failure);
		Assert.Equal(steps.Length, step);
		return shown;
	}

	public static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	/// <summary>
	/// Clicks after the current tick returns, so a modal dialog the click opens doesn't block it.
	/// </summary>
	public static bool Click(Form form, string buttonName)
	{
		Button button = Field<Button>(form, buttonName);
		form.BeginInvoke(new MethodInvoker(button.PerformClick));
		return true;
	}

	public static bool ClickLink(Control owner, string linkName)
	{
		LinkLabel link = Field<LinkLabel>(owner, linkName);
		MethodInfo onClicked = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
		owner.BeginInvoke(new MethodInvoker(() => onClicked.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) })));
		return true;
	}

	public static string Status(Form form)
	{
		return Field<PostRegistrationControlsPanel>(form, "m_postRegistrationControlsPanel").RegistrationStatus;
	}
}
