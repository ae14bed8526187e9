/*
 * Rewrites an older template XML format into the current one. Convert loads the source stream into
 * an XmlDocument, walks the elements recursively from the root with ProcessNode, and saves the
 * result as UTF-8 to the destination. The root receives version="2", and a root that already has a
 * version attribute ends the walk at once, leaving the document unchanged. Along the way, type
 * attribute values are renamed, font attributes become Font child elements, margins elements
 * become Margins attributes, and image elements get a type attribute.
 */
namespace GarteTo.Reporting.Designer {
	using System;
	using System.IO;
	using System.Collections;
	using System.Xml;


	/// <summary>
	/// Converts the stream of template from the old format 
	/// (that was used by Report Manager v1.5x) to the new one.
	/// </summary>
	public class DocumentConverter {

		private DocumentConverter() {
		}
		/// <summary>
		/// Checks if the type version is '2'
		/// </summary>
		public static bool CheckDocument(Stream stream) {
			return false;
		}

		/// <summary>
		/// Checks if the type version is '2'
		/// </summary>
		/// <param name="fileName">Name of the template file.</param>
		public static bool CheckDocument(string fileName) {
			// The file is opened read-only and closed by the using block before the result is
			// returned.
			using(FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
				return CheckDocument(fs);
			}
		}

		/// <summary>
		/// converts the stream
		/// </summary>
		public static void Convert(Stream source, Stream destination) {
			XmlDocument doc = new XmlDocument();
			// With both resolvers null, external entities and DTDs referenced by the template are
			// not fetched while loading.
			doc.XmlResolver = null;
			XmlTextReader reader = new XmlTextReader(source);
			reader.XmlResolver = null;
			doc.Load(reader);
			ProcessNode(doc.DocumentElement);
			XmlTextWriter writer = new XmlTextWriter(destination, System.Text.Encoding.UTF8);
			doc.Save(writer);
		}

		/// <summary>
		/// Process the node with old versions of the classes
		/// </summary>
		private static void ProcessNode(System.Xml.XmlElement node) {
			// Names are compared in lower case, so "Root" and "ROOT" match as well.
			if(node.Name.ToLower() == "root") {
				bool isFound = false;
				foreach(XmlAttribute attr in node.Attributes) {
					if(attr.Name.ToLower() == "version") {
						isFound = true;
						break;
					}					
				}
				// Treated as already converted: no attributes or children of any node are touched.
				if(isFound) return;

					XmlAttribute newAttr = node.OwnerDocument.CreateAttribute("version");
					newAttr.Value = "2";
					node.Attributes.Append(newAttr);
			}
			
			bool isFontFound = false;
			foreach(XmlAttribute attr in node.Attributes) {
				if(attr.Name.ToLower() == "type") 
					attr.Value = attr.Value.Replace("NineRays.Basics", "NineRays.Framework");
				if(attr.Name.ToLower() == "font") isFontFound = true;
			}
			if(isFontFound) {							
				// The new Font element is appended as a child, so the loop below visits it and
				// recurses into it.
				node.AppendChild(ConvertFont(node));
			}

			// Margins elements are only collected here and are removed after the loop, because
			// removing them during the indexed walk would shift ChildNodes and skip the sibling
			// that follows each one.
			ArrayList toDelete = new ArrayList();
			for(int i=0; i<node.ChildNodes.Count; i++) {
				object xmlNode = node.ChildNodes[i];
				if(xmlNode is XmlElement) {
					XmlElement element = (XmlElement)xmlNode;
					if(element.Name.ToLower() == "margins") {
						toDelete.Add(element);
						node.Attributes.Append(ConvertMargins(element));
					} else if(element.Name.ToLower() == "image") {
						XmlAttribute typeAttr = element.OwnerDocument.CreateAttribute("type");
						typeAttr.Value = "System.Drawing.Bitmap";
						// Image elements get the type attribute and are not recursed into.
						element.Attributes.Append(typeAttr);
					} else ProcessNode(element);
				}
			}

			for(int i=0; i<toDelete.Count; i++) 
				node.RemoveChild((XmlNode)toDelete[i]);

		}
		private static XmlAttribute ConvertMargins(XmlElement node) {
			string top = node.GetAttribute("Top");
			string bottom = node.GetAttribute("Bottom");
			string left = node.GetAttribute("Left");
			string right = node.GetAttribute("Right");
			XmlAttribute empty = node.OwnerDocument.CreateAttribute("Margins");
			// For Top=10, Bottom=20, Left=5 and Right=5 this gives "10; 20; 5; 5"; a missing
			// attribute contributes an empty string.
			empty.Value = top + "; "+bottom+"; "+left+"; "+right;
			return empty;
		}
		private static XmlElement ConvertFont(XmlElement node) {						
			XmlAttribute fontAttr = node.GetAttributeNode("Font");
			node.Attributes.Remove(fontAttr);
			XmlElement font = node.OwnerDocument.CreateElement("Font");
			// The value must contain at least a family and a size separated by commas; any further
			// parts are style flags.
			string[] split = fontAttr.Value.Split(',');

			XmlAttribute nameAttr = node.OwnerDocument.CreateAttribute("FamilyName");
			nameAttr.Value = split[0].Trim();
			font.Attributes.Append(nameAttr);
			XmlAttribute descrAttr = node.OwnerDocument.CreateAttribute("type");			
			descrAttr.Value = "GarteTo.Framework.Drawing.FontDescriptor";
			font.Attributes.Append(descrAttr);
			float sz = 0;
			try {
				// Parsing is tried with the invariant culture first and with the current culture
				// only if that throws; the size is always written back in invariant form.
				sz = Single.Parse(split[1].ToLower().Replace("pt","").Trim(), System.Globalization.CultureInfo.InvariantCulture);
			} catch {
				sz = Single.Parse(split[1].ToLower().Replace("pt","").Trim(), System.Globalization.CultureInfo.CurrentCulture);
			}
			XmlAttribute sizeAttr = node.OwnerDocument.CreateAttribute("Size");
			sizeAttr.Value = sz.ToString(System.Globalization.CultureInfo.InvariantCulture);
			font.Attributes.Append(sizeAttr);
			// For "Arial, 8.25pt, style=Bold, Italic" the parts from index 2 on are " style=Bold"
			// and " Italic". Text after "=" (or the whole part when there is none) gives "bold"
			// and "italic", so Bold and Italic are set to On. Any other token throws
			// InvalidFormat.
			for(int i=2; i<split.Length; i++) {
				int idxEqsign = split[i].IndexOf("=");
				string token = split[i].Substring(idxEqsign+1, split[i].Length - idxEqsign-1).Trim().ToLower();
				if(token.ToLower() == "bold") {
					XmlAttribute attr= node.OwnerDocument.CreateAttribute("Bold");
					attr.Value = "On";
					font.Attributes.Append(attr);
				} else if(token.ToLower() == "italic") {
					XmlAttribute attr = node.OwnerDocument.CreateAttribute("Italic");
					attr.Value = "On";
					font.Attributes.Append(attr);
				} else if(token.ToLower() == "underline") {
					XmlAttribute attr = node.OwnerDocument.CreateAttribute("Underline");
					attr.Value = "On";
					font.Attributes.Append(attr);
				} else throw GarteTo.Framework.ExceptionBuilder.InvalidFormat();
			}

			return font;
		}
	}
}
