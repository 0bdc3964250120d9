using System.Collections.Generic;
using System.Text;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Collects the result of a validity check
    /// </summary>
    public class ValidityCheckResult
    {
        private ValidityCheck m_check = null;
        /// <summary>
        /// Gets/sets the performed ValidityCheck
        /// </summary>
        public ValidityCheck Check
        {
            get { return m_check; }
            set { m_check = value; }
        }

        /// <summary>
        /// Defaults to false, so a result counts as failed until Success is set.
        /// </summary>
        private bool m_success = false;
        /// <summary>
        /// Gets/sets a flag that indicates that the validation was successful
        /// </summary>
        public bool Success
        {
            get { return m_success; }
            set { m_success = value; }
        }



        /// <summary>
        /// Starts as an empty list so ToString can read Count without a null check. Keep it
        /// non-null when using the setter, because ToString reads Count directly.
        /// </summary>
        private List<string> m_errorList = new List<string>();
        /// <summary>
        /// Gets/sets a list that consists of all errors that occured
        /// during the validation process
        /// </summary>
        public List<string> ErrorList
        {
            get { return m_errorList; }
            set { m_errorList = value; }
        }

        private object m_value = null;
        /// <summary>
        /// Gets/sets the value that triggered the error
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        private bool m_isEmpty = false;
        public bool IsEmpty
        {
            get { return m_isEmpty; }
            set { m_isEmpty = value; }
        }



        public ValidityCheckResult()
        {
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("Success := {0}", this.Success));
            // A null Value prints as "Value := " with nothing after it.
            sb.AppendLine(string.Format("Value := {0}", this.Value));
            // The error block is left out entirely when there are no errors, leaving just the
            // Success and Value lines.
            if (this.ErrorList.Count > 0)
            {
                sb.AppendLine("");
                // Errors are joined with "\r\n" whatever the platform's newline is. For example,
                // errors "a" and "b" give "Errors:", the dashed rule, then "a" and "b", each on
                // its own line.
                string errorStr = "Errors:\r\n-----------------------------------\r\n" + string.Join("\r\n", this.ErrorList.ToArray());
                sb.AppendLine(errorStr);

            }
            return sb.ToString();
        }
    }
}
