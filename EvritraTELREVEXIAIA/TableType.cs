/*
 * Pairs a section name with a table name, and carries a result set and a validity flag that
 * callers fill in after construction.
 */
using Parser.Relative;

namespace Evritra.TELREVEX.IA.IA
{
	public class TableType
	{
		public string SectionName;
        public string TableName;
        public IResultSet ResultSet;
        public bool IsValid;
		
		/// <summary>
		/// ResultSet stays null and IsValid stays false until AddResultSet and SetStatus are called
		/// or the fields are assigned directly.
		/// </summary>
		public TableType(string strSectionName, string strTableName)
		{
			SectionName = strSectionName;
            TableName = strTableName;
		}

        public void AddResultSet(IResultSet rs)
        {
            ResultSet = rs;
        }
        public void SetStatus(bool bIsValid)
        {
            IsValid = bIsValid;
        }
	}
}
