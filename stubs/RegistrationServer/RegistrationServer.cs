// STAND-IN for the maker's web servers, which can't be had here: one HttpListener on port 80 of
// this machine. "/" answers 200 (the connection monitor's check); the registration path records
// each registration's query as sent (a line in the record file and on the console) and answers 200;
// the eCoupon path serves the files of a folder with their Content-Length; anything else is 404.
// Host names and registry settings point the program here (stubs/start-registration.sh).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class RegistrationServer
{
	public const string RegistrationPath = "/cgi-bin/OOBEXPv2.cgi";
	public const string ECouponPath = "/ISS_Static/merchandising/ecoupon/";

	private static readonly object m_recordLock = new object();

	/// <summary>
	/// Arguments: the eCoupon folder (default: ecoupons beside the program) and the record file
	/// (default: registrations.txt in the working folder).
	/// </summary>
	public static void Main(string[] args)
	{
		string couponFolder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ecoupons");
		string recordFile = args.Length > 1 ? args[1] : "registrations.txt";
		Start("http://+:80/", couponFolder, recordFile);
		Console.WriteLine("Listening on port 80; eCoupons from " + couponFolder + "; registrations recorded in " + recordFile);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(string prefix, string couponFolder, string recordFile)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Thread thread = new Thread(() =>
		{
			while (listener.IsListening)
			{
				try { answer(listener.GetContext(), couponFolder, recordFile); }
				catch (Exception e) { if (listener.IsListening) Console.Error.WriteLine(e.Message); }
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	private static void answer(HttpListenerContext context, string couponFolder, string recordFile)
	{
		string path = context.Request.Url.AbsolutePath;
		byte[] body = null;
		if (path == "/")
		{
			body = Encoding.UTF8.GetBytes("OK");
		}
		else if (path == RegistrationPath)
		{
			string query = context.Request.Url.Query.TrimStart('?');
			lock (m_recordLock)
				File.AppendAllText(recordFile, query + Environment.NewLine);
			Console.WriteLine("Registration: " + query);
			body = Encoding.UTF8.GetBytes("OK");
		}
		else if (path.StartsWith(ECouponPath))
		{
			string file = Path.Combine(couponFolder, Path.GetFileName(path));
			if (File.Exists(file))
				body = File.ReadAllBytes(file);
		}
		context.Response.StatusCode = body != null ? 200 : 404;
		if (body != null)
		{
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}
		context.Response.Close();
	}
}
