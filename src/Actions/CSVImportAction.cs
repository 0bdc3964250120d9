/*
 * A CSV import action with no settings of its own beyond those it inherits; it adds only a Java
 * class name and display text.
 */
using System;

namespace Belveza.Ftp4Elo.Configuration
{
	[Serializable]
	[JavaClassName ("eu.belveza.ftp4elo.activeimport.csv.CSVImportAction")]
	public class CSVImportAction : FileBasedAction
	{
		#region c'tors

		public CSVImportAction()
		{
		}

		#endregion

		#region public methods

		public override string ToString()
		{
			return "CSV import action";
		}
		#endregion
	}
}
