/*
 * A validation item with a Commit flag, false by default, whose setter raises a change
 * notification.
 */
namespace Belveza.Ftp4Elo.Configuration
{
	public class ChangePreviewItem : ValidationItem
	{
		#region private fields

		private bool m_commit = false;
		#endregion

		#region public properties
		public bool Commit
		{
			get { return this.m_commit; }
			set
			{
				this.m_commit = value;
				this.RaisePropertyChanged("Commit");
			}
		}

		#endregion
	}
}
