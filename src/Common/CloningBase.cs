/*
 * Base for configuration objects that gives deep copies, an MD5 fingerprint, change notification
 * and a dirty flag. Setters in derived classes call RaisePropertyChanged, which fires
 * PropertyChanged, sets IsDirty (which raises IsDirtyChanged) and then calls the overridable
 * OnPropertyChanged hook; setting NoChangesEvents skips all three. Clone and GetMD5 both push the
 * whole object graph through BinaryFormatter, so every reachable field must be serializable. The
 * dirty flag and the event handlers are NonSerialized, so they are left out of copies and hashes,
 * and a copy starts out not dirty.
 */
#pragma warning disable 0067

using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Belveza.Parsers.Expressions;
using System.Reflection;
using System.ComponentModel;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public abstract class CloningBase<T> : ICloneable, INotifyPropertyChanged, IDirty, ISavable, ICloningBase
    {
        [NonSerialized]
        private bool m_isDirty = false;

        [XmlIgnore]
        [JsonIgnore]
        [Browsable(false)]
        public bool IsDirty
        {
            get { return this.m_isDirty; }
            set
            {
                this.m_isDirty = value;
                // IsDirtyChanged fires on every assignment, even when the value does not change.
                if (this.IsDirtyChanged != null) this.IsDirtyChanged(this, new EventArgs());

				// NOTE: hier nicht als Kaskade runterreichen.
				//       Bitte CloningParentBase verwenden, falls dies erwünscht ist.
            }
        }

        // protected virtual to give inheritors the chance to do extra stuff
        protected virtual void AfterCloning() { }


        public virtual object Clone()
        {
            return OnClone();
        }

        public string GetMD5()
        {
            using (var ms = new System.IO.MemoryStream())
            {
                var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The hash covers the serialized bytes, so two objects with equal serialized state
                // give equal strings. For example, hash bytes AB 01 become "AB-01" and then
                // "AB01"; a full MD5 gives 32 uppercase hex characters.
                bf.Serialize(ms, this);
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    var hash = md5.ComputeHash(ms.ToArray());
                    return BitConverter.ToString(hash).Replace("-", "");
                }
            }
        }

        protected virtual object OnClone()
        {
            object retVal = null;

            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                binaryFormatter.Serialize(memStream, this);
                memStream.Seek(0, System.IO.SeekOrigin.Begin);

                // Deserializing builds a new independent graph. AfterCloning then runs on that
                // copy, never on the original.
                retVal = binaryFormatter.Deserialize(memStream);

                // call the protected AfterCloning() to give inheritors the
                // chance to do some extra stuff
                ((CloningBase<T>)retVal).AfterCloning();
            }

            return retVal;
        }

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        public event EventHandler IsDirtyChanged;

        protected virtual void OnPropertyChanged(string propName)
        {
        }

        /// <summary>
        /// Notifies listeners that a property on this object has changed
        /// </summary>
        /// <param name="propName"></param>
        protected void RaisePropertyChanged(string propName)
        {
            // While suppressed, no event is raised, the dirty flag stays as it is, and the hook is
            // not called.
            if (this.m_noChangesEvents) return;
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));

            // set this instance to dirty
            this.IsDirty = true;

            // The hook runs after the dirty flag is set. CloningParentBase relies on it to mark
            // the parent dirty.
            this.OnPropertyChanged(propName);
        }

        #endregion

        public String ExpandEnvironment(string propName)
        {
            PropertyInfo pi = this.GetType().GetProperty(propName);
            // Looks up a public property by its exact name; an unknown name throws instead of
            // returning null.
            if (pi == null) throw new Exception("Unknown property " + propName);

            // A property that is not a string gives null here, and that null is returned
            // unchanged.
            var s = pi.GetValue(this) as String;

            if (!String.IsNullOrEmpty(s))
            {
                // Only text that the parser recognises as an expression is evaluated, against the
                // compiled environment parameters; any other text is returned as stored.
                if (ExpressionParser.IsExpression(s))
                {
                    ExpressionDictionary dict = SysEnvironment.GetInstance().CompileParameters();
                    ExpressionParser par = new ExpressionParser();

                    s = Convert.ToString(par.Eval(s, dict));
                }
            }

            return s;
        }

        [XmlIgnore]
        [JsonIgnore]
        [Browsable(false)]
        public bool NoChangesEvents
        {
            get { return this.m_noChangesEvents; }
            set { this.m_noChangesEvents = value; }
        }

        #region ISavable Member

        /// <summary>
        /// This field is not marked NonSerialized, so clones keep the suppression setting and it
        /// affects the MD5.
        /// </summary>
        private bool m_noChangesEvents = false;

        public void Save()
        {
        }



        #endregion
    }
}
