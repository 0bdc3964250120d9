/*
 * Holds one named configuration variable with a value, description, event name and optional rank,
 * stored as XML elements, plus a bindable list of such variables. Each setter raises a change
 * notification with the property name. VariableCollection.Clone builds a new list from each item's
 * Clone result, keeping the order.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class Variable : CloningBase<Variable>
    {
        private string m_description = null;
        private string m_name = null;
        private int? m_rank = null;
        private string m_value = null;
        private string m_eventName = null;


        [XmlElement("description")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; RaisePropertyChanged("Description"); }
        }

        [XmlElement("eventname")]
        public string EventName
        {
            get { return m_eventName; }
            set { m_eventName = value; RaisePropertyChanged("EventName"); }
        }
        [XmlElement("name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// Nullable, so a variable can have no rank at all.
        /// </summary>
        [XmlElement("rank")]
        public int? Rank
        {
            get { return m_rank; }
            set { m_rank = value; RaisePropertyChanged("Rank"); }
        }

        [XmlElement("value")]
        public string Value
        {
            get { return m_value; }
            set { m_value = value; RaisePropertyChanged("Value"); }
        }







    }

    [Serializable]
    public class VariableCollection :System.ComponentModel.BindingList<Variable>
    {
        /// <summary>
        /// Adding or removing entries in the returned list does not touch this one; how deep each
        /// item is copied depends on the item's own Clone.
        /// </summary>
        public VariableCollection Clone()
        {
            VariableCollection rVal = new VariableCollection();
            foreach (Variable current in this)
            {
                rVal.Add((Variable)current.Clone());
            }

            return rVal;
        }


    };

  
}
