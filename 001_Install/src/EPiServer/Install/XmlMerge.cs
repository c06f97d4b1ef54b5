using System;
using System.Xml;
using System.Collections.Specialized;
using System.Text;

namespace EPiServer.Install
{
	/// <summary>
	/// Merges the elements and attributes of one xml structure into another.
	/// </summary>
	public class XmlMerge
	{
		internal bool SkipExistingValue = false;
		/// <summary>
		/// Gets or sets the skip existing flag. When true, already existing elements in "base" xml 
		/// without child nodes are not merged
		/// </summary>
		public bool SkipExisting
		{
			get
			{
				return SkipExistingValue;
			}
			set
			{
				SkipExistingValue = value;
			}
		}


		internal StringCollection IdentityAttributeList = new StringCollection();
		/// <summary>
		/// Gets or sets the identity attributes. Used to identify duplicate nodes. Nodes with same name, but 
		/// differed "identity attributes" are not considered the same and will be inserted
		/// </summary>
		public StringCollection IdentityAttributes
		{
			get
			{
				return IdentityAttributeList;
			}
			set
			{
				IdentityAttributeList = value;
			}
		}

		/// <summary>
		/// Recursive method comparing nodes and existing children and inserting missing childs 
		/// and child attributes
		/// </summary>
		/// <param name="nodes">the nodes to be recursivly inserted</param>
		/// <param name="baseOrgNode"></param>
		/// <param name="nodeName">complete node name in "xml".NodeList+ElementName+[ElementIdentities]</param>
		public void MergeNodesRecursive(XmlNodeList nodes, XmlNode baseOrgNode, string nodeName)
		{
			foreach ( XmlNode node in nodes )
			{
				if ( node.NodeType != XmlNodeType.Element )
					continue;

				string findName = nodeName + "/" + node.Name + this.BuildIdentityKey(node);
				XmlNode foundOrgNode = baseOrgNode.SelectSingleNode(findName);
				if ( foundOrgNode == null )
				{
					foundOrgNode = CopyNode(baseOrgNode.OwnerDocument, node);
					baseOrgNode.AppendChild(foundOrgNode);
				}
				else
				{
					// node already existed 
					if ( node.HasChildNodes || !this.SkipExisting ) 
						// merge node itself if it has children or SkipExisting is false
						this.MergeNodes(foundOrgNode, node);
				}
            
				if ( node.HasChildNodes )
					// recursive call further in the structure if there...
					MergeNodesRecursive(node.ChildNodes, foundOrgNode, findName);
			}
		}

		/// <summary>
		/// Copy node with its text value and attributes
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public XmlNode CopyNode(XmlDocument doc, XmlNode node)
		{
			XmlNode	newNode	= doc.CreateElement(node.Name);

			// check for node text values
			if ( node.HasChildNodes && node.FirstChild.NodeType == XmlNodeType.Text )
			{
				XmlNode	newText	= doc.CreateTextNode(node.FirstChild.Value);
				newNode.AppendChild(newText);
			}

			// copy attribs if any
			XmlAttribute newAttribute;
			foreach ( XmlAttribute srcAttribute in node.Attributes )
			{
				newAttribute = doc.CreateAttribute(srcAttribute.Name);
				newAttribute.Value = srcAttribute.Value;
				newNode.Attributes.Append(newAttribute);

			}
			return newNode;
		}

		/// <summary>
		/// Merge text value and attributes of mergeNode into orginalNode
		/// </summary>
		/// <param name="orginalNode"></param>
		/// <param name="mergeNode"></param>
		public void MergeNodes(XmlNode orginalNode, XmlNode mergeNode)
		{
			// check for node text values
			XmlNode newNodeSubText;
			if ( mergeNode.HasChildNodes
				&& mergeNode.FirstChild.NodeType == XmlNodeType.Text 
				&& !orginalNode.HasChildNodes )
			{
				newNodeSubText = orginalNode.OwnerDocument.CreateTextNode(mergeNode.FirstChild.Value);
				orginalNode.AppendChild(newNodeSubText);
			}
			else if ( mergeNode.HasChildNodes
				&& mergeNode.FirstChild.NodeType == XmlNodeType.Text 
				&& orginalNode.HasChildNodes
				&& orginalNode.FirstChild.NodeType == XmlNodeType.Text)
			{
				// existing text 
				orginalNode.FirstChild.Value = mergeNode.FirstChild.Value;
			}

			// merge attribs if any
			XmlAttribute newAttribute;
			foreach ( XmlAttribute mergeAttribute in mergeNode.Attributes )
			{
				// check if exists attrib in org node
				if ( orginalNode.Attributes[mergeAttribute.Name] != null )
				{
					orginalNode.Attributes[mergeAttribute.Name].Value = mergeAttribute.Value;
				}
				else
				{
					newAttribute = orginalNode.OwnerDocument.CreateAttribute(mergeAttribute.Name);
					newAttribute.Value = mergeAttribute.Value;
					orginalNode.Attributes.Append(newAttribute);
				}
			}
		}

		/// <summary>
		/// Internal helper method for MergeNodesRecursive. extracts attributes of importance
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		internal string BuildIdentityKey( XmlNode node )
		{
			StringBuilder sbReturn = new StringBuilder();

			foreach ( XmlAttribute srcAttribute in node.Attributes )
			{
				if ( !IdentityAttributes.Contains(srcAttribute.Name) )
					continue;
				
				if ( sbReturn.Length > 0 )
					sbReturn.Append(" and ");
				sbReturn.Append("@" + srcAttribute.Name);
				sbReturn.Append("=\"");
				sbReturn.Append(srcAttribute.Value);
				sbReturn.Append("\"");

			}
			if ( sbReturn.Length > 0 )
			{
				sbReturn.Insert(0, "[");
				sbReturn.Append("]");
			}
			return sbReturn.ToString();
		}

	}
}
