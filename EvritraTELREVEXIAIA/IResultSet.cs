namespace Parser.Relative
{
	/// <summary>
	/// The result set a TableType holds; TableType uses nothing of it but the type.
	/// </summary>
	public interface IResultSet
	{
	}
}
