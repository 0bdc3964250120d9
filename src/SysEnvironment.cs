/*
 * Holds a list of named environment parameters loaded as a JSON config file and turns them into
 * expression dictionaries for lookup and text expansion. The most recently constructed instance
 * becomes the static singleton that GetInstance returns. GetCompiledParameters sorts parameters by
 * rank and then name, and evaluates each expression value against the entries compiled before it.
 * It adds each entry under a {Environment.name} key, or under the bare name when only variables
 * are requested, and a name that ends in the current stage suffix is also added without that
 * suffix. The full dictionary is cached until ResetParameters, which runs on every dirty-state
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Belveza.Security;
using Belveza.Parsers.Expressions;

namespace Belveza.Ftp4Elo.Configuration {
    public class SysEnvironment : JsonConfigFile<SysEnvironment> {
        /// <summary>
        /// Set by the constructor, so a later instance replaces an earlier one.
        /// </summary>
        private static SysEnvironment m_singleton;
        private static string m_stageName;
        /// <summary>
        /// Parameter whose comma-separated value lists the stage names; IsProductionEnvironment
        /// treats the last one as production.
        /// </summary>
        public const string STAGE_NAMES_VAR = "DDI.StageNames";
        public const string STAGE_NAME_CURRENT = "DDI.StageName";
        public const string SYS_ENV_PREFIX = "{Environment.";
        public const string PWD_ENC_PREFIX = "[Encrypted:";

        public SysEnvironment() {
            // Passing this links the collection, so inserted parameters get this environment as
            // their parent.
            this.m_parameters = new SysEnvironmentParameterCollection(this);
            m_singleton = this;
        }

        public static SysEnvironment GetInstance() {
            return m_singleton;
        }

        private SysEnvironmentParameterCollection m_parameters = null;
        private ExpressionDictionary m_compiledParameters = null;
        public SysEnvironmentParameterCollection Parameters {
            get {
                return m_parameters;
            }
            // Re-parents an assigned collection so that its items, and later additions, point at
            // this environment; the compiled cache is not cleared here.
            set {
                m_parameters = value;
                if (value != null) value.Parent = this;
            }
        }

        /// <summary>
        /// Any change of the dirty state drops the cached dictionary, so the next CompileParameters
        /// call recompiles it.
        /// </summary>
        protected override void OnDirtyChanged() {
            base.OnDirtyChanged();
            ResetParameters();
        }

        public List<string> GetStageNames() {
            // The name is matched case-insensitively, and SingleOrDefault throws on more than one
            // match. Entries are split on commas without trimming, so "dev, prod" yields "dev" and
            // " prod".
            SysEnvironmentParameter param = this.Parameters.SingleOrDefault(i => string.Compare(i.Name, STAGE_NAMES_VAR, true) == 0);
            List<string> ret = new List<string>();
            if (param != null) {
                ret.AddRange(param.Value.Split(','));
            }
            return ret;
        }

        public ExpressionDictionary CompileParameters() {
            // Compiles the full dictionary with {Environment.} keys on first use and reuses it
            // until ResetParameters clears it.
            if (m_compiledParameters == null) {
                m_compiledParameters = GetCompiledParameters();
            }
            return m_compiledParameters;
        }

        public string ExpandEnvironment(string v) {
            ExpressionDictionary envParams = CompileParameters();
            // A value that is a whole expression is evaluated to a string; otherwise
            // ReplaceVariables substitutes references from the compiled dictionary.
            if (ExpressionParser.IsExpression(v)) {
                ExpressionParser ep = new ExpressionParser();
                v = Convert.ToString(ep.Eval(v, envParams));
            }
            else {
                v = ExpressionParser.ReplaceVariables(v, envParams);
            }
            return v;
        }

        public ExpressionDictionary GetCompiledParameters(bool onlyEnv = false) {
            List<string> stageNames = GetStageNames();
            string stage = Ftp4EloGlobals.StageName;
            // Works on a sorted copy so the bound list keeps its order. CompareTo sorts by Rank
            // and then by name, so an expression can refer only to parameters that sort before it.
            List<SysEnvironmentParameter> compColl = new List<SysEnvironmentParameter>(this.Parameters.ToArray());
            compColl.Sort();
            ExpressionDictionary ret = new ExpressionDictionary();
            ExpressionParser ep = new ExpressionParser();
            foreach (SysEnvironmentParameter param in compColl) {
                string name = param.Name;
                string value = param.Value;

                // Values with the encryption prefix are not evaluated as expressions.
                bool pwdEnc = (value.StartsWith(PWD_ENC_PREFIX));

                bool required = param.Required.HasValue ? param.Required.Value : false;
                bool? asVar = param.AsVariable;

                if ((ExpressionParser.IsExpression(value)) && (!pwdEnc)) {
                    try {
                        // Evaluated against the entries added so far; a failed evaluation is
                        // swallowed and the raw text is kept.
                        value = Convert.ToString(ep.Eval(value, ret));
                    }
                    catch (Exception ex) {
                    }
                }

                // When AsVariable is unset, it becomes true only if Encrypted is not true and the
                // value has no encryption prefix.
                if (!asVar.HasValue) {
                    asVar = false;
                    bool? enc = param.Encrypted;
                    if (!enc.HasValue || !enc.Value) {
                        if (!pwdEnc) {
                            asVar = true;
                        }
                    }
                }

                // A required parameter with an empty result is listed in MissingItems, and the
                // loop still goes on to add it as usual.
                if ((string.IsNullOrEmpty(value)) && (required)) {
                    ret.MissingItems.Add(name);
                }

                // With onlyEnv, only parameters treated as variables are included, under their
                // bare names; otherwise every parameter is included under {Environment.name}.
                if ((asVar.Value) || (!onlyEnv)) {
                    string stageName = "." + stage;
                    string key = name;
                    if (!onlyEnv) key = SYS_ENV_PREFIX + key + "}";
                    ret.Add(key, value);
                    // For example, with stage "Test", "Db.Test" is added as {Environment.Db.Test}
                    // and again as {Environment.Db}.
                    if (name.EndsWith(stageName, StringComparison.CurrentCultureIgnoreCase)) {
                        name = name.Substring(0, name.Length - stageName.Length);
                        key = name;
                        if (!onlyEnv) key = SYS_ENV_PREFIX + key + "}";
                        ret.Add(key, value);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Builds plain name-to-string pairs from the variables-only compilation. A supplied
        /// dictionary is filled in place and returned, and existing names are replaced only when
        /// overwrite is true.
        /// </summary>
        public Dictionary<string, string> GetEnvironmentVariablesDictionary(Dictionary<string, string> env = null, bool overwrite = true) {
            ExpressionDictionary envDict = GetCompiledParameters(true);
            Dictionary<string, string> ret = env;
            if (ret == null) ret = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            foreach (KeyValuePair<string, object> pair in envDict) {
                string name = pair.Key;
                string value = pair.Value.ToString();
                if (ret.ContainsKey(name)) {
                    if (overwrite) ret[name] = value;
                }
                else ret.Add(name, value);
            }
            return ret;
        }

        public object Get(string varName, bool compiled = false) {
            // With compiled set, the lookup uses the cached dictionary, whose keys carry the
            // {Environment.} prefix. Otherwise the raw Value, which may be stored encrypted, is
            // matched by name case-insensitively.
            if (compiled) {
                CompileParameters();
                if (m_compiledParameters.ContainsKey(varName)) {
                    return m_compiledParameters[varName];
                }
            }
            else {
                var item = m_parameters.SingleOrDefault(i => string.Compare(i.Name, varName, true) == 0);
                if (item != null) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Falls back to def when the variable is missing or its text is empty; an empty string
        /// stays empty when def is null.
        /// </summary>
        public string GetString(string varName, string def = null, bool compiled = false) {
            object obj = Get(varName, compiled);
            string ret = null;
            if (obj != null) {
                if (obj is string) ret = (string)obj;
                else ret = obj.ToString();
                if ((ret == null) || (ret.Length == 0)) {
                    if (def != null) ret = def;
                }
            }
            else {
                ret = def;
            }
            return ret;
        }
        /// <summary>
        /// Returns an empty array unless the value found is a string, so a missing name or a
        /// non-string compiled value gives no entries.
        /// </summary>
        public string[] GetStringArray(string name, string delimiter, bool compiled = false) {
            string[] ret = new string[0];
            object obj = Get(name, compiled);
            if (obj is string) {
                ret = ((string)obj).Split(new string[] { delimiter }, StringSplitOptions.None);
            }
            return ret;
        }

        /// <summary>
        /// Compares the last entry of the raw stage list with the current stage, ignoring case. For
        /// example, "dev,test,prod" counts as production only in stage "prod". A missing list or an
        /// empty current stage gives false.
        /// </summary>
        public bool IsProductionEnvironment() {
            bool ret = false;
            string[] stageNames = GetStringArray(STAGE_NAMES_VAR, ",");
            if ((stageNames != null) && (stageNames.Length > 0)) {
                ret = false;
                string prodStage = stageNames[stageNames.Length - 1];
                string currentStage = Ftp4EloGlobals.StageName;
                if (!string.IsNullOrEmpty(currentStage)) {
                    if (string.Compare(prodStage, currentStage, true) == 0) {
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The next CompileParameters call, or a compiled Get, rebuilds the dictionary.
        /// </summary>
        public void ResetParameters() {
            m_compiledParameters = null;
        }
    }
}
