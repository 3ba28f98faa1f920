/*
 * Feeds WMI-shaped XML to taltaVel.Program.Execute and checks the report tables it writes. The run
 * helper wraps the given elements in a wmi root and points the WMI_DATA environment variable at
 * that file. It then asserts Execute's return code and restores the variable even on failure. The
 * Collection attribute places these tests in xUnit's "WMI" collection, so they run one at a time
 * with any other test in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[Collection("WMI")]
public class TaltaVelTests
{
	private static XElement[] run(string wmi, int expectedResult)
	{
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "wmi.xml"), "<wmi>" + wmi + "</wmi>");
		string previous = Environment.GetEnvironmentVariable("WMI_DATA");
		Environment.SetEnvironmentVariable("WMI_DATA", Path.Combine(dir, "wmi.xml"));
		try { Assert.Equal(expectedResult, taltaVel.Program.Execute(Path.Combine(dir, "test.xml"))); }
		finally { Environment.SetEnvironmentVariable("WMI_DATA", previous); }
		// Tables are collected from anywhere in the output document, in document order.
		return XDocument.Load(Path.Combine(dir, "test.xml")).Descendants("Table").ToArray();
	}

	private static string value(XElement table, string name)
	{
		// Single throws if the name is missing or repeated, so each lookup also checks that the
		// name appears exactly once.
		return table.Descendants("Value").Single(v => (string)v.Attribute("name") == name).Value;
	}

	[Fact]
	public void ReportHoldsBothTablesWithTheRulesApplied()
	{
		// The input is built to exercise the rules: an empty computer name, a whitespace-only
		// serial, a domain-qualified user, a UUID with dashes and architecture code 6.
		XElement[] tables = run(
			"<Win32_ComputerSystem><Name></Name><Manufacturer>Evritra</Manufacturer><Model>2468A12</Model><UserName>CORP\\jdoe</UserName></Win32_ComputerSystem>"
			+ "<win32_bios><SerialNumber>   </SerialNumber><Caption>Default System BIOS</Caption><Version>EV-1090</Version></win32_bios>"
			+ "<Win32_ComputerSystemProduct><UUID>4C4C4544-0036-3510</UUID></Win32_ComputerSystemProduct>"
			+ "<Win32_Processor><Architecture>6</Architecture><AddressWidth>64</AddressWidth><Description>Itanium</Description></Win32_Processor>"
			+ "<Win32_OperatingSystem><Manufacturer>Microsoft Corporation</Manufacturer><Caption>Windows 7</Caption><BuildNumber>7601</BuildNumber><OSType>19</OSType></Win32_OperatingSystem>", 0);

		Assert.Equal(new[] { "GaltaNo", "Operating System" }, tables.Select(t => (string)t.Attribute("name")));
		Assert.Equal("GALTANO", (string)tables[0].Parent.Attribute("name"));
		Assert.Equal(new[] { "7", "9" }, tables.Select(t => (string)t.Attribute("cols")));
		// An empty name becomes "Unknown", and so does the whitespace-only serial below.
		Assert.Equal("Unknown", value(tables[0], "Computer Name"));
		Assert.Equal("STR", (string)tables[0].Descendants("Value").First().Attribute("type"));
		Assert.Equal("Evritra", value(tables[0], "System Vendor"));
		Assert.Equal("2468A12", value(tables[0], "System Model"));
		Assert.Equal("Unknown", value(tables[0], "System Serial Number"));
		Assert.Equal("EV-1090", value(tables[0], "BIOS Version"));
		// The domain part before the backslash is dropped from the user name.
		Assert.Equal("jdoe", value(tables[0], "Current User"));
		// Dashes are removed from the UUID.
		Assert.Equal("4C4C454400363510", value(tables[0], "UUID"));
		Assert.Equal("Microsoft Corporation", value(tables[1], "Vendor"));
		Assert.Equal("7601", value(tables[1], "Build"));
		Assert.Equal("", value(tables[1], "Service Level"));
		Assert.Equal("", value(tables[1], "OS"));
		// Architecture code 6 maps to "IPF".
		Assert.Equal("IPF", value(tables[1], "CPU Architecture"));
		Assert.Equal("64", value(tables[1], "CPU Address Width"));
		Assert.Equal("Itanium", value(tables[1], "CPU Family"));
	}

	[Fact]
	public void NonNumericArchitectureGivesOneAndStillACompleteDocument()
	{
		XElement[] tables = run("<Win32_ComputerSystem><Name>PC</Name></Win32_ComputerSystem>"
			+ "<Win32_Processor><Architecture>x64</Architecture></Win32_Processor>", 1);
		Assert.Equal(2, tables.Length);
		Assert.Equal("PC", value(tables[0], "Computer Name"));
	}
}
