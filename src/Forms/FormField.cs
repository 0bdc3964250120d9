/*
 * Describes a form field by its name and caption, with optional grid position and tab order, and
 * derives from CloningBase<FormField>. Each setter stores the new value first and then calls
 * RaisePropertyChanged with the property's name. No setter compares the old and new values, so
 * assigning the same value again still raises the call.
 */
using System;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration.Forms
{
    [Serializable]
    public class FormField :
        CloningBase<FormField>
    {

        private string m_caption;
        private int? m_columnIndex = null;
        private string m_fieldName;
        private int? m_rowIndex = null;
        /// <summary>
        /// TabIndex starts at 1, while the column and row indexes start as null.
        /// </summary>
        private int? m_tabIndex = 1;

        public string Caption
        {
            get { return m_caption; }
            set
            {    m_caption = value;
                // Keep each string passed to RaisePropertyChanged equal to its property name when
                // renaming a property.
                RaisePropertyChanged("Caption");
            }
        }

        public int? ColumnIndex
        {
            get { return m_columnIndex; }
            set { m_columnIndex = value;
                RaisePropertyChanged("ColumnIndex");
            }
        }

        public string FieldName
        {
            get { return m_fieldName; }
            set { m_fieldName = value;
                RaisePropertyChanged("FieldName");
            }
        }

        public int? RowIndex
        {
            get
            {
                return m_rowIndex;
            }
            set { m_rowIndex = value;
                RaisePropertyChanged("RowIndex");
            }
        }

        public int? TabIndex
        {
            get
            {
                return m_tabIndex;
            }
            set { m_tabIndex = value;
                RaisePropertyChanged("TabIndex");
            }
        }

        /// <summary>
        /// ToString returns FieldName, which is null until a name has been set.
        /// </summary>
        public override string ToString()
        {
            return FieldName;
        }
    }
}
