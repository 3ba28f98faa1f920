/*
 * Checks two parts: the lines printed by the download bean's demo Main, and MappingParser's
 * lookups of OS and language entries read from a mapping XML file.
 */
using System;
using System.IO;
using Telrevex.FileDownloader;
using Telrevex.Mapping;
using Xunit;

public class TelrevexTests
{
	[Fact]
	public void DemoPrintsItsThreeLines()
	{
		StringWriter output = new StringWriter();
		TextWriter original = Console.Out;
		// Console output is captured in a StringWriter and restored in finally, so later tests
		// keep the real console.
		Console.SetOut(output);
		try { FileToDownloadBean.Main(); } finally { Console.SetOut(original); }
		// Empty entries are dropped so a trailing newline does not count as a line.
		string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(3, lines.Length);
		// The first line shows a bean with default values: empty strings, size 0 and status
		// InQueue.
		Assert.Equal("URL:  , Local destination:  , Size: 0 , CRC:  , Status: InQueue", lines[0]);
		Assert.StartsWith("URL: https://downloads.example/support/network/1tre622.xml , Local destination: c:\\test\\1tre622\\1tre622.xml , Size: 0", lines[1]);
		Assert.EndsWith("Size: 12387982 , CRC: 981728391737683279873981739817 , Status: Downloaded", lines[2]);
	}

	[Fact]
	public void MappingParserLooksUpOsAndLanguageFirstDuplicateWinsMissingKeyThrows()
	{
		string file = Path.GetTempFileName();
		// An OS code and a language code each appear twice with different values, showing that the
		// first entry is kept.
		File.WriteAllText(file, "<Mapping>"
			+ "<OS><OSTVIA>W7P</OSTVIA><OSPCDPackSpec>win7pro</OSPCDPackSpec><OSQuest>Q7</OSQuest></OS>"
			+ "<OS><OSTVIA>W7P</OSTVIA><OSPCDPackSpec>second</OSPCDPackSpec><OSQuest>Q8</OSQuest></OS>"
			+ "<Language><TLA>ENU</TLA><StrippedTLA>EN</StrippedTLA><ModTLA>US</ModTLA><QuestLang>en</QuestLang><NLS>1033</NLS><LPS>L1</LPS></Language>"
			+ "<Language><TLA>ENU</TLA><NLS>9999</NLS></Language>"
			+ "</Mapping>");
		MappingParser parser = new MappingParser(file);

		// A freshly built OSeGatherer finds the entry, so keys compare by their code, not by
		// reference.
		OS os = parser.OSs[new OSeGatherer("W7P")];
		Assert.Equal("win7pro", os.OSPCDPackSpec);
		Assert.Equal("Q7", os.OSQuest);
		Language lang = parser.Languages["ENU"];
		Assert.Equal("EN", lang.StrippedTLa);
		Assert.Equal("US", lang.ModTLA);
		Assert.Equal("en", lang.Quest);
		Assert.Equal("1033", lang.NLS);
		Assert.Equal("L1", lang.LPS);
		// Missing keys throw NullReferenceException instead of KeyNotFoundException.
		Assert.Throws<NullReferenceException>(() => parser.OSs[new OSeGatherer("XP")]);
		Assert.Throws<NullReferenceException>(() => parser.Languages["DEU"]);
	}
}
