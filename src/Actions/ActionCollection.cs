/*
 * Holds the ordered actions of one import directory and controls their XML form. Each action is
 * written as an action element. On reading, the element's classname is looked up in ActionFactory.
 * A GenericActionDefinition result yields a GenericAction filled from the child elements; any
 * other result is used as a type and deserialized with a cached serializer rooted at action.
 * Inserting or replacing an item points its Parent at this collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable()]
	public class ActionCollection : BindingList<Action>, IXmlSerializable, IAssociatedServerConfig
    {
		[NonSerialized]
		protected ImportDir m_parent = null;

        [XmlIgnore]
        public ImportDir Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

		System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
		{
			// The loop stops when the reader returns to this depth, which is the collection's own
			// end tag, and ReadEndElement then consumes it. An empty element is skipped and adds
			// nothing.
			int startDepth = reader.Depth;
			if (reader.IsEmptyElement) reader.Skip();
			else
			{
				while (reader.Read())
				{
					if (reader.LocalName.CompareTo("action") == 0)
					{
                        XmlDocument subDoc = new XmlDocument();
						// End tags named action also pass the name test, so only start tags are
						// processed.
						if (!reader.IsStartElement()) continue;
						// Copying the subtree into its own document lets the classname be read
						// before choosing how to build the action. Afterwards the outer reader
						// rests on the action's end tag, one level below startDepth, so the loop
						// continues.
						var subReader = reader.ReadSubtree();
                        subDoc.Load(subReader);
                        XmlNode actionNode = subDoc.FirstChild;
                        XmlNode node = actionNode.SelectSingleNode("classname");
						object type = ActionFactory.FindByJavaClassName(node.InnerText);
						// When the lookup returns null, the action is dropped without error.
						if (type != null) {
                            if(type is GenericActionDefinition)
                            {
                                GenericAction action = new GenericAction();
                                action.Definition = (GenericActionDefinition)type;
                                foreach (XmlNode child in actionNode)
                                {
                                    if (!(child is XmlElement)) continue;
                                    // Every other child element becomes a dynamic property holding
                                    // its text as a string.
                                    if (child.LocalName == "classname") action.ClassName = node.InnerText;
                                    else action.Properties.SetMember(child.LocalName, child.InnerText);
                                }
                                Add(action);
							}
                            else
                            {
                                using (MemoryStream stm = new MemoryStream())
                                {
                                    subDoc.Save(stm);
                                    stm.Position = 0;
                                    XmlSerializer serializer = getSerializer((Type)type);
                                    Action act = (Action)serializer.Deserialize(stm);
                                    Add(act);
                                }
                            }
						}
					}
					if (startDepth == reader.Depth) break;
				}
				reader.ReadEndElement();
			}
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			foreach (Action action in Items)
			{
				using (MemoryStream stm = new MemoryStream())
				{
                    System.Globalization.CultureInfo invCulture = new System.Globalization.CultureInfo("en-US");
                    writer.WriteStartElement("action");
                    // Generic actions write classname plus each non-null dynamic member as en-US
                    // formatted text, which is the shape ReadXml collects back.
                    if(action is GenericAction)
                    {
                        GenericAction gAct = (GenericAction)action;
                        writer.WriteElementString("classname", gAct.ClassName);
                        foreach(string memberName in gAct.Properties.GetDynamicMemberNames())
                        {
                            object value = gAct.Properties.GetMember(memberName);
                            if (value != null) writer.WriteElementString(memberName, System.Convert.ToString(value, invCulture));
                        }
                    }
                    else
                    {
					    XmlSerializer serializer = getSerializer(action.GetType());
					    serializer.Serialize(stm, action);
					    stm.Position = 0;
					    XmlDocument doc = new XmlDocument();
					    doc.Load(stm);
					    // The serializer emits its own action root. Only that root's content is
					    // copied, because the action element was already opened above.
					    XmlNode node = doc.SelectSingleNode("action");
					    node.WriteContentTo(writer);
                    }
					writer.WriteEndElement();
				}
			}
		}

		// serializers built with a root attribute are not cached by the framework
		private static readonly Dictionary<Type, XmlSerializer> m_serializers = new Dictionary<Type, XmlSerializer>();

		private static XmlSerializer getSerializer(Type type)
		{
			lock (m_serializers)
			{
				if (!m_serializers.TryGetValue(type, out XmlSerializer serializer))
					m_serializers[type] = serializer = new XmlSerializer(type, new XmlRootAttribute("action"));
				return serializer;
			}
		}

		#region IAssociatedServerConfig Member

		ServerConfig IAssociatedServerConfig.GetServerConfig()
		{
			// Delegates to the owning import directory; a collection that is not yet attached
			// returns null.
			if (m_parent != null) return ((IAssociatedServerConfig)m_parent).GetServerConfig();
			return null;
		}

		#endregion

		#region List<T> redefinable notification methods

		public override void EndNew(int itemIndex)
		{
			base.EndNew(itemIndex);
		}

		protected override void InsertItem(int index, Action item)
		{
			base.InsertItem(index, item);
			// Both insert and replace set the back-reference, so added or swapped-in actions can
			// reach their collection.
			item.Parent = this;
		}

		protected override void SetItem(int index, Action item)
		{
			base.SetItem(index, item);
			item.Parent = this;
		}
		#endregion
	}
}
