/*
 * Builds and caches a catalogue of the configuration action kinds available to the program, then
 * answers lookups against it by Java class name. The first scan runs from the static constructor
 * over the assemblies loaded at that moment. It keeps concrete, publicly constructible Action
 * subclasses that carry JavaClassNameAttribute, and then appends the GenericActionDefinition
 * entries. The catalogue is a single shared list of mixed Type and GenericActionDefinition
 * objects. CollectTypes(true) rebuilds it; FindByJavaClassName and CollectLegacyJavaClassNames
 * read it as it stands and never rescan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belveza.Ftp4Elo.Configuration
{
    public static class ActionFactory
    {
        /// <summary>
        /// Holds two kinds of entry, System.Type for compiled action classes and
        /// GenericActionDefinition for generic ones, so readers must test each element with "as" or
        /// OfType.
        /// </summary>
        private static List<object> m_actionTypes;
        /// <summary>
        /// Lock object for rebuilds of m_actionTypes, so two threads cannot clear and refill the
        /// list at the same time.
        /// </summary>
        private static object m_actionListSyncObject;

        /// <summary>
        /// Runs the first scan before any static member is used. An exception thrown here surfaces
        /// to callers as a TypeInitializationException.
        /// </summary>
        static ActionFactory()
        {
            m_actionTypes = new List<object>();
            m_actionListSyncObject = new object();

            collectTypeList(false);
        }

        /// <summary>
        /// Fills m_actionTypes when it is empty or when force is true. If a scan finds nothing at
        /// all, the list stays empty and the next call scans again.
        /// </summary>
        private static void collectTypeList(bool force)
        {
            lock (m_actionListSyncObject)
            {
                // Both operands are bool, so the non-short-circuit | gives the same result as ||.
                if (m_actionTypes.Count == 0 | force)
                {
                    m_actionTypes.Clear();
                    // The assembly containing this factory is always scanned, even though it does
                    // not carry the marker attribute.
                    Assembly configAssembly = Assembly.GetExecutingAssembly();
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        object[] attrs = assembly.GetCustomAttributes(typeof(Ftp4EloConfigAssemblyAttribute), false);
                        // Assemblies without Ftp4EloConfigAssemblyAttribute are skipped.
                        // Assemblies loaded after a scan are only seen once a later call passes
                        // force = true.
                        if (attrs.Length == 0 && !configAssembly.Equals(assembly)) continue;

                        Type[] types;
                        try
                        {
                            types = assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException ex)
                        {
                            // If some types in an assembly fail to load, the scan keeps the ones
                            // that did load instead of dropping the whole assembly.
                            types = ex.Types.Where(t => t != null).ToArray();
                        }

                        foreach (Type type in types)
                        {
                            // The two base types themselves and any abstract class cannot be
                            // created as concrete actions, so they are excluded.
                            if (type.IsAbstract || type.Equals(typeof(Action)) || type.Equals(typeof(GenericAction)))
                                continue;

                            if (typeof(Action).IsAssignableFrom(type))
                            {
                                // GetConstructor(Type.EmptyTypes) finds only a public
                                // parameterless instance constructor, so classes with only
                                // parameterised or non-public constructors are left out.
                                if (type.GetConstructor(Type.EmptyTypes) != null)
                                {
                                    // The inherit argument is false, so the attribute must be
                                    // declared on the class itself. A subclass does not qualify
                                    // through an attribute on its base.
                                    if (type.GetCustomAttributes(typeof(JavaClassNameAttribute), false).Length > 0)
                                    {
                                        m_actionTypes.Add(type);
                                    }
                                }
                            }
                        }
                    }

                    // Generic definitions are appended after all compiled types. When a name
                    // occurs in both, FindByJavaClassName returns the compiled type because it
                    // meets that entry first.
                    GenericActionDefinition[] genericActions = GenericActionDefinition.FromAssembly();
                    m_actionTypes.AddRange(genericActions);
                }
            }
        }

        public static object[] CollectTypes()
        {
            return CollectTypes(false);
        }

        /// <summary>
        /// Returns a new array copied from the list, so callers cannot change the cached list
        /// through the result.
        /// </summary>
        public static object[] CollectTypes(bool force)
        {
            collectTypeList(force);
            return m_actionTypes.ToArray();
        }

        /// <summary>
        /// Returns the first matching Type or GenericActionDefinition, or null when nothing
        /// matches. Matching uses string.CompareTo equal to 0. Types also match their non-blank
        /// OldClassName, for example "eu.belveza.ftp4elo.activeimport.ews.EWSMailDownloaderAction"
        /// resolves to typeof(ExchangeDownloadAction). Generic definitions match on ClassName only.
        /// </summary>
        public static object FindByJavaClassName(string className)
        {
            object result = null;

            foreach (object obj in m_actionTypes)
            {
                Type actionType = obj as Type;
                GenericActionDefinition genericAction = obj as GenericActionDefinition;
                if (actionType != null)
                {
                    object[] attrArray = actionType.GetCustomAttributes(typeof(JavaClassNameAttribute), false);
                    if (attrArray.Length == 0) continue;

                    JavaClassNameAttribute attr = (JavaClassNameAttribute)attrArray[0];
                    if (attr.ClassName.CompareTo(className) == 0 ||
                        (!string.IsNullOrWhiteSpace(attr.OldClassName) && attr.OldClassName.CompareTo(className) == 0))
                    {
                        result = actionType;
                        break;
                    }
                }
                else if (genericAction != null)
                {
                    if (genericAction.ClassName.CompareTo(className) == 0)
                    {
                        result = genericAction;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maps each compiled type's OldClassName to its current ClassName with ordinal keys. Blank
        /// old names and old names equal to the current one are skipped, so ExchangeDownloadAction
        /// contributes its single ews-to-exchange pair. Two types sharing one OldClassName make
        /// ToDictionary throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> CollectLegacyJavaClassNames()
        {
            return m_actionTypes
                .OfType<Type>()
                .Select(t => new
                {
                    Type = t,
                    Attribute = (JavaClassNameAttribute)t.GetCustomAttributes(typeof(JavaClassNameAttribute), false).FirstOrDefault()
                })
                .Where(entry => entry.Attribute != null &&
                                !string.IsNullOrWhiteSpace(entry.Attribute.OldClassName) &&
                                !string.Equals(entry.Attribute.OldClassName, entry.Attribute.ClassName, StringComparison.Ordinal))
                .ToDictionary(entry => entry.Attribute.OldClassName, entry => entry.Attribute.ClassName, StringComparer.Ordinal);
        }
    }
}
