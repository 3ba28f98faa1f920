// STAND-IN for WMI (System.Management), a Windows host service that Mono does not implement.
// It holds only the members this project calls and answers them from an XML file that the
// environment variable WMI_DATA names: each child of the root is one instance, its element name
// the WMI class, its children the properties (an attribute array="UInt16" makes a property an
// array of that type, its items split at spaces). See wmi-sample.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace System.Management
{
	public class ManagementObjectSearcher : IDisposable
	{
		private string m_query;

		public ManagementObjectSearcher(string query)
		{
			m_query = query;
		}

		public ManagementObjectSearcher(string scope, string query) : this(query)
		{
		}

		/// <summary>
		/// Answers "select * from CLASS" with every instance of that class (case-insensitive).
		/// </summary>
		public ManagementObjectCollection Get()
		{
			Match m = Regex.Match(m_query, @"^\s*select\s+\*\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
			if (!m.Success)
				throw new ArgumentException("Invalid query: " + m_query);
			ManagementObjectCollection result = new ManagementObjectCollection();
			foreach (XmlElement instance in WmiData.Instances(m.Groups[1].Value))
				result.Add(new ManagementObject(instance));
			return result;
		}

		public void Dispose()
		{
		}
	}

	public class ManagementObjectCollection : List<ManagementObject>
	{
	}

	public class ManagementObject
	{
		private string m_path;
		private XmlElement m_instance;

		internal ManagementObject(XmlElement instance)
		{
			m_instance = instance;
		}

		/// <summary>
		/// An object path such as win32_logicaldisk.deviceid="c:"; Get finds the instance.
		/// </summary>
		public ManagementObject(string path)
		{
			m_path = path;
		}

		public void Get()
		{
			Match m = Regex.Match(m_path, "^(\\w+)\\.(\\w+)=\"(.*)\"$");
			if (!m.Success)
				throw new ArgumentException("Invalid object path: " + m_path);
			m_instance = null;
			foreach (XmlElement instance in WmiData.Instances(m.Groups[1].Value))
			{
				object key = new ManagementObject(instance)[m.Groups[2].Value];
				if (key != null && string.Equals(key.ToString(), m.Groups[3].Value, StringComparison.OrdinalIgnoreCase))
					m_instance = instance;
			}
			if (m_instance == null)
				throw new InvalidOperationException("Not found: " + m_path);
		}

		public object this[string propertyName]
		{
			get { return Properties[propertyName].Value; }
		}

		public PropertyDataCollection Properties
		{
			get { return new PropertyDataCollection(m_instance); }
		}
	}

	public class PropertyDataCollection
	{
		private XmlElement m_instance;

		internal PropertyDataCollection(XmlElement instance)
		{
			m_instance = instance;
		}

		/// <summary>
		/// A property the file does not give reads null.
		/// </summary>
		public PropertyData this[string propertyName]
		{
			get
			{
				object value = null;
				foreach (XmlElement property in m_instance.ChildNodes.OfType<XmlElement>())
				{
					if (!string.Equals(property.Name, propertyName, StringComparison.OrdinalIgnoreCase))
						continue;
					string arrayType = property.GetAttribute("array");
					if (arrayType.Length == 0)
					{
						value = property.InnerText;
						break;
					}
					string[] items = property.InnerText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					Type itemType = Type.GetType("System." + arrayType, true);
					Array array = Array.CreateInstance(itemType, items.Length);
					for (int i = 0; i < items.Length; i++)
						array.SetValue(Convert.ChangeType(items[i], itemType), i);
					value = array;
					break;
				}
				return new PropertyData(value);
			}
		}
	}

	public class PropertyData
	{
		private object m_value;

		internal PropertyData(object value)
		{
			m_value = value;
		}

		public object Value
		{
			get { return m_value; }
		}
	}

	internal static class WmiData
	{
		/// <summary>
		/// The file is read on every query, so a change to it shows at the next query.
		/// </summary>
		public static IEnumerable<XmlElement> Instances(string className)
		{
			string file = Environment.GetEnvironmentVariable("WMI_DATA");
			if (string.IsNullOrEmpty(file))
				throw new InvalidOperationException("WMI_DATA names no WMI data file");
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			List<XmlElement> result = new List<XmlElement>();
			foreach (XmlElement instance in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				if (string.Equals(instance.Name, className, StringComparison.OrdinalIgnoreCase))
					result.Add(instance);
			}
			return result;
		}
	}
}
