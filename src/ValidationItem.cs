/*
 * Holds a caption and description pair; each setter stores the value and raises a change
 * notification named after the property.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
    public class ValidationItem : CloningBase<ValidationItem>
    {
        public String Caption {
          get { return m_caption; }
          set { m_caption = value;
            RaisePropertyChanged("Caption"); }
        }
        public String Description {
          get { return m_description; }
          set { m_description = value;
            RaisePropertyChanged("Description"); }
        }
        private string m_caption = null;
        private string m_description = null;
    }
}
