/*
 * Loads .NET assemblies by reflection and builds a containment tree of nodes: dataset, assembly,
 * module, namespace, type and member. It also builds a set of typed dependency edges between those
 * nodes, then writes the result as an SQLite graph database, a flat SQLite table or XML. Main
 * parses the arguments into m_AssemblyList and the settings, then calls processAssemblies, which
 * walks the declared members of each type and hands each IL instruction of methods and
 * constructors to processInstruction. Nodes are made on demand by getAssemblyNode, getModuleNode,
 * getTypeNode and getMemberNode, which look a child up by name before adding it, so a name appears
 * once under a parent. Edges go through addEdge, which keeps one edge per ordered pair of nodes,
 * while counters such as fan-in, fan-out, complexity and codesize accumulate in node attributes.
 * The writers run only after processing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;
using System.Data.SQLite;

using System.Xml;

namespace NorviRo
{
    /// <summary>
    /// Holds the whole node tree, the edge set and the settings for one run; the public fields are
    /// read and set directly by Main.
    /// </summary>
    public class CsConverter
    {
        /// <summary>
        /// When true, getTypeNode hangs namespaces and types directly under the root instead of
        /// under the assembly and module nodes.
        /// </summary>
        public bool m_Setting_StopAtNamespaceLevel = false;
        /// <summary>
        /// When true, getMemberNode replaces ".ctor" in a constructor name with the name of the
        /// type node, so a constructor of Job taking an int becomes "Job(Int32)".
        /// </summary>
        public bool m_Setting_RenameConstructors = true;
        /// <summary>
        /// Turns on the codesize attribute in getMemberNode and the cast, throw and complexity
        /// counters in processInstruction.
        /// </summary>
        public bool m_Setting_OutputAdvancedAttributes = true;
        /// <summary>
        /// Main picks the writer by checking this flag first, then m_Setting_OutputCanonical, and
        /// falls back to writeXML.
        /// </summary>
        public bool m_Setting_OutputSqlite = true;
        /// <summary>
        /// When true, a namespace such as "A.B" is one node; when false it becomes a node "A" with
        /// a child "B".
        /// </summary>
        public bool m_Setting_EqualizeNamespaces = true;
        public bool m_Setting_EqualizeClasses = true;
        public bool m_Setting_OutputUsesType = false;
        public bool m_Setting_OutputCanonical = false;

        /// <summary>
        /// Created by the constructor with no parent and the first id; every other node descends
        /// from it.
        /// </summary>
        public TNode m_Root;
        /// <summary>
        /// Keyed by the (from, to) pair of node objects, so there is at most one edge per ordered
        /// pair and repeated references reuse the same TEdge.
        /// </summary>
        public Dictionary<KeyValuePair<TNode, TNode>, TEdge> m_Edges = new Dictionary<KeyValuePair<TNode, TNode>, TEdge>();
        /// <summary>
        /// Filled by addNode with the id assigned at creation.
        /// </summary>
        public Dictionary<int, TNode> m_Nid2Node = new Dictionary<int, TNode>();
        public Dictionary<int, TEdge> m_Eid2Edge = new Dictionary<int, TEdge>();
        /// <summary>
        /// Outgoing edges per source node id, in the order addEdge created them.
        /// </summary>
        public Dictionary<int, List<TEdge>> m_FromNid2Edges = new Dictionary<int, List<TEdge>>();

        /// <summary>
        /// Opened by createSqlDatabase or createCanonicalDatabase, used by the matching writer and
        /// closed by closeDatabase.
        /// </summary>
        private SQLiteConnection m_Connection;
        /// <summary>
        /// Next node id to hand out; addNode increments it after each node, so ids run 1, 2, 3 in
        /// creation order.
        /// </summary>
        private int m_CurrentNid = 1;
        private int m_CurrentEid = 1;

        /// <summary>
        /// Set as each assembly is analyzed so Main can name it if processing throws.
        /// </summary>
        private Assembly m_CurrentAssembly;

        /// <summary>
        /// Non-fatal loading and resolving errors gathered during processing;
        /// printAssemblyExceptions reports them once per distinct message.
        /// </summary>
        private List<Exception> m_AssemblyExceptions = new List<Exception>();

        /// <summary>
        /// Maps an assembly display name, as produced by AssemblyName.ToString, to the first file
        /// found with that name; AssemblyResolveEvent looks requests up here.
        /// </summary>
        private Dictionary<String, String> m_AssemblyName2Location = new Dictionary<string, string>();

        /// <summary>
        /// Full paths of the input files, filled by Main from the -i patterns.
        /// </summary>
        public List<String> m_AssemblyList = new List<string>();
        /// <summary>
        /// Assemblies loaded from m_AssemblyList; only key membership is used, to set _usercode and
        /// to decide whether getTypeNode adds inheritance edges.
        /// </summary>
        private Dictionary<Assembly, bool> m_Assemblies = new Dictionary<Assembly, bool>();

        public CsConverter()
        {
            // The type "Dataset" keeps addNode from computing a full identifier for the root.
            m_Root = addNode(null, "Dataset", "Dataset", null, 0, false);
            m_Root.m_Attributes["_icon"] = "database";
        }

        /// <summary>
        /// Starts a fresh graph database: the target file is deleted first so the CREATE TABLE
        /// statements run on an empty file, and a failed delete is rethrown with a hint that the
        /// file may be open elsewhere.
        /// </summary>
        public void createSqlDatabase(string filename)
        {
            try
            {
                File.Delete(filename);
            }
            catch (Exception e)
            {
                throw new Exception("Could not clear database (is it in use by another application?)", e);
            }

            // UseUTF16Encoding=False makes the new database store text as UTF-8.
            m_Connection = new SQLiteConnection("Data Source=" + filename + "; UseUTF16Encoding=False");
            m_Connection.Open();
            String[] commands = new String[]{
                "CREATE TABLE edges (eid INTEGER PRIMARY KEY, fromnid INTEGER, tonid INTEGER)",
                "CREATE TABLE nodeattr (nid INTEGER KEY, key STRING, value STRING, type STRING)",
                "CREATE TABLE edgeattr (eid INTEGER KEY, key STRING, value STRING, type STRING)",
                "CREATE TABLE hierarchy (hid INTEGER, nid INTEGER, parentnid INTEGER, childorder INTEGER)",
                "CREATE TABLE information(key TEXT, value)",
                "INSERT INTO information (key, value) VALUES ('information', 'Produced by SolidSX .NET Importer. Open with Solid Software eXplorer. Visit http://www.vendor-site.example for more information.')",
                "INSERT INTO information (key, value) VALUES ('database format version', 2)",
                "INSERT INTO information (key, value) VALUES ('creation date', (SELECT datetime('now')) )"
            };
            // Each statement runs as its own command; unlike the canonical variant, a failing
            // statement is not caught and propagates to Main, which reports a write failure.
            foreach (String cmd in commands)
            {
                using (SQLiteCommand command = new SQLiteCommand(m_Connection))
                {
                    command.CommandText = cmd;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Prepares the flat format without deleting the file: the dotnetimporter table is dropped
        /// and recreated, while the information statements run against whatever the file already
        /// holds.
        /// </summary>
        public void createCanonicalDatabase(string filename)
        {
            m_Connection = new SQLiteConnection("Data Source=" + filename + "; UseUTF16Encoding=False");
            m_Connection.Open();
            String[] commands = new String[]{
                "DROP TABLE IF EXISTS dotnetimporter",
                "CREATE TABLE dotnetimporter (name TEXT, type TEXT, identifier TEXT, fanin INT, fanout INT, complexity INT, codesize INT)",
                "CREATE TABLE information(key TEXT, value)",
                "INSERT INTO information (key, value) VALUES ('information', 'Produced by SolidSX .NET Importer. Open with Solid Software eXplorer. Visit http://www.vendor-site.example for more information.')",
                "INSERT INTO information (key, value) VALUES ('database format', 'canonical')",
                "INSERT INTO information (key, value) VALUES ('database format version', 0)",
                "INSERT INTO information (key, value) VALUES ('creation date', (SELECT datetime('now')) )"
            };
            foreach (String cmd in commands)
            {
                using (SQLiteCommand command = new SQLiteCommand(m_Connection))
                {
                    command.CommandText = cmd;
                    // Any SQLiteException from any of these statements is swallowed, so an
                    // existing information table does not stop the run and new information rows
                    // are appended to it.
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (SQLiteException)
                    {
                        //do nothing, table already exists
                    }
                }
            }
        }

        private void closeDatabase()
        {
            m_Connection.Close();
        }

        /// <summary>
        /// Creates a node with the next id, records _usercode and, when given, the type attribute,
        /// and computes a dotted full identifier for nodes below module level. Callers read the new
        /// node back from p_Parent.m_Children under p_Name, which is how getAssemblyNode and the
        /// other lookups find it on later calls.
        /// </summary>
        public TNode addNode(string p_Type, string p_Name, string p_Token, TNode p_Parent, int p_Group, bool p_IsPrimary)
        {
            TNode node = new TNode(p_Name, p_Token, p_Parent, p_Group);
            node.m_Id = m_CurrentNid;
            // True for nodes whose assembly was loaded from the input list, false for nodes
            // reached only through references.
            node.m_Attributes["_usercode"] = p_IsPrimary;

            if (p_Type != null)
                node.m_Attributes["type"] = p_Type;

            // Roots, assemblies and modules, and any node without a parent, get no full
            // identifier.
            if (p_Type != "Module" && p_Type != "Assembly" && p_Type != "Dataset" && node.m_Parent != null)
            {
                String tmpname = node.m_Identifier;
                //Remove get_ and set_ from method identifiers
                if (tmpname.StartsWith("set_") || tmpname.StartsWith("get_"))
                    tmpname = tmpname.Substring(4);
                TNode tmpnode = node;
                // The full identifier is built by walking up the parents until a module, an assembly
                // or the root is reached. A method Run in class Job in namespace App becomes
                // "App.Job.Run". When namespaces are not equalized, each namespace segment is a
                // separate node, so a.b.Job.Run is built from four parts. get_ and set_ are
                // removed from the member's own name only.
                while (tmpnode.m_Parent != m_Root && tmpnode.m_Parent.m_Attributes["type"].ToString() != "Module" && tmpnode.m_Parent.m_Attributes["type"].ToString() != "Assembly")
                {
                    tmpnode = tmpnode.m_Parent;
                    tmpname = tmpnode.m_Identifier + Type.Delimiter + tmpname;
                }
                node.m_Attributes["full identifier"] = tmpname;
            }

            // The id is registered before the counter moves on, so the map and m_CurrentNid stay
            // in step.
            m_Nid2Node[node.m_Id] = node;
            m_CurrentNid++;
            return node;
        }

        /// <summary>
        /// Returns the child of the root for an assembly, keyed by its full display name, and
        /// creates it with its file location on first use; an empty name throws.
        /// </summary>
        public TNode getAssemblyNode(Assembly assembly)
        {
            TNode node = m_Root;
            String name = assembly.FullName;
            if (name == null || name == "")
                throw new Exception("s == \"\"");

            if (!m_Root.m_Children.ContainsKey(name))
            {
                // Group 0 makes assemblies sort first among the root's children in the writers.
                TNode a = addNode("Assembly", name, name, node, 0, m_Assemblies.ContainsKey(assembly));
                a.m_Attributes["_icon"] = "assembly";
                a.m_Attributes["location"] = assembly.Location;
            }
            node = node.m_Children[name];
            return node;
        }

        /// <summary>
        /// Returns the module node under its assembly node, keyed by module name, and creates it
        /// with the assembly's location on first use.
        /// </summary>
        public TNode getModuleNode(Module module)
        {
            TNode node = module.Assembly != null ? getAssemblyNode(module.Assembly) : m_Root;

            String name = module.Name;
            if (name == null || name == "")
                throw new Exception("s == \"\"");

            if (!node.m_Children.ContainsKey(name))
            {
                TNode asm = addNode("Module", name, name, node, 0, m_Assemblies.ContainsKey(module.Assembly));
                asm.m_Attributes["_icon"] = "module";
                asm.m_Attributes["location"] = module.Assembly.Location;
            }
            node = node.m_Children[name];
            return node;
        }

        /// <summary>
        /// Returns the one edge for the ordered pair, creating it with the next edge id on first
        /// use. Because the same object comes back on later calls, a caller that sets "type"
        /// replaces whatever type an earlier caller gave that pair.
        /// </summary>
        public TEdge addEdge(TNode p_From, TNode p_To)
        {
            KeyValuePair<TNode, TNode> edge = new KeyValuePair<TNode, TNode>(p_From, p_To);
            TEdge anEdge = null;
            if (!m_Edges.ContainsKey(edge))
            {
                anEdge = new TEdge(p_From, p_To);
                anEdge.m_Id = m_CurrentEid;
                m_CurrentEid++;
                m_Edges[edge] = anEdge;
                m_Eid2Edge[anEdge.m_Id] = anEdge;

                // The outgoing list for a source node is created lazily, on its first edge.
                if (!m_FromNid2Edges.ContainsKey(p_From.m_Id))
                    m_FromNid2Edges[p_From.m_Id] = new List<TEdge>();
                m_FromNid2Edges[p_From.m_Id].Add(anEdge);
            }
            return m_Edges[edge];
        }

        /// <summary>
        /// Resolves a Type to its node and creates the missing ancestors on the way. Those are the
        /// module (unless stopping at namespace level), then either the declaring type's node for a
        /// nested type or the namespace node or nodes. A type without a namespace hangs straight
        /// under the module. For types from input assemblies it also adds inherits, implements and
        /// instantiates edges, and recursing into base types and interfaces ends at types from
        /// other assemblies, which add no edges.
        /// </summary>
        public TNode getTypeNode(Type type)
        {
            TNode node = (type.Module != null && !m_Setting_StopAtNamespaceLevel) ? getModuleNode(type.Module) : m_Root;

            // recursively adds declaring types
            if (type.IsNested)
            {
                // A nested type hangs under its declaring type, which is resolved recursively, so
                // its namespace is taken from the outermost type.
                Type declaringType = type.DeclaringType;
                node = getTypeNode(declaringType);
            }
            else if (type.Namespace != null)
            {
                if (!m_Setting_EqualizeNamespaces)
                {
                    // Each dotted segment becomes its own group 1 node, created only if missing;
                    // "A.B" gives node A with child B.
                    foreach (String space in type.Namespace.Split(Type.Delimiter))
                    {
                        if (!node.m_Children.ContainsKey(space))
                        {
                            TNode n = addNode("Namespace", space, space, node, 1, m_Assemblies.ContainsKey(type.Assembly));
                            n.m_Attributes["_icon"] = "namespace";
                        }
                        node = node.m_Children[space];
                    }
                }
                else
                {
                    String space = type.Namespace;
                    if (!node.m_Children.ContainsKey(space))
                    {
                        TNode n = addNode("Namespace", space, space, node, 1, m_Assemblies.ContainsKey(type.Assembly));
                        n.m_Attributes["_icon"] = "namespace";
                    }
                    node = node.m_Children[space];
                }
            }

            // For a generic type this is the raw metadata name, such as "List`1".
            String name = type.Name;

            { //generic types

                // The arity suffix is replaced by the argument list: List<int> has Name "List`1"
                // and argument System.Int32, giving "List<System.Int32>". For an open definition
                // the arguments are generic parameters with a null FullName, so their short name
                // is used, giving "List<T>".
                if (type.GetGenericArguments() != null)
                {
                    Type[] types = type.GetGenericArguments();
                    if (types.Length > 0)
                    {
                        int index = name.LastIndexOf('`');
                        if (index != -1)
                        {
                            name = name.Remove(name.LastIndexOf('`'));
                            name += "<";
                            foreach (Type t in types)
                            {
                                if (t.FullName != null)
                                    name += t.FullName;
                                else
                                    name += t.Name;
                            }
                            name += ">";
                        }
                    }
                }

                // An empty type name throws instead of creating a nameless child.
                if (name == null || name == "")
                    throw new Exception("s == \"\"");

                if (!node.m_Children.ContainsKey(name))
                {
                    // Order matters: arrays are also classes, so IsArray is tested first; enums
                    // and primitives are value types and fall past IsClass; structs and anything
                    // else unmatched get "Type".
                    String group = "";
                    if (type.IsArray)
                        group = "Array";
                    else if (type.IsEnum)
                        group = "Enum";
                    else if (type.IsClass)
                        group = "Class";
                    else if (type.IsInterface)
                        group = "Interface";
                    else if (type.IsPrimitive)
                        group = "Primitive";
                    else
                        group = "Type";
                    // Types use group 2, and the token keeps the raw metadata name such as
                    // "List`1".
                    TNode a = addNode(group, name, type.Name, node, 2, m_Assemblies.ContainsKey(type.Assembly));
                    a.m_Attributes["_icon"] = "class";
                    if (group == "Enum")
                        a.m_Attributes["_icon"] = "enum";
                    // IsPublic is true only for public top-level types, so nested types are
                    // labelled private. IsVisible adds "visible" when the type can be reached from
                    // outside its assembly, giving values like "public visible" or "private
                    // visible".
                    String mods = "";
                    if (type.IsPublic)
                        mods += "public ";
                    else
                        mods += "private ";
                    if (type.IsVisible)
                        mods += "visible ";
                    mods = mods.Trim();
                    a.m_Attributes["access modifier"] = mods;
                    a.m_Attributes["location"] = type.Assembly.Location;
                }
                node = node.m_Children[name];

                { //add new edges only if we are in a user assembly

                    // Edges are added on every call for user types, not only when the node is
                    // first created; addEdge keeps them unique.
                    if (m_Assemblies.ContainsKey(type.Assembly))
                    {
                        // The base chain ends where BaseType is null, as for System.Object and
                        // interfaces.
                        if (type.BaseType != null && type.BaseType != type)
                        {
                            TNode basetypenode = getTypeNode(type.BaseType);
                            TEdge e = addEdge(node, basetypenode);
                            if (e != null) //self reference check (Object)
                                e.m_Attributes["type"] = "inherits";
                        }
                        foreach (Type intfc in type.GetInterfaces())
                        {
                            TNode inftypenode = getTypeNode(intfc);
                            TEdge e = addEdge(node, inftypenode);
                            if (e != null) //self reference check (implement IDisposable)
                                e.m_Attributes["type"] = "implements";
                        }

                        //connect generic classes with their base class
                        if (type.IsGenericType && !type.IsGenericTypeDefinition)
                        {
                            Type genericBase = type.GetGenericTypeDefinition();
                            if (type != genericBase)
                            {
                                TNode genericBaseNode = getTypeNode(genericBase);
                                TEdge edge = addEdge(node, genericBaseNode);
                                if (edge != null)
                                    edge.m_Attributes["type"] = "instantiates";
                            }
                        }
                    }
                    return node;
                }
            }
        }

        /// <summary>
        /// Maps a member to a node under the node of its reflected type. It returns null for type
        /// entries, empty names and enum fields. Names are normalized so related members share a
        /// node: accessors and auto-property backing fields collapse onto the property name, add_
        /// and remove_ onto the event name. Methods and constructors keep their parameter type
        /// names, so overloads stay apart. Attributes are set only when the node is created, and
        /// codesize is added only on the first visit of a name.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Deny, SkipVerification = true)]
        public TNode getMemberNode(MemberInfo mi)
        {
            MemberTypes memberType = mi.MemberType;
            if (memberType == MemberTypes.TypeInfo)
                return null;

            TNode node = (mi.ReflectedType != null) ? getTypeNode(mi.ReflectedType) : m_Root;

            String name = mi.Name;
            if (name == "")
                return null;

            { //rename constructors
                // Uses the type node's name, so in a generic type the constructor is named after
                // the formatted name, such as "List<System.Int32>".
                if (m_Setting_RenameConstructors)
                    name = name.Replace(".ctor", node.m_Name);
            }

            //treat members that share their name with an event as events
            if (mi.DeclaringType.GetEvent(mi.Name) != null)
                memberType = System.Reflection.MemberTypes.Event;

            //Type.GetMembers also returns the members of Enums. Kind of irritating. Removing those.
            if (mi.MemberType == MemberTypes.Field && mi.DeclaringType.IsEnum)
                return null;

            //auto property backing field
            if (name.StartsWith("<") && name.Contains(">k__"))
            {
                // For "<Count>k__BackingField", start is 1 and ">k__" is at 6, so Substring(1, 5)
                // yields "Count" and the field lands on the property's node.
                int start = name.IndexOf("<") + 1;
                name = name.Substring(start, (name.IndexOf(">k__")) - start);
                memberType = System.Reflection.MemberTypes.Property;
            }
            else if (mi is MethodBase)
            {
                //change special_name in a property and an event
                MethodBase mBase = mi as MethodBase;
                // Only special-name methods are renamed: get_Count becomes property "Count",
                // add_Changed and remove_Changed become event "Changed". Other special names such
                // as operators keep their name and stay methods.
                if (mBase.IsSpecialName)
                {
                    if (name.StartsWith("set_") || name.StartsWith("get_"))
                    {
                        name = name.Remove(0, 4);
                        memberType = MemberTypes.Property;
                    }
                    else if (name.StartsWith("add_"))
                    {
                        name = name.Remove(0, 4);
                        memberType = MemberTypes.Event;
                    }
                    else if (name.StartsWith("remove_"))
                    {
                        name = name.Remove(0, 7);
                        memberType = MemberTypes.Event;
                    }
                }
            }

            //append parameter types to method names
            if (memberType != MemberTypes.Property && mi is MethodBase && memberType != MemberTypes.Property && memberType != MemberTypes.Event)
            {
                MethodBase mBase = mi as MethodBase;
                // If reading parameters fails, the method is still named with empty parentheses.
                ParameterInfo[] ps = null; try { ps = mBase.GetParameters(); } catch (Exception) { ps = null; }
                name += "(";
                if (ps != null)
                    foreach (ParameterInfo p in ps)
                        name += p.ParameterType.Name + ",";
                name = name.TrimEnd(',');
                name += ")";
            }

            if (!node.m_Children.ContainsKey(name))
            {
                // The group string becomes the node's type attribute, such as "Method",
                // "Constructor", "Property", "Field" or "Event".
                String group = memberType.ToString();
                if (memberType == MemberTypes.NestedType)
                    group = node.m_Attributes["type"].ToString();

                // The token keeps the raw reflection name, such as "get_Count" or ".ctor", while
                // the node name is the normalized one.
                TNode a = addNode(group, name, mi.Name, node, 4, m_Assemblies.ContainsKey(mi.DeclaringType.Assembly));

                // Used only for the icon suffix; if more than one flag is set the last one wins.
                // Internal members get the "private" suffix. A protected internal member matches
                // none of these four tests, leaves mods empty and gets an icon without a suffix.
                String accessModifier = null;
                if (mi is MethodBase)
                {
                    MethodBase mBase = mi as MethodBase;
                    String mods = "";
                    if (mBase.IsStatic)
                        mods += "static ";
                    if (mBase.IsVirtual)
                        mods += "virtual ";
                    if (mBase.IsFinal)
                        mods += "final ";
                    if (mBase.IsAbstract)
                        mods += "abstract ";
                    mods = mods.Trim();
                    a.m_Attributes["call modifier"] = mods;
                    mods = "";
                    if (mBase.IsPublic)
                    {
                        mods += "public ";
                        accessModifier = "public";
                    }
                    if (mBase.IsFamily)
                    {
                        mods += "protected ";
                        accessModifier = "protected";
                    }
                    if (mBase.IsAssembly)
                    {
                        mods += "internal ";
                        accessModifier = "private";
                    }
                    if (mBase.IsPrivate)
                    {
                        mods += "private ";
                        accessModifier = "private";
                    }
                    mods = mods.Trim();
                    a.m_Attributes["access modifier"] = mods;

                    ParameterInfo[] parameters = null;
                    try { parameters = mBase.GetParameters(); }
                    catch (Exception) { parameters = null; }
                    a.m_Attributes["parameter count"] = (parameters != null) ? parameters.Length : 0;

                    // Counters start at zero for every method node so processInstruction can
                    // increment them and the writers always find a value.
                    a.m_Attributes["call fan-in"] = 0;
                    a.m_Attributes["call fan-out"] = 0;
                    a.m_Attributes["complexity"] = 0;

                    MethodBody mb = null;
                    // Abstract and extern methods have no body, so variable count is left unset
                    // for them.
                    try { mb = mBase.GetMethodBody(); }
                    catch (Exception) { }
                    if (mb != null)
                    {
                        a.m_Attributes["variable count"] = mb.LocalVariables.Count;
                    }
                    a.m_Attributes["location"] = mBase.Module.Assembly.Location;
                }
                else if (mi is FieldInfo)
                {
                    FieldInfo fInfo = mi as FieldInfo;
                    String mods = "";
                    if (fInfo.IsPublic)
                    {
                        mods += "public ";
                        accessModifier = "public";
                    }
                    if (fInfo.IsFamily)
                    {
                        mods += "protected ";
                        accessModifier = "protected";
                    }
                    if (fInfo.IsAssembly)
                    {
                        mods += "internal ";
                        accessModifier = "private";
                    }
                    if (fInfo.IsPrivate)
                    {
                        mods += "private ";
                        accessModifier = "private";
                    }
                    if (fInfo.IsLiteral)
                        mods += "const";
                    mods = mods.Trim();
                    a.m_Attributes["access modifier"] = mods;
                    a.m_Attributes["location"] = fInfo.Module.Assembly.Location;
                }
                // Group decides output order: methods and constructors 4, properties 5, fields 6,
                // everything else such as events 7; the writers walk groups 0 to 7 in order.
                if (memberType == MemberTypes.Method || memberType == MemberTypes.Constructor)
                    a.m_Group = 4;
                else if ((memberType == MemberTypes.Property))
                    a.m_Group = 5;
                else if (memberType == MemberTypes.Field)
                    a.m_Group = 6;
                else
                    a.m_Group = 7;
                // The icon is chosen once, at creation, from the member that first reaches the
                // node. A public method gives "method_public". A property first reached through
                // its private backing field gives "property_private", but "property_public" if a
                // public accessor came first.
                switch (memberType)
                {
                    case MemberTypes.Field:
                    case MemberTypes.Property:
                    case MemberTypes.Method:
                        a.m_Attributes["_icon"] = memberType.ToString().ToLower() + (accessModifier != null ? "_" + accessModifier : "");
                        break;
                    default:
                        if (memberType == MemberTypes.Constructor)
                            a.m_Attributes["_icon"] = "method" + (accessModifier != null ? "_" + accessModifier : "");
                        else if (memberType == MemberTypes.Event)
                            a.m_Attributes["_icon"] = "event";
                        else
                            a.m_Attributes["_icon"] = "questionmark";
                        break;
                }
            }

            { //for each member, add also meta-attributes
                // m_OriginalNameChildren serves as a set of names already measured, so codesize is
                // counted only by the first member to reach a name; later visits from call sites
                // do not inflate it.
                if (!node.m_OriginalNameChildren.ContainsKey(name))
                {
                    node.m_OriginalNameChildren.Add(name, null);
                    TNode child = node.m_Children[name];
                    if (mi is MethodBase)
                    {
                        MethodBase mBase = mi as MethodBase;

                        if (m_Setting_OutputAdvancedAttributes)
                        {
                            //codesize
                            MethodBody mb = null;
                            try
                            {
                                mb = mBase.GetMethodBody();

                            }
                            catch (System.Security.VerificationException)
                            {
                            }
                            if (mb != null)
                            {
                                // Code size is the length of the method's IL in bytes.
                                int codesize = mb.GetILAsByteArray().Length;
                                if (!child.m_Attributes.ContainsKey("codesize"))
                                    child.m_Attributes["codesize"] = 0;
                                child.m_Attributes["codesize"] = (int)child.m_Attributes["codesize"] + codesize;
                            }
                        }
                    }
                }

                node = node.m_Children[name];
            }
            return node;
        }

        /// <summary>
        /// Builds a space-separated label: module name, namespace, type name and member name, such
        /// as "App.dll App Job Run".
        /// </summary>
        public String getMemberName(MemberInfo mb)
        {
            return mb.Module.Name + " " + mb.ReflectedType.Namespace + " " + mb.ReflectedType.Name + " " + mb.Name;
        }

        /// <summary>
        /// Messages are deduplicated by text, keeping the last exception for each, and a
        /// missing-file error also prints a hint about the working directory and the GAC.
        /// </summary>
        private void printAssemblyExceptions()
        {
            if (m_AssemblyExceptions.Count == 0)
                return;
            Dictionary<String, Exception> ersUniq = new Dictionary<String, Exception>();
            foreach (Exception e in m_AssemblyExceptions)
                ersUniq[e.Message] = e;
            foreach (String key in ersUniq.Keys)
            {
                Console.WriteLine("***ERROR: " + key);
                if (ersUniq[key] is FileNotFoundException)
                {
                    Console.WriteLine("***ERROR: Verify that the assembly is in the working directory or in the GAC and has the correct version.");
                }
            }
        }

        /// <summary>
        /// Handles one IL instruction of method mb, whose node is fromnode. It updates cast, throw
        /// and complexity counters, turns method tokens into call edges and field tokens into
        /// access edges, and records referenced nodes in fromnode's reference list. Type-load and
        /// missing-file errors are collected instead of stopping the scan.
        /// </summary>
        private void processInstruction(ILInstruction il, TNode fromnode, System.Reflection.MemberInfo memberinfo, System.Reflection.MethodBase mb)
        {
            try
            {
                if (m_Setting_OutputAdvancedAttributes)
                {
                    if (il.m_Opcode == OpCodes.Castclass)
                    {
                        if (!fromnode.m_Attributes.ContainsKey("cast class count"))
                            fromnode.m_Attributes["cast class count"] = 0;
                        fromnode.m_Attributes["cast class count"] = (int)fromnode.m_Attributes["cast class count"] + 1;
                    }
                    if (il.m_Opcode == OpCodes.Throw)
                    {
                        if (!fromnode.m_Attributes.ContainsKey("throw count"))
                            fromnode.m_Attributes["throw count"] = 0;
                        fromnode.m_Attributes["throw count"] = (int)fromnode.m_Attributes["throw count"] + 1;
                    }

                    //complexity estimation (quite imprecise)
                    //inline switches
                    if (il.m_Opcode == OpCodes.Switch)
                    {
                        if (il is ILInlineSwitch)
                        {
                            if (!fromnode.m_Attributes.ContainsKey("complexity"))
                                fromnode.m_Attributes["complexity"] = 0;
                            fromnode.m_Attributes["complexity"] = (int)fromnode.m_Attributes["complexity"] + (il as ILInlineSwitch).m_Deltas.Length;
                        }
                    }
                    //if-then-else branches
                    else if (il.m_Opcode.FlowControl == FlowControl.Cond_Branch)
                    {
                        if (m_Setting_OutputAdvancedAttributes) //heavy
                        {
                            if (!fromnode.m_Attributes.ContainsKey("complexity"))
                                fromnode.m_Attributes["complexity"] = 0;
                            fromnode.m_Attributes["complexity"] = (int)fromnode.m_Attributes["complexity"] + 1;
                        }
                    }
                }
                if (il is ILInlineMethod)
                {
                    MethodBase mb2;

                    //such a big try-catch is required since we are not sure what kind of data
                    //DeclaringType and ResolveMethod throw as exception
                    try
                    {
                        Type[] types = null;
                        // Bodies in open generic types and open generic methods are skipped, so
                        // they produce no call edges.
                        if (memberinfo.DeclaringType.IsGenericTypeDefinition)
                            return;
                        if (memberinfo.DeclaringType.IsGenericType)
                            types = memberinfo.DeclaringType.GetGenericArguments();

                        Type[] meths = null;
                        try
                        {
                            if (mb.IsGenericMethodDefinition)
                                return;
                            if (mb.IsGenericMethod)
                                meths = mb.GetGenericArguments();
                            // The generic context is passed only when both the declaring type and
                            // the method carry generic arguments; otherwise the token is resolved
                            // without one.
                            if (types == null || meths == null)
                                mb2 = memberinfo.Module.ResolveMethod((il as ILInlineMethod).m_Token);
                            else
                                mb2 = memberinfo.Module.ResolveMethod((il as ILInlineMethod).m_Token, types, meths);
                        }
                        catch
                        {
                            // Any failure in the inner block drops this instruction without an
                            // edge.
                            return;
                        }
                    }
                    catch
                    {
                        //error resolving
                        try
                        {
                            // If the outer block throws, the token is resolved once more without a
                            // generic context, and a second failure leaves mb2 null.
                            mb2 = memberinfo.Module.ResolveMethod((il as ILInlineMethod).m_Token);
                        }
                        catch
                        {
                            mb2 = null;
                        }
                    }
                    if (mb2 == null || mb2.ReflectedType == null)
                        return;

                    TNode tonode = getMemberNode(mb2);
                    if (tonode == null)
                        return;

                    //reference list for hash algorithm
                    fromnode.m_MethodBodyReferences.Add(tonode);

                    TEdge edge = addEdge(fromnode, tonode);
                    if (edge != null)
                    {
                        // The edge's type becomes "call" even if the pair had another type before.
                        // Count is the number of call instructions from caller to callee, so
                        // calling Log twice gives count 2, adds 2 to the caller's fan-out and 2 to
                        // Log's fan-in.
                        edge.m_Attributes["type"] = "call";
                        if (!edge.m_Attributes.ContainsKey("count"))
                            edge.m_Attributes["count"] = 1;
                        else
                            edge.m_Attributes["count"] = (int)edge.m_Attributes["count"] + 1;
                    }
                    {
                        if (!fromnode.m_Attributes.ContainsKey("call fan-out"))
                            fromnode.m_Attributes["call fan-out"] = 1;
                        else
                            fromnode.m_Attributes["call fan-out"] = (int)fromnode.m_Attributes["call fan-out"] + 1;
                    }
                    {
                        if (!tonode.m_Attributes.ContainsKey("call fan-in"))
                            tonode.m_Attributes["call fan-in"] = 1;
                        else
                            tonode.m_Attributes["call fan-in"] = (int)tonode.m_Attributes["call fan-in"] + 1;
                    }

                    { //parameter types of the calling method
                        // Runs for every call instruction, so the caller's parameter types get
                        // "uses" edges again each time; addEdge keeps one per type and each pass
                        // resets the type to "uses".
                        ParameterInfo[] pis = null; try { pis = mb.GetParameters(); }
                        catch (Exception) { pis = null; }
                        if (pis != null)
                            foreach (ParameterInfo pi in pis)
                            {
                                TNode typenode = getTypeNode(pi.ParameterType);
                                TEdge te = addEdge(fromnode, typenode);
                                te.m_Attributes["type"] = "uses";
                            }
                    }

                    { //local types of local variables
                        MethodBody mb3 = null; try { mb3 = mb.GetMethodBody(); } catch (Exception) { }
                        // Local variable types of the caller are linked the same way.
                        foreach (LocalVariableInfo lvi in mb3.LocalVariables)
                        {
                            TNode typenode = getTypeNode(lvi.LocalType);
                            TEdge te = addEdge(fromnode, typenode);
                            te.m_Attributes["type"] = "uses";
                        }
                    }
                }
                else if (il is ILField)
                {
                    FieldInfo fieldInfo;
                    try
                    {
                        Type[] types = null;
                        if (memberinfo.DeclaringType.IsGenericTypeDefinition)
                            return;
                        if (memberinfo.DeclaringType.IsGenericType)
                            types = memberinfo.DeclaringType.GetGenericArguments();
                        Type[] meths = null;
                        // Field resolution follows the same generic rules, but any failure skips
                        // the instruction without a retry.
                        if (mb.IsGenericMethodDefinition)
                            return;
                        if (mb.IsGenericMethod)
                            meths = mb.GetGenericArguments();
                        if (types == null || meths == null)
                            fieldInfo = memberinfo.Module.ResolveField((il as ILField).m_Token);
                        else
                            fieldInfo = memberinfo.Module.ResolveField((il as ILField).m_Token, types, meths);
                    }
                    catch
                    {
                        //exception from field, ignore (to increase speed)
                        return;
                    }
                    // The field may map to a property or event node, since backing fields share
                    // their property's or event's node.
                    TNode tonode = getMemberNode(fieldInfo);
                    if (tonode == null)
                        return;
                    //reference list for hash algorithm
                    fromnode.m_MethodBodyReferences.Add(tonode);
                    // A getter reading its own backing field maps both to node "Count", so no self
                    // edge is added and fan-in is not counted.
                    if (!(fromnode == tonode))
                    {
                        TEdge edge = addEdge(fromnode, tonode);
                        if (edge != null)
                        {
                            // A field that belongs to an event node is recorded as a call, any
                            // other field as an access; fan-out is not counted for field accesses.
                            if ("Event".Equals(tonode.m_Attributes["type"]))
                                edge.m_Attributes["type"] = "call";
                            else
                                edge.m_Attributes["type"] = "access";
                            if (!edge.m_Attributes.ContainsKey("count"))
                                edge.m_Attributes["count"] = 1;
                            else
                                edge.m_Attributes["count"] = (int)edge.m_Attributes["count"] + 1;
                        }
                        {
                            if (!tonode.m_Attributes.ContainsKey("call fan-in"))
                                tonode.m_Attributes["call fan-in"] = 1;
                            else
                                tonode.m_Attributes["call fan-in"] = (int)tonode.m_Attributes["call fan-in"] + 1;
                        }
                    }
                }
            }
            catch (ReflectionTypeLoadException e)
            {
                foreach (Exception e2 in e.LoaderExceptions)
                {
                    m_AssemblyExceptions.Add(e2);
                }
            }
            catch (FileNotFoundException e) { m_AssemblyExceptions.Add(e); }
        }

        /// <summary>
        /// Records each .exe and .dll in the top level of the directory under its assembly name,
        /// keeping the first path for a name. Files that are not assemblies are ignored, and the
        /// extension test is case-sensitive.
        /// </summary>
        private void discoverAllAssemblies(String path)
        {
            try
            {
                String[] files = Directory.GetFiles(path, "*", SearchOption.TopDirectoryOnly);
                foreach (String f in files)
                {
                    if (f.EndsWith(".exe") || f.EndsWith(".dll"))
                        try
                        {
                            AssemblyName name = AssemblyName.GetAssemblyName(f);
                            if (!m_AssemblyName2Location.ContainsKey(name.ToString()))
                                m_AssemblyName2Location.Add(name.ToString(), f);
                        }
                        catch (Exception) { }
                }
            }
            catch (UnauthorizedAccessException e) { m_AssemblyExceptions.Add(e); }
        }

        /// <summary>
        /// Answers the runtime's assembly resolve requests from the discovered files. The requested
        /// name must match the recorded display name exactly; otherwise, or if loading fails, null
        /// is returned.
        /// </summary>
        private Assembly AssemblyResolveEvent(Object sender, ResolveEventArgs args)
        {
            Assembly assembly;
            if (m_AssemblyName2Location.ContainsKey(args.Name))
            {
                try { assembly = Assembly.LoadFrom(m_AssemblyName2Location[args.Name]); }
                catch (Exception) { assembly = null; }
            }
            else
                return null;
            return assembly;
        }

        /// <summary>
        /// Processing runs in order: discover assemblies next to each input, hook the resolver,
        /// load the inputs, then analyze every module, type and declared member. The resolver is
        /// hooked before any analysis, so dependencies found beside the inputs can be loaded while
        /// types and members are read.
        /// </summary>
        public void processAssemblies()
        {
            //populate set of external assemblies
            foreach (String s in m_AssemblyList)
                discoverAllAssemblies(Path.GetDirectoryName(s));

            //register listener to resolve non-user assemblies from the discovered locations
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveEvent);

            //load assemblies to user assembly set
            foreach (String s in m_AssemblyList)
                try
                {
                    Assembly ua = Assembly.LoadFile(s);
                    // If Add throws for an assembly already present, the error is recorded and
                    // that assembly is analyzed once.
                    m_Assemblies.Add(ua, true);
                }
                catch (Exception e) { m_AssemblyExceptions.Add(e); }

            //analyze assemblies
            int no = 1;
            foreach (Assembly assembly in m_Assemblies.Keys)
            {
                m_CurrentAssembly = assembly;
                Console.WriteLine("***STATUS: Processing assembly " + no + "/" + m_Assemblies.Keys.Count);
                no++;

                foreach (Module module in assembly.GetModules())
                {
                    Type[] types = null;
                    // When some types fail to load, the loader errors are recorded and the types
                    // that did load are still processed; unloaded ones appear as null entries and
                    // are skipped below.
                    try { types = module.GetTypes(); }
                    catch (ReflectionTypeLoadException e)
                    {
                        foreach (Exception e2 in e.LoaderExceptions)
                        {
                            m_AssemblyExceptions.Add(e2);
                        }
                        types = e.Types;
                    }

                    foreach (Type type in types)
                    {
                        if (type == null)
                            continue;
                        MemberInfo[] members = null;
                        // DeclaredOnly limits the walk to members written in this type; inherited
                        // members appear only when something references them.
                        try { members = type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly); }
                        catch (Exception)
                        {
                            continue;
                        }

                        foreach(MemberInfo mi in members)
                        {
                            if (mi == null)
                                continue;
                            // Nested types come up as their own entries in GetTypes, so they are
                            // not handled here as members.
                            if (mi.MemberType == MemberTypes.NestedType)
                                continue;
                            try
                            {
                                TNode tonode = getMemberNode(mi);
                                if (tonode == null)
                                    continue;
                                // Members that map to one node, such as both accessors of a
                                // property, share one reference list. Nodes that are never
                                // scanned keep a null list, so no references are written for them.
                                if (tonode.m_MethodBodyReferences == null)
                                    tonode.m_MethodBodyReferences = new List<TNode>();

                                if (mi.MemberType == MemberTypes.Field)
                                {
                                    FieldInfo pinfo = mi as FieldInfo;
                                    // A field, or the property or event its backing field belongs
                                    // to, gets an "is a" edge to the node of its declared type.
                                    TNode childtype = getTypeNode(pinfo.FieldType);
                                    TEdge edge = addEdge(tonode, childtype);
                                    edge.m_Attributes["type"] = "is a";
                                }
                                if (mi.MemberType == MemberTypes.Method || mi.MemberType == MemberTypes.Constructor || mi.MemberType == MemberTypes.Event)
                                {
                                    // Matching is by name alone, against every interface of the
                                    // declaring type and its direct base type only. Every
                                    // same-named member there, overloads included, gets an
                                    // "overriden by" edge toward this member, such as
                                    // Object.ToString() to Job.ToString().
                                    List<Type> typesToCheck = new List<Type>();
                                    typesToCheck.InsertRange(0, mi.DeclaringType.GetInterfaces());
                                    if (mi.DeclaringType.BaseType != null)
                                        typesToCheck.Add(mi.DeclaringType.BaseType);
                                    foreach (Type t in typesToCheck)
                                    {
                                        MemberInfo[] cp = t.GetMember(mi.Name);
                                        foreach (MemberInfo mi2 in cp)
                                        {
                                            TNode parentnode = getMemberNode(mi2);
                                            TEdge edge = addEdge(parentnode, tonode);
                                            edge.m_Attributes["type"] = "overriden by";
                                        }
                                    }

                                    MethodBase mb = null;
                                    // Events have no body to scan, so only methods and
                                    // constructors go on to IL reading.
                                    if (mi.MemberType == MemberTypes.Method)
                                        mb = (MethodInfo)mi;
                                    if (mi.MemberType == MemberTypes.Constructor)
                                        mb = (ConstructorInfo)mi;

                                    if (mb == null)
                                        continue;
                                    ILReader reader = null;
                                    try
                                    {
                                        // A missing dependency while preparing the reader is
                                        // recorded and the member's body is skipped.
                                        reader = new ILReader(mb);
                                    }
                                    catch (FileNotFoundException e)
                                    {
                                        m_AssemblyExceptions.Add(e);
                                    }
                                    if (reader != null)
                                    {
                                        foreach (ILInstruction il in reader)
                                        {
                                            processInstruction(il, tonode, mi, mb);
                                        }
                                    }
                                }
                            }
                            catch (FileNotFoundException e) { m_AssemblyExceptions.Add(e); }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the graph as XML: the nodes in breadth-first order with their attributes and
        /// reference lists, then the parent-child hierarchy, then the dependency edges. Ids are the
        /// ones given by addNode, and node attributes with a null value are left out.
        /// </summary>
        public void writeXML(string filename)
        {

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineChars = "\r\n";
            using (XmlWriter writer = XmlWriter.Create(filename, settings))
            {
                writer.WriteStartDocument();
                writer.WriteComment("\n--------------------------------------------------------" +
                                "\nThis file was automatically created by SolidSXDotNETImporter" +
                                "\nCopyright (C) 2009 NorviRo B.V." +
                                "\nFor use with Solid Software Xplorer only" +
                                "\nVisit http://www.vendor-site.example for more information" +
                                "\n--------------------------------------------------------" +
                                "\nInput file: '" + filename + "'\n\n");
                writer.WriteStartElement("dataset");
                writer.WriteStartElement("nodes");


                List<KeyValuePair<int, int>> hierarchyEdges = new List<KeyValuePair<int, int>>();

                //Breadth first traversal
                Queue<TNode> queue = new Queue<TNode>();
                queue.Enqueue(m_Root);

                while (queue.Count != 0)
                {
                    TNode node = queue.Dequeue();

                    writer.WriteStartElement("node");
                    writer.WriteAttributeString("nid", node.m_Id.ToString());
                    foreach (KeyValuePair<String, Object> pair in node.m_Attributes)
                    {
                        if (pair.Value == null)
                            continue;
                        writer.WriteStartElement("attribute");
                        writer.WriteAttributeString("key", pair.Key);
                        writer.WriteAttributeString("value", pair.Value.ToString());
                        writer.WriteEndElement();
                    }

                    if (node.m_MethodBodyReferences != null)
                    {
                        writer.WriteStartElement("references");
                        foreach (TNode n in node.m_MethodBodyReferences)
                        {
                            // References are written as a comma-terminated id list, such as
                            // "12,15,", with duplicates kept.
                            writer.WriteString(n.m_Id.ToString() + ",");
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    // Children are queued group by group from 0 to 7, which covers every group
                    // assigned above, and within a group by name with the default string comparer.
                    // This makes output order stable.
                    for (int i = 0; i < 8; i++)
                    {
                        SortedList<String, TNode> sorted = new SortedList<String, TNode>();
                        foreach (KeyValuePair<String, TNode> pair in node.m_Children)
                        {
                            if (pair.Value.m_Group != i)
                                continue;
                            sorted.Add(pair.Key, pair.Value);
                        }
                        foreach (TNode snode in sorted.Values)
                        {
                            queue.Enqueue(snode);
                            // Hierarchy pairs are collected in queue order and written after the
                            // nodes element is closed.
                            hierarchyEdges.Add(new KeyValuePair<int, int>(node.m_Id, snode.m_Id));
                        }
                    }
                }
                writer.WriteEndElement();

                writer.WriteStartElement("hierarchy");
                writer.WriteAttributeString("name", "default");
                foreach (KeyValuePair<int, int> pair in hierarchyEdges)
                {
                    writer.WriteStartElement("edge");
                    writer.WriteAttributeString("fromnid", pair.Key.ToString());
                    writer.WriteAttributeString("tonid", pair.Value.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteStartElement("edgeset");
                writer.WriteAttributeString("name", "default");
                foreach (TEdge anEdge in m_Edges.Values)
                {
                    writer.WriteStartElement("edge");
                    writer.WriteAttributeString("eid", anEdge.m_Id.ToString());

                    writer.WriteAttributeString("fromnid", anEdge.m_From.m_Id.ToString());
                    writer.WriteAttributeString("tonid", anEdge.m_To.m_Id.ToString());
                    foreach (KeyValuePair<String, Object> pair in anEdge.m_Attributes)
                    {
                        writer.WriteStartElement("attribute");
                        writer.WriteAttributeString("key", pair.Key);
                        writer.WriteAttributeString("value", pair.Value.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();

                writer.WriteEndDocument();
                writer.Close();
            }
        }

        /// <summary>
        /// Writes one row per node to the flat table, breadth-first in dictionary order of
        /// children, inside a single transaction. The unnamed parameters are positional, so their
        /// add order must match the column list; a missing attribute is inserted as NULL through
        /// the null out value of TryGetValue.
        /// </summary>
        private void writeCanonical(string filename)
        {
            createCanonicalDatabase(filename);

            Queue<TNode> queue = new Queue<TNode>();
            queue.Enqueue(m_Root);

            using (SQLiteTransaction tra = m_Connection.BeginTransaction())
            {
                while (queue.Count != 0)
                {
                    TNode node = queue.Dequeue();
                    using (SQLiteCommand command = new SQLiteCommand(m_Connection))
                    {
                        command.CommandText = "INSERT INTO dotnetimporter (identifier, name, type, fanin, fanout, complexity, codesize) VALUES (?,?,?,?,?,?,?)";
                        { object tmp; node.m_Attributes.TryGetValue("full identifier", out tmp); command.Parameters.AddWithValue(null, tmp); }
                        { object tmp; node.m_Attributes.TryGetValue("name", out tmp); command.Parameters.AddWithValue(null, tmp); }
                        { object tmp; node.m_Attributes.TryGetValue("type", out tmp); command.Parameters.AddWithValue(null, tmp); }
                        { object tmp; node.m_Attributes.TryGetValue("call fan-in", out tmp); command.Parameters.AddWithValue(null, tmp); }
                        { object tmp; node.m_Attributes.TryGetValue("call fan-out", out tmp); command.Parameters.AddWithValue(null, tmp); }
                        { object tmp; node.m_Attributes.TryGetValue("complexity", out tmp); command.Parameters.AddWithValue(null, tmp); }
                        { object tmp; node.m_Attributes.TryGetValue("codesize", out tmp); command.Parameters.AddWithValue(null, tmp); }
                        command.ExecuteNonQuery();
                    }
                    foreach (TNode tn in node.m_Children.Values)
                    {
                        queue.Enqueue(tn);
                    }
                }
                tra.Commit();
            }

            closeDatabase();
        }

        /// <summary>
        /// Writes the graph database in three passes inside one transaction: node attributes and
        /// hierarchy rows breadth-first, then reference lists, then edges and their attributes. One
        /// command with three positional parameters is reused for every insert.
        /// </summary>
        private void writeDatabase(string filename)
        {
            createSqlDatabase(filename);

            int nid = 1;
            int eid = 1;
            Queue<TNode> queue = new Queue<TNode>();
            queue.Enqueue(m_Root);
            List<TNode> referencing = new List<TNode>();

            using (SQLiteTransaction tra = m_Connection.BeginTransaction())
            using (SQLiteCommand command = new SQLiteCommand(m_Connection))
            {
                command.Parameters.Add(new SQLiteParameter());
                command.Parameters.Add(new SQLiteParameter());
                command.Parameters.Add(new SQLiteParameter());

                while (queue.Count != 0)
                {
                    TNode node = queue.Dequeue();
                    // Node ids are reassigned here in breadth-first order, overwriting the ids
                    // given by addNode. Reference lists and edge rows are written only after every
                    // node has been dequeued, so they carry the new ids.
                    node.m_Id = nid;
                    nid++;
                    foreach (KeyValuePair<String, Object> pair in node.m_Attributes)
                    {
                        command.CommandText = "INSERT INTO nodeattr (nid, key, value) VALUES (?,?,?)";
                        command.Parameters[0].Value = node.m_Id;
                        command.Parameters[1].Value = pair.Key;
                        command.Parameters[2].Value = pair.Value;
                        command.ExecuteNonQuery();
                    }
                    if (node.m_MethodBodyReferences != null)
                        referencing.Add(node);
                    // The hierarchy insert needs a fourth parameter, which is added here and
                    // removed after the insert so the next attribute insert again has exactly
                    // three values.
                    command.Parameters.Add(new SQLiteParameter());
                    command.CommandText = "INSERT INTO hierarchy (hid, nid, parentnid, childorder) VALUES (?,?,?,?)";
                    // Every row uses hierarchy 1 and child order 0; the root gets a NULL parent.
                    command.Parameters[0].Value = 1;
                    command.Parameters[1].Value = node.m_Id;
                    if (node.m_Parent != null)
                        command.Parameters[2].Value = node.m_Parent.m_Id;
                    else
                        command.Parameters[2].Value = null;
                    command.Parameters[3].Value = 0;
                    command.ExecuteNonQuery();
                    command.Parameters.RemoveAt(3);
                    // Same group-then-name order as writeXML, so the new ids follow that order.
                    for (int i = 0; i < 8; i++)
                    {
                        SortedList<String, TNode> sorted = new SortedList<String, TNode>();
                        foreach (KeyValuePair<String, TNode> pair in node.m_Children)
                        {
                            if (pair.Value.m_Group != i)
                                continue;
                            sorted.Add(pair.Key, pair.Value);
                        }
                        foreach (TNode snode in sorted.Values)
                        {
                            queue.Enqueue(snode);
                        }
                    }
                }

                foreach (TNode node in referencing)
                {
                    String s = "";
                    foreach (TNode rn in node.m_MethodBodyReferences)
                    {
                        // References become a semicolon-terminated list of the renumbered ids,
                        // such as "12;15;", stored as the _nodereferences attribute.
                        s += rn.m_Id + ";";
                    }
                    command.CommandText = "INSERT INTO nodeattr (nid, key, value) VALUES (?,?,?)";
                    command.Parameters[0].Value = node.m_Id;
                    command.Parameters[1].Value = "_nodereferences";
                    command.Parameters[2].Value = s;
                    command.ExecuteNonQuery();

                }

                // Edge ids are renumbered from 1 in the enumeration order of m_Edges, independent
                // of the ids given by addEdge.
                foreach (TEdge anEdge in m_Edges.Values)
                {
                    command.CommandText = "INSERT INTO edges (eid, fromnid, tonid) VALUES (?,?,?)";
                    command.Parameters[0].Value = eid;
                    command.Parameters[1].Value = anEdge.m_From.m_Id;
                    command.Parameters[2].Value = anEdge.m_To.m_Id;
                    command.ExecuteNonQuery();
                    command.CommandText = "INSERT INTO edgeattr (eid, key, value) VALUES (?,?,?)";
                    foreach (KeyValuePair<String, Object> pair in anEdge.m_Attributes)
                    {
                        command.Parameters[0].Value = eid;
                        command.Parameters[1].Value = pair.Key;
                        command.Parameters[2].Value = pair.Value;
                        command.ExecuteNonQuery();
                    }
                    eid++;
                }
                tra.Commit();
            }

            closeDatabase();
        }

        /// <summary>
        /// Returns 0 on success or when the first argument is not the fixed marker string, 1 when
        /// there is nothing to process or processing throws, and 2 when writing fails. With fewer
        /// than two arguments it only shows a message box.
        /// </summary>
        public static int Main(String[] args)
        {
            if (args.Length < 2)
            {
                MessageBox.Show("Copyright 2009 NorviRo B.V.\nFor use with Solid Software Xplorer\nVisit http://www.vendor-site.example for more information.");
                return 0;
            }
            if (args[0] != "USE_WITH_A_VALID_SOLIDSX_LICENSE_ONLY") //check done in Solid Software eXplorer
                return 0;

            //check arguments
            String output = "";
            CsConverter converter = new CsConverter();
            bool fileParameter = false;
            // Every argument is read, the final one too; -o takes args[i + 1] only where it
            // exists.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i][0] == '-')
                {
                    // Any option ends a run of -i patterns, so after "-o out.db" the file name is
                    // not taken as an input pattern.
                    fileParameter = false;

                    // Arguments after -i that do not start with a dash are input patterns, as in
                    // "-i a.dll bin\*.dll -o out.db".
                    if (args[i] == "-i")
                    {
                        fileParameter = true;
                    }
                    else if (args[i] == "-o" && i + 1 < args.Length)
                    {
                        output = args[i + 1];
                    }
                    else if (args[i] == "-a0")
                    {
                        converter.m_Setting_OutputAdvancedAttributes = false;
                    }
                    else if (args[i] == "-a1")
                    {
                        converter.m_Setting_OutputAdvancedAttributes = true;
                    }
                    else if (args[i] == "-sql")
                    {
                        converter.m_Setting_OutputSqlite = true;
                    }
                    else if (args[i] == "-canonical")
                    {
                        converter.m_Setting_OutputSqlite = false;
                        converter.m_Setting_OutputCanonical = true;
                    }
                }
                else if (fileParameter == true)
                {
                    String path = args[i];
                    // The path is split at the last backslash into a directory and a wildcard
                    // pattern, so "bin\*.dll" lists every dll in bin, and "*.dll" those in the
                    // working directory.
                    int p = path.LastIndexOf('\\') + 1;
                    String dir = path.Substring(0, p);
                    String s = path.Substring(p, path.Length - p);
                    String[] assemblies = Directory.GetFiles(dir.Length > 0 ? dir : ".", s);
                    foreach (String assembly in assemblies)
                        converter.m_AssemblyList.Add(Path.GetFullPath(assembly));
                }
            }
            if (converter.m_AssemblyList.Count == 0)
            {
                Console.Error.WriteLine("***ERROR: No assemblies to process");
                return 1;
            }

            converter.m_AssemblyExceptions.Clear();
            // Under a debugger the exception is not caught, so the debugger stops where it is
            // thrown.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                converter.processAssemblies();
            }
            else
            {
                try
                {
                    converter.processAssemblies();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("***ERROR: Exception while processing " + ((converter.m_CurrentAssembly != null) ? converter.m_CurrentAssembly.FullName : "?") + ".\n");
                    // Newlines are removed so the stack trace prints as one line.
                    Console.Error.WriteLine("***ERROR: " + e.ToString().Replace("\n", "") + "\n");
                    return 1;
                }
            }
            // Collected loading errors are printed before output, even when writing fails
            // afterwards.
            converter.printAssemblyExceptions();
            try
            {
                if (output == "")
                {
                    // A missing -o reaches the catch below and returns 2.
                    throw new Exception("***ERROR: Output file not specified");
                }
                Console.WriteLine("***INFO: Writing dataset to " + output);
                if (converter.m_Setting_OutputSqlite)
                    converter.writeDatabase(output);
                else if (converter.m_Setting_OutputCanonical)
                    converter.writeCanonical(output);
                else
                    converter.writeXML(output);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("***ERROR: Could not write output file.\n" + e.ToString());
                return 2;
            }
            return 0;
        }
    }
}
