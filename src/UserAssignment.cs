/*
 * Pairs a user name with a user id, and each setter raises a change notification after storing its
 * value. The collection is a BindingList, so bound lists track added and removed entries.
 */
using System;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    public class UserAssignment : CloningBase<UserAssignment>
    {
        public String UserName {
          get { return m_userName; }
          set { m_userName = value;
            RaisePropertyChanged("UserName"); }
        }
        public String UserID {
          get { return m_userID; }
          set { m_userID = value;
            RaisePropertyChanged("UserID"); }
        }

        private string m_userName = null;
        private string m_userID = null;
    }

    [Serializable]
    public class UserAssignmentCollection : BindingList<UserAssignment>{}
}
