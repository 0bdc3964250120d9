/*
 * One named environment parameter with nullable flags for variable use, encryption and required
 * status, plus an optional rank. Setting Value to non-empty text encrypts it through
 * Belveza.Security.Utils when encryption is required and the text is not already encrypted, so the
 * stored value can differ from what was assigned. Parameters sort by rank, with a missing rank
 * counted as 0, and then by name ignoring case.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Belveza.Ftp4Elo.Configuration {
    [Serializable]
    public class SysEnvironmentParameter : CloningParentBase, IComparable<SysEnvironmentParameter> {
        private bool? m_asVariable = null;
        private bool? m_encrypted = null;
        private bool? m_required = null;
        private string m_name = null;
        private string m_value = null;
        private int? m_rank = null;

        public bool? AsVariable {
            get {
                return this.m_asVariable;
            }
            set {
                this.m_asVariable = value;
                RaisePropertyChanged("AsVariable");
            }
        }
        [JsonIgnore]
        public bool MustEncrypt {
            get {
                bool ret = false;
                if (m_encrypted.HasValue) {
                    ret = m_encrypted.Value;
                }
                else {
                    if ((!string.IsNullOrEmpty(m_name)) && (m_name.ToLower().Contains("password"))) {
                        ret = true;
                    }
                }
                return ret;
            }
        }
        public bool? Encrypted {
            get {
                return this.m_encrypted;
            }
            set {
                this.m_encrypted = value;
                RaisePropertyChanged("Encrypted");
            }
        }
        public bool? Required {
            get {
                return this.m_required;
            }
            set {
                this.m_required = value;
                RaisePropertyChanged("Required");
            }
        }
        public string Name {
            get {
                return this.m_name;
            }
            set {
                this.m_name = value;
                RaisePropertyChanged("Name");
            }
        }
        public int? Rank {
            get {
                return this.m_rank;
            }
            set {
                this.m_rank = value;
                RaisePropertyChanged("Rank");
            }
        }
        public string Value {
            get {
                return this.m_value;
            }
            // Name and Encrypted must already be set when Value is assigned for the encryption
            // decision to use them, so the order in which properties are assigned matters.
            // Changing Encrypted later does not re-encrypt or decrypt the stored text.
            set {
                this.m_value = value;
                if (!string.IsNullOrEmpty(m_value)) {
                    if (MustEncrypt) {
                        if (!Belveza.Security.Utils.IsEncrypted(m_value)) {
                            m_value = Belveza.Security.Utils.EncryptPassword(m_value);
                        }
                    }
                }
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Ranks are compared first, so rank -1 sorts before an unranked parameter (0), and an
        /// unranked one sorts before rank 1; equal ranks fall back to the name.
        /// </summary>
        public int CompareTo(SysEnvironmentParameter other) {
            int otherRank = other.Rank.HasValue ? other.Rank.Value : 0;
            int currRank = this.Rank.HasValue ? this.Rank.Value : 0;
            int ret = currRank.CompareTo(otherRank);
            if (ret == 0) {
                ret = string.Compare(this.Name, other.Name, true);
            }
            return ret;
        }
    }
}
