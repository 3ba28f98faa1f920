/*
 * Expects a new TableType to hold no result set, keep the last one added and turn valid after
 * SetStatus(true), and Vendor's default value to be INVALID.
 */
using Evritra.TELREVEX.IA.IA;
using Parser.Relative;
using Rendavan.Engine.Process;
using Xunit;

public class LibraryTypesTests
{
	private class ResultSet : IResultSet { }

	[Fact]
	public void TableTypeTakesAResultSetAndVendorStartsInvalid()
	{
		TableType table = new TableType("GALTANO", "GaltaNo");
		Assert.Null(table.ResultSet);
		ResultSet rs = new ResultSet();
		table.AddResultSet(new ResultSet());
		table.AddResultSet(rs);
		table.SetStatus(true);
		Assert.Same(rs, table.ResultSet);
		Assert.True(table.IsValid);
		Assert.Equal(Vendor.INVALID, default(Vendor));
	}
}
