/*
 * Reads a mapping XML file once, at construction, into two lookup tables: OS entries keyed by
 * their OSTVIA text and Language entries keyed by TLA. Every OS and Language element anywhere in
 * the document is read. Each field is the text of the element's first child with that name, or
 * null if there is none. The indexers on OSs and Languages throw NullReferenceException for
 * unknown keys instead of returning a default.
 */
namespace Telrevex.Mapping {
	using System;
	using System.Collections;
	using System.Xml;
	using System.Xml.XPath;

	public class MappingParser {
		private string file;
		private OSs oss;
		private Languages languages;
		public MappingParser(string file) {
			// Parsing runs inside the constructor, so load and parse errors surface here too.
			if(file==null) throw new NullReferenceException("The mapping interface path file is null");
			this.file=file;
			this.parse();
		}
		public OSs OSs {
			get{ return oss; }
		}
		public Languages Languages {
			get{ return languages; }
		}
		private void parse() {
			XmlDataDocument doc=new XmlDataDocument();
			// With no resolver, nothing outside the file is fetched while loading.
			doc.XmlResolver=null;
			doc.Load(file);
			loadOSs(doc.GetElementsByTagName("OS"));
			loadLanguages(doc.GetElementsByTagName("Language"));
		}
		private void loadOSs(XmlNodeList list) {
			if(list!=null) {
				IDictionary table=new Hashtable();
				OS os;
				XPathNavigator nav;
				string tvtia;
				OSeGatherer oseg;
				foreach(XmlNode node in list) {
					os=new OS();
					nav=node.CreateNavigator();
					tvtia=this.getChildValue(nav, "OSTVIA");
					oseg=new OSeGatherer(tvtia);
					os.OSeGatherer=oseg;
					os.OSPCDPackSpec=this.getChildValue(nav, "OSPCDPackSpec");
					os.OSQuest=this.getChildValue(nav,"OSQuest");
					// OSeGatherer is a struct, so keys compare by their OSTVIA string, and a new
					// OSeGatherer built from the same text finds this entry. On duplicates the
					// first element wins.
					if(!table.Contains(os.OSeGatherer)) table.Add(os.OSeGatherer,os);
				}
				oss=new OSs(table);
			}
		}
		private void loadLanguages(XmlNodeList list) {
			if(list!=null) {
				IDictionary table=new Hashtable();
				Language lang;
				XPathNavigator nav;
				foreach(XmlNode node in list) {
					lang=new Language();
					nav=node.CreateNavigator();
					lang.TLA=this.getChildValue(nav, "TLA");
					lang.StrippedTLa=this.getChildValue(nav, "StrippedTLA");
					lang.ModTLA=this.getChildValue(nav, "ModTLA");
					lang.Quest=this.getChildValue(nav, "QuestLang");
					lang.NLS=this.getChildValue(nav, "NLS");
					lang.LPS=this.getChildValue(nav, "LPS");
					// The first Language with a given TLA wins. A Language without a TLA child has
					// a null key, which Hashtable rejects with ArgumentNullException.
					if(!table.Contains(lang.TLA)) table.Add(lang.TLA,lang);
				}
				languages=new Languages(table);
			}
		}
		private XPathNavigator getChild(XPathNavigator nav, string tag) {
			XPathNavigator child=null;
			if(nav!=null && tag!=null) {
				// The empty namespace argument matches only children that have no namespace.
				XPathNodeIterator iterator=nav.SelectChildren(tag,"");
				if(iterator.MoveNext()) child=iterator.Current;
			}
			return child;
		}
		private string getChildValue(XPathNavigator nav, string tag) {
			XPathNavigator nnav=this.getChild(nav, tag);
			string val=null;
			if(nnav!=null) val=nnav.Value;
			return val;
		}
	}

	public class OSs {
		IDictionary table;
		public OSs(IDictionary table) {
			this.table=table;
		}
		/// <summary>
		/// OS is a struct, so the caller gets a copy; changing it does not alter the stored entry.
		/// </summary>
		public OS this[OSeGatherer k] {
			get {
				if(this.table.Contains(k)) return (OS) table[k];
				else throw new NullReferenceException("There is not entry for key "+k);
			}
		}
	}

	public class Languages {
		IDictionary table;
		public Languages(IDictionary table) {
			this.table=table;
		}
		public Language this[string tla] {
			get {
				if(this.table.Contains(tla)) return (Language) table[tla];
				else throw new NullReferenceException("There is not entry for the key "+tla);
			}
		}
	}

	public struct OS {
		private OSeGatherer oseg;
		private string ospcds;
		private string osq;
		public string OSPCDPackSpec {
			set { ospcds=value; }
			get { return ospcds; }
		}
		public string OSQuest {
			set { osq=value; }
			get { return osq; }
		}
		public OSeGatherer OSeGatherer {
			set { oseg=value; }
			get { return oseg; }
		}
	}

	public struct OSeGatherer {
		private string osTvtia;
		public OSeGatherer(string osTvtia) {
			this.osTvtia=osTvtia;
		}
		public string OSTvtia {
			set { osTvtia=value; }
			get { return osTvtia; }
		}
	}

	public struct Language {
		private string tla;
		private string stla;
		private string mtla;
		private string quest;
		private string nls;
		private string lps;
		public string TLA {
			set { tla=value; }
			get { return tla;}
		}
		public string StrippedTLa {
			set { stla=value; }
			get { return stla;}
		}
		public string ModTLA {
			set { mtla=value; }
			get { return mtla;}
		}
		public string Quest {
			set { quest=value; }
			get { return quest; }
		}
		public string NLS {
			set { nls=value; }
			get { return nls; }
		}
		public string LPS {
			set { lps=value; }
			get { return lps; }
		}
	}
}
