using System;
using System.Text;
using System.Xml;

namespace Provider.Util
{
	/// <summary>
	/// Writes the inventory report as XML: a Report holds Sections, a Section holds Tables (name
	/// and declared column count), a Table holds Rows and a Row holds named Values, each marked
	/// with its kind (STR or ASC).
	/// </summary>
	public class XmlHelper
	{
		private XmlTextWriter m_writer = null;

		public void CreateXml(string path)
		{
			m_writer = new XmlTextWriter(path, Encoding.UTF8);
			m_writer.Formatting = Formatting.Indented;
			m_writer.WriteStartDocument();
			m_writer.WriteStartElement("Report");
		}

		public void CreateSection(string name)
		{
			m_writer.WriteStartElement("Section");
			m_writer.WriteAttributeString("name", name);
		}

		public void CreateTable(string name)
		{
			m_writer.WriteStartElement("Table");
			m_writer.WriteAttributeString("name", name);
		}

		/// <summary>
		/// Must follow CreateTable directly: the count is an attribute of the table.
		/// </summary>
		public void InsertCols(int count)
		{
			m_writer.WriteAttributeString("cols", count.ToString());
		}

		public void CreateRow()
		{
			m_writer.WriteStartElement("Row");
		}

		public void InsertSTR(string name, string value)
		{
			insertValue("STR", name, value);
		}

		public void InsertASC(string name, string value)
		{
			insertValue("ASC", name, value);
		}

		/// <summary>
		/// A null value is written empty.
		/// </summary>
		private void insertValue(string kind, string name, string value)
		{
			m_writer.WriteStartElement("Value");
			m_writer.WriteAttributeString("name", name);
			m_writer.WriteAttributeString("type", kind);
			m_writer.WriteString(value == null ? "" : value);
			m_writer.WriteEndElement();
		}

		public void CloseRow()
		{
			m_writer.WriteEndElement();
		}

		public void CloseTable()
		{
			m_writer.WriteEndElement();
		}

		public void CloseSection()
		{
			m_writer.WriteEndElement();
		}

		/// <summary>
		/// Closes whatever is still open and the file, so the document is complete even after a
		/// failure; does nothing when no file was created.
		/// </summary>
		public void CloseXml()
		{
			if (m_writer == null)
				return;
			try
			{
				m_writer.WriteEndDocument();
			}
			finally
			{
				m_writer.Close();
				m_writer = null;
			}
		}
	}
}
