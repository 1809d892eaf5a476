using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml;
using System.Data;
using System.Data.SQLite;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace AssemblyGraph
{
	/// <summary>
	/// Utility object used to convert .NET assemblies to a graph of nodes and dependency edges. 
	/// </summary>
	public class DependencyMapper
	{
		#region Fields

		/// <summary>
		/// Toggle to choose whether a namespace is kept as one node or split into nested nodes. Defaults to true
		/// </summary>
		public Boolean KeepNamespaceWhole = true;

		/// <summary>
		/// Toggle to choose whether types are placed directly under the root node instead of under their module. Defaults to false
		/// </summary>
		public Boolean IgnoreModuleScope = false;

		/// <summary>
		/// Toggle to determine whether a marker in member names is replaced by the owning node's full name. Defaults to true 
		/// </summary>
		public Boolean ReplaceOwnerNames = true;

		/// <summary>
		/// Toggle to determine whether OpCode and IL stats are collected. Defaults to true 
		/// </summary>
		public Boolean CollectIlMetrics = true;

		public Boolean ReportDetails = false;

		public Boolean EnableVerboseOutput = true;

		/// <summary>
		/// Toggle to determine whether the graph is written as a key/value database. Defaults to true
		/// </summary>
		public Boolean UseFlatExport = true;

		/// <summary>
		/// Toggle to determine whether the graph is written as one database row per node. Defaults to false
		/// </summary>
		public Boolean UseCanonicalExport = false;

		/// <summary>
		/// Root node that everything is put under
		/// </summary>
		public CallNode RootNode;

		/// <summary>
		/// Edges are keyed by the (source, target) node pair, so repeated uses between the same two
		/// nodes share one edge and only raise its counters.
		/// </summary>
		public Dictionary<KeyValuePair<CallNode, CallNode>, CallEdge> edges = new Dictionary<KeyValuePair<CallNode, CallNode>, CallEdge>();

		/// <summary>
		/// Maps node id (CallNode.Id) to node. The flat export renumbers the ids, so after that
		/// export this map no longer matches the ids.
		/// </summary>
		public Dictionary<Int32, CallNode> nodesById = new Dictionary<Int32, CallNode>();

		public Dictionary<Int32, CallEdge> edgesById = new Dictionary<Int32, CallEdge>();

		/// <summary>
		/// Outgoing edges grouped by the id of the source node.
		/// </summary>
		public Dictionary<Int32, List<CallEdge>> edgesBySource = new Dictionary<Int32, List<CallEdge>>();

		int NodeCount = 1;

		int EdgeCount = 1;

		SQLiteConnection sqlite_conn;

		List<Exception> LoaderExceptions = new List<Exception>();

		Dictionary<string, string> AssemblyLocations = new Dictionary<string, string>();

		public List<string> assemblyFiles = new List<string>();

		/// <summary>
		/// Only assemblies named on the command line are keys here. Nodes from other assemblies are
		/// marked as not explicit, and type edges are made only for keys of this map.
		/// </summary>
		Dictionary<Assembly, bool> explicitAssemblies = new Dictionary<Assembly, bool>();
		
		Assembly CurrentlyLoaded;
		#endregion

		/// <summary>
		/// Constructor initializes the root node
		/// </summary>
		public DependencyMapper()
		{
			this.RootNode = this.AddNode(null, "Dataset", "Dataset", null, 0, false);
			this.RootNode.Properties["_icon"] = "database";
		}

		/// <summary>
		/// Create the new SQL database that is used by the output methods 
		/// </summary>
		/// <param name="filename">File name</param>
		public void CreateDatabase(string filename)
		{
			// The existing file is deleted first so the schema statements below run against an
			// empty database.
			// Delete the file if it exists. 
			try
			{
				File.Delete(filename);
			}
			catch (Exception e)
			{
				// A delete failure, such as a file held open elsewhere, is rethrown with the
				// original as inner exception, and no database is opened.
				throw new Exception(StringTable.GetString1(), e);
			}

			// Create the file, and build the tables in it.
			sqlite_conn = new SQLiteConnection(StringTable.GetString2() + filename + StringTable.GetString3());
			sqlite_conn.Open();
			// The schema statements run in this order. An error in any of them is not caught and
			// stops creation.
			string[] commands = new string[]{StringTable.GetString4(), StringTable.GetString5(), StringTable.GetString6(), StringTable.GetString7(), StringTable.GetString8(), StringTable.GetString9(), StringTable.GetString10(), StringTable.GetString11()};
			foreach (string cm in commands)
			{
				SQLiteCommand command = new SQLiteCommand(sqlite_conn);
				try
				{
					command.CommandText = cm;
					command.ExecuteNonQuery();
				}
				finally
				{
					if (command != null)
						command.Dispose();
				}
			}
		}

		/// <summary>
		/// Opens a SQL database for writing 
		/// </summary>
		/// <param name="filename">File name</param>
		public void OpenDatabase(string filename)
		{
			sqlite_conn = new SQLiteConnection(StringTable.GetString2() + filename + StringTable.GetString3());
			sqlite_conn.Open();
			// Here the statements run against a database that may already hold the schema, so a
			// SQLiteException from one statement is ignored and the rest still run.
			string[] commands = new string[] { StringTable.GetString12(), StringTable.GetString13(), StringTable.GetString8(), StringTable.GetString9(), StringTable.GetString14(), StringTable.GetString15(), StringTable.GetString11() };
			foreach (string cm in commands)
			{
				SQLiteCommand command = new SQLiteCommand(sqlite_conn);
				try
				{
					command.CommandText = cm;
					try
					{
						command.ExecuteNonQuery();
					}

					// Statements that fail on an existing database are ignored
					catch (System.Data.SQLite.SQLiteException)
					{
					}
				}
				finally
				{
					if (command != null)
						command.Dispose();
				}
			}
		}

		/// <summary>
		/// Closes the SQLite DB 
		/// </summary>
		private void CloseSQLDB()
		{
			// The exports close the connection on their error paths too, where a failed delete
			// may have left no connection to close.
			if (sqlite_conn != null)
				sqlite_conn.Close();
		}

		/// <summary>
		/// Main function used to add a node to the data model.
		/// </summary>
		/// <param name="NodeType">Type of node I.E. assembly, module, namespace, type or member</param>
		/// <param name="FullName">Full name of node, which keys it under its parent</param>
		/// <param name="Name">Name of node</param>
		/// <param name="Parent">Parent node</param>
		/// <param name="SortVal">SortVal determines the order of the node among its siblings</param>
		/// <param name="IsExplicit">Whether the node belongs to an explicitly loaded assembly</param>
		/// <returns>Returns the new node</returns>
		public CallNode AddNode(string NodeType, string FullName, string Name, CallNode Parent, int SortVal, bool IsExplicit)
		{
			// Create new node
			CallNode node = new CallNode(FullName, Name, Parent, SortVal);
			// Exports write the node id as the node key.
			node.Id = NodeCount;
			node.Properties[StringTable.GetString16()] = IsExplicit;

			// Set the nodes main type
			if (NodeType != null)
				node.Properties[StringTable.GetString17()] = NodeType;

			// Build up the fully qualified name
			if (NodeType != StringTable.GetString18() && NodeType != StringTable.GetString19() && NodeType != StringTable.GetString20())
			{
				if (node.Parent != null)
				{
					// Property accessor names lose their four-character prefix. For example
					// "get_Count" becomes "Count" before the parent names are prepended.
					string FullyQualifiedName = node.Name;
					if (FullyQualifiedName.StartsWith(StringTable.GetString21()) || FullyQualifiedName.StartsWith(StringTable.GetString22()))
						FullyQualifiedName = FullyQualifiedName.Substring(4);

					CallNode Curr = node;
					// This reads the parent's type property before the loop. Only the root has no
					// type, and the walk stops below it as below a module or an assembly: with
					// IgnoreModuleScope, namespaces and types hang directly under the root.
					string parentTypeCurr = Curr.Parent == RootNode ? null : Curr.Parent.Properties[StringTable.GetString17()].ToString();

					while (parentTypeCurr != null && (parentTypeCurr != StringTable.GetString18() && parentTypeCurr != StringTable.GetString19()))
					{
						Curr = Curr.Parent;
						FullyQualifiedName = Curr.Name + StringTable.GetString23() + FullyQualifiedName;
						// Parent names are prepended one level at a time, so Type then Member
						// becomes "Namespace" + separator + "Type" + separator + "Member".
						parentTypeCurr = Curr.Parent == RootNode ? null : Curr.Parent.Properties[StringTable.GetString17()].ToString();
					}

					node.Properties[StringTable.GetString24()] = FullyQualifiedName;
				}
			}

			// Add to dictionaries and counter
			nodesById[node.Id] = node;
			NodeCount = NodeCount + 1;

			return node;
		}

		/// <summary>
		/// Gets or adds the node of an Assembly
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		public CallNode GetAssemblyNode(Assembly assembly)
		{
			// This is a link to the assembly node
			CallNode TreeAssembly = this.RootNode;

			// If the assembly name is invalid, we return an exception
			String AssemblyName = assembly.FullName;

			// A null or empty full name cannot be used as a child key, so the lookup stops here
			// with an exception.
			if (AssemblyName == null || AssemblyName == StringTable.GetString25())
			{
				throw new Exception(StringTable.GetString26());
			}

			// On the first pass there is no node for the assembly yet, so it is added here
			if (!this.RootNode.ChildrenByFullName.ContainsKey(AssemblyName))
			{
				// The assembly node is keyed under the root by its full display name. Repeated
				// calls return the same node.
				CallNode node = AddNode(StringTable.GetString19(), AssemblyName, AssemblyName, TreeAssembly, 0, explicitAssemblies.ContainsKey(assembly));
				node.Properties[StringTable.GetString27()] = StringTable.GetString28();
				node.Properties[StringTable.GetString29()] = assembly.Location;
			}

			TreeAssembly = TreeAssembly.ChildrenByFullName[AssemblyName];

			return TreeAssembly;
		}

		/// <summary>
		/// Gets or adds the node of a module 
		/// </summary>
		/// <param name="module"></param>
		/// <returns></returns>
		public CallNode GetModuleNode(Module module)
		{
			// This is a link to the module node, starting with its parent assembly -
			// unless there is no assembly, then the root is used
			CallNode TreeModule;
			// Modules without an assembly hang directly under the root. Adding the module node
			// below still reads module.Assembly in that case.
			if (module.Assembly != null)
				TreeModule = GetAssemblyNode(module.Assembly);
			else
				TreeModule = this.RootNode;

			// If the module name is invalid, we return an exception
			String ModuleName = module.Name;

			if (ModuleName == null || ModuleName == StringTable.GetString25())
			{
				throw new Exception(StringTable.GetString26());
			}

			// On the first pass there is no node for the module yet, so it is added here
			if (!TreeModule.ChildrenByFullName.ContainsKey(ModuleName))
			{
				// Module nodes are keyed by module name within their assembly, so same-named
				// modules in different assemblies stay separate.
				CallNode node = AddNode(StringTable.GetString18(), ModuleName, ModuleName, TreeModule, 0, explicitAssemblies.ContainsKey(module.Assembly));
				node.Properties[StringTable.GetString27()] = StringTable.GetString30();
				node.Properties[StringTable.GetString29()] = module.Assembly.Location;
			}

			TreeModule = TreeModule.ChildrenByFullName[ModuleName];

			return TreeModule;
		}

		/// <summary>
		/// Gets or adds the edge between two nodes 
		/// </summary>
		/// <param name="SourceMember">Source Member</param>
		/// <param name="TargetMember">Target Member</param>
		/// <returns></returns>
		public CallEdge AddEdge(CallNode SourceMember, CallNode TargetMember)
		{
			// Get the source identity
			KeyValuePair<CallNode, CallNode> EdgeKey = new KeyValuePair<CallNode, CallNode>(SourceMember, TargetMember);
			// AddEdge never returns null. It creates the edge on first use and returns the stored
			// one afterwards.
			CallEdge edge = null;

			if (!edges.ContainsKey(EdgeKey))
			{
				// if the edge key does not already exist we create a new edge
				edge = new CallEdge(SourceMember, TargetMember);
				// Edge ids come from EdgeCount, starting at 1, in the order edges are first
				// created.
				edge.Id = EdgeCount;
				EdgeCount++;
				edges[EdgeKey] = edge;
				
				edgesById[edge.Id] = edge;
				// The source-grouping list is created lazily on the first edge from that node.
				if (!edgesBySource.ContainsKey(SourceMember.Id))
					edgesBySource[SourceMember.Id] = new List<CallEdge>();
				edgesBySource[SourceMember.Id].Add(edge);
			}

			return edges[EdgeKey];
		}

		/// <summary>
		/// Gets or adds the node of a Type 
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public CallNode GetTypeNode(Type type)
		{
			// This is a link to the type node, starting with the module
			CallNode TreeType = (type.Module != null && !IgnoreModuleScope) ? GetModuleNode(type.Module) : RootNode;

			// A nested type is placed under its declaring type node. The namespace step is
			// skipped, because the declaring type already sits in the namespace.
			if (type.IsNested)
			{
				Type ParentType = type.DeclaringType;
				TreeType = GetTypeNode(ParentType);
			}
			else
			{
				if (type.Namespace != null)
				{
					if (!KeepNamespaceWhole)
					{
						// Add all the namespace pieces for the current TreeType
						string[] ns = type.Namespace.Split(Type.Delimiter);

						foreach (string n in ns)
						{
							if (!TreeType.ChildrenByFullName.ContainsKey(n))
							{
								CallNode node = AddNode(StringTable.GetString31(), n, n, TreeType, 1, explicitAssemblies.ContainsKey(type.Assembly));
								node.Properties[StringTable.GetString27()] = StringTable.GetString32();
							}

							TreeType = TreeType.ChildrenByFullName[n];
						}
					}
					else
					{
						// Add the node with the entire namespace 
						string n = type.Namespace;

						if (!TreeType.ChildrenByFullName.ContainsKey(n))
						{
							CallNode node = AddNode(StringTable.GetString31(), n, n, TreeType, 1, explicitAssemblies.ContainsKey(type.Assembly));
							node.Properties[StringTable.GetString27()] = StringTable.GetString32();

						}

						TreeType = TreeType.ChildrenByFullName[n];
					}
				}
			}

			// Get the type name for the type
			String TypeName = type.Name;

			// Take care of Generic Types
			if (type.GetGenericArguments() != null)
			{
				Type[] GenArgs = type.GetGenericArguments();

				if (GenArgs.Length > 0)
				{
					// Take off the last generic tag indicator
					int index = TypeName.LastIndexOf('`');
					if (index != -1)
					{
						TypeName = TypeName.Remove(TypeName.LastIndexOf('`'));
						TypeName += StringTable.GetString33();

						// Append the names of all the generic parameters in
						foreach (Type gtype in GenArgs)
						{
							if (gtype.FullName != null)
							{
								// The argument names are appended with no separator between them.
								// Two instantiations could therefore produce the same node key.
								TypeName += gtype.FullName;
							}
							else
							{
								TypeName += gtype.Name;
							}
						}
						TypeName += StringTable.GetString34();
					}
				}
			}

			// If the type's name is null or empty
			if (TypeName == null || TypeName == StringTable.GetString25())
			{
				throw new Exception(StringTable.GetString26());
			}

			// Add the typename piece if it doesnt already exist
			if (!TreeType.ChildrenByFullName.ContainsKey(TypeName))
			{
				// The order of the checks matters: arrays and enums come first, because an array
				// also reports IsClass and an enum is a value type.
				String NodeType = StringTable.GetString25();

				if (type.IsArray)
					NodeType = StringTable.GetString35();
				else if (type.IsEnum)
					NodeType = StringTable.GetString36();
				else if (type.IsClass)
					NodeType = StringTable.GetString37();
				else if (type.IsInterface)
					NodeType = StringTable.GetString38();
				else if (type.IsPrimitive)
					NodeType = StringTable.GetString39();
				else
					NodeType = StringTable.GetString40();

				// The SortVal of 2 places types after namespaces, which get 1, when children are
				// ordered for output.
				CallNode node = AddNode(NodeType, TypeName, type.Name, TreeType, 2, explicitAssemblies.ContainsKey(type.Assembly));
				node.Properties[StringTable.GetString27()] = StringTable.GetString41();

				if (NodeType == StringTable.GetString36())
					node.Properties[StringTable.GetString27()] = StringTable.GetString42();

				// Get the modifiers
				String Modifiers = StringTable.GetString25();

				if (type.IsPublic)
					Modifiers += StringTable.GetString43();
				else
					Modifiers += StringTable.GetString44();

				if (type.IsVisible)
					Modifiers += StringTable.GetString45();

				Modifiers = Modifiers.Trim();

				node.Properties[StringTable.GetString46()] = Modifiers;
				node.Properties[StringTable.GetString29()] = type.Assembly.Location;
			}

			TreeType = TreeType.ChildrenByFullName[TypeName];

			// Edges for base type, interfaces and generic definition are only made for explicitly loaded assemblies
			if (explicitAssemblies.ContainsKey(type.Assembly)){
				// For System.Object the BaseType is null, so that check ends the base-type
				// recursion.
				if (type.BaseType != null && type.BaseType != type)
				{
					CallNode NewTarget = GetTypeNode(type.BaseType);
					CallEdge edge = AddEdge(TreeType, NewTarget);
					if (edge != null)
						edge.Annotations[StringTable.GetString17()] = StringTable.GetString47();
				}

				foreach (Type i in type.GetInterfaces())
				{
					CallNode NewTarget = GetTypeNode(i);
					CallEdge edge = AddEdge(TreeType, NewTarget);
					if (edge != null)
						edge.Annotations[StringTable.GetString17()] = StringTable.GetString48();
				}

				if (type.IsGenericType && !type.IsGenericTypeDefinition)
				{
					Type t = type.GetGenericTypeDefinition();

					// The definition differs from a closed generic type, so this check only
					// prevents an edge from a type to itself.
					if (type != t)
					{
						CallNode NewTarget = GetTypeNode(t);
						CallEdge edge = AddEdge(TreeType, NewTarget);
						if (edge != null)
							edge.Annotations[StringTable.GetString17()] = StringTable.GetString49();
					}
				}
			}
			return TreeType;
		}

		/// <summary>
		/// Gets or adds the node of a member 
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		[SecurityPermission(SecurityAction.Deny, SkipVerification=true)]
		public CallNode GetMemberNode(MemberInfo member)
		{
			// Types are skipped
			MemberTypes MemberType = member.MemberType;
			// Types are not members in this tree, so callers receive null for them and must handle
			// that.
			if (MemberType == MemberTypes.TypeInfo)
				return null;

			// This is a link to the member node, starting with its parent type
			// unless there is no type, then the root is used
			CallNode TreeMember;
			if(member.ReflectedType != null)
				TreeMember = GetTypeNode(member.ReflectedType);
			else
				TreeMember = RootNode;

			string MemberName = member.Name;

			// If the member's name is empty
			if (MemberName == StringTable.GetString25())
				return null;

			// Replace the marker in the name with the owning node's full name
			if (ReplaceOwnerNames)
			{
				// The owner's full name is substituted before the event lookup and the name
				// matching below. Matching therefore sees the replaced name.
				MemberName = MemberName.Replace(StringTable.GetString50(), TreeMember.FullName);
			}

			// Members sharing their name with an event are treated as events
			if (member.DeclaringType.GetEvent(member.Name) != null)
				MemberType = MemberTypes.Event;

			// Special case for enumerated types
			if (member.MemberType == MemberTypes.Field && member.DeclaringType.IsEnum)
			{
				return null;
			}

			// Names wrapped in markers are reduced to the inner name and treated as properties
			if (MemberName.StartsWith(StringTable.GetString33()) && MemberName.Contains(StringTable.GetString51()))
			{
				// For a name wrapped in markers, only the text between the first opening marker
				// and the first closing marker is kept, and the member becomes a property node.
				int start = MemberName.IndexOf(StringTable.GetString33()) + 1;
				MemberName = MemberName.Substring(start, MemberName.IndexOf(StringTable.GetString51()) - start);
				MemberType = MemberTypes.Property;
			}
			else if (member is System.Reflection.MethodBase)
			{
				var x = member as System.Reflection.MethodBase;
				if (x.IsSpecialName)
				{
					if (MemberName.StartsWith(StringTable.GetString21()) || MemberName.StartsWith(StringTable.GetString22()))
					{
						// Special-name accessors are folded into their property or event node. The
						// numbers 4 and 7 are the lengths of the prefixes being removed.
						MemberName = MemberName.Remove(0, 4);
						MemberType = MemberTypes.Property;
					}
					else if (MemberName.StartsWith(StringTable.GetString52()))
					{
						MemberName = MemberName.Remove(0, 4);
						MemberType = MemberTypes.Event;
					}
					else if (MemberName.StartsWith(StringTable.GetString53()))
					{
						MemberName = MemberName.Remove(0, 7);
						MemberType = MemberTypes.Event;
					}

				}
			}

			// Build Parameter Name
			if (MemberType != MemberTypes.Property)
				if (member is System.Reflection.MethodBase)
					if (MemberType != MemberTypes.Property && MemberType != MemberTypes.Event)
					{
						var m = member as System.Reflection.MethodBase;

						ParameterInfo[] ParameterList = null;

						// Parameter types may fail to resolve
						try
						{
							ParameterList = m.GetParameters();
						}
						catch (Exception)
						{
							// If parameter types cannot be resolved, the key becomes the name
							// followed by an empty parameter list. Overloads can then collapse
							// into one node.
							ParameterList = null;
						}

						MemberName = MemberName + StringTable.GetString54();

						if (ParameterList != null)
						{
							foreach (ParameterInfo p in ParameterList)
							{
								// Each parameter's short type name is followed by a separator. The
								// trailing comma is trimmed before the list is closed, for example
								// "Add(Int32,String)".
								MemberName = MemberName + p.ParameterType.Name + StringTable.GetString55();
							}
						}

						MemberName = MemberName.TrimEnd(',');
						MemberName += StringTable.GetString56();
					}

			// If the member hasnt been added yet
			if (!TreeMember.ChildrenByFullName.ContainsKey(MemberName))
			{
				string type = MemberType.ToString();
				if (MemberType == MemberTypes.NestedType)
					type = TreeMember.Properties[StringTable.GetString17()].ToString();

				CallNode node = AddNode(type, MemberName, member.Name, TreeMember, 4, explicitAssemblies.ContainsKey(member.DeclaringType.Assembly));
				String ModifierString = null;

				// Get the member's modifier
				if (member is System.Reflection.MethodBase)
				{
					var t = member as System.Reflection.MethodBase;
					String Modifiers = StringTable.GetString25();

					if (t.IsStatic)
						Modifiers += StringTable.GetString57();
					if (t.IsVirtual)
						Modifiers += StringTable.GetString58();
					if (t.IsFinal)
						Modifiers += StringTable.GetString59();
					if (t.IsAbstract)
						Modifiers += StringTable.GetString60();

					Modifiers = Modifiers.Trim();

					node.Properties[StringTable.GetString61()] = Modifiers;

					Modifiers = StringTable.GetString25();
					if (t.IsPublic)
					{
						Modifiers += StringTable.GetString43();
						// The checks run in this order, so the last matching access flag decides
						// ModifierString.
						ModifierString = StringTable.GetString62();
					}

					if (t.IsFamily)
					{
						Modifiers += StringTable.GetString63();
						ModifierString = StringTable.GetString64();
					}

					if (t.IsAssembly)
					{
						Modifiers += StringTable.GetString65();
						ModifierString = StringTable.GetString66();
					}

					if (t.IsPrivate)
					{
						Modifiers += StringTable.GetString44();
						ModifierString = StringTable.GetString66();
					}

					Modifiers = Modifiers.Trim();

					node.Properties[StringTable.GetString46()] = Modifiers;

					ParameterInfo[] ParameterList = null;

					// Parameter types may fail to resolve
					try
					{
						ParameterList = t.GetParameters();
					}
					catch (Exception)
					{
						ParameterList = null;
					}

					node.Properties[StringTable.GetString67()] = ((ParameterList != null) ? ParameterList.Length : 0);

					// Initalizing the counters to 0 - they are filled in while going through the assembly
					node.Properties[StringTable.GetString68()] = 0;
					node.Properties[StringTable.GetString69()] = 0;
					node.Properties[StringTable.GetString70()] = 0;

					// Storing the number of local variables
					MethodBody mb = null;
					try
					{
						mb = t.GetMethodBody();
					}
					catch (System.Exception)
					{
					}
					if (mb != null)
						node.Properties[StringTable.GetString71()] = mb.LocalVariables.Count;

					node.Properties[StringTable.GetString29()] = t.Module.Assembly.Location;
				}
				else if (member is System.Reflection.FieldInfo)
				{
					var t = member as System.Reflection.FieldInfo;
					string Modifiers = StringTable.GetString25();

					if (t.IsPublic)
					{
						Modifiers += StringTable.GetString43();
						ModifierString = StringTable.GetString62();
					}

					if (t.IsFamily)
					{
						Modifiers += StringTable.GetString63();
						ModifierString = StringTable.GetString64();
					}

					if (t.IsAssembly)
					{
						Modifiers += StringTable.GetString65();
						ModifierString = StringTable.GetString66();
					}

					if (t.IsPrivate)
					{
						Modifiers += StringTable.GetString44();
						ModifierString = StringTable.GetString66();
					}
					if (t.IsLiteral)
					{
						Modifiers += StringTable.GetString72();
					}

					Modifiers = Modifiers.Trim();

					node.Properties[StringTable.GetString46()] = Modifiers;
					node.Properties[StringTable.GetString29()] = t.Module.Assembly.Location;
				} 

				// Determine the sorting value for each member of the type
				if (MemberType == MemberTypes.Method || MemberType == MemberTypes.Constructor)
					node.Order = 4;
				else if (MemberType == MemberTypes.Property)
					node.Order = 5;
				else if (MemberType == MemberTypes.Field)
					node.Order = 6;
				else
					node.Order = 7;


				// Make a string out of member type
				if (MemberType == MemberTypes.Method || MemberType == MemberTypes.Property || MemberType == MemberTypes.Field)
					node.Properties[StringTable.GetString27()] = (MemberType.ToString().ToLower() + ((ModifierString != null) ? StringTable.GetString73() + ModifierString : StringTable.GetString25()));
				else
				{
					if (MemberType == MemberTypes.Constructor)
						node.Properties[StringTable.GetString27()] = (StringTable.GetString74() + ((ModifierString != null) ? StringTable.GetString73() + ModifierString : StringTable.GetString25()));
					else if (MemberType == MemberTypes.Event)
						node.Properties[StringTable.GetString27()] = StringTable.GetString75();
					else
						node.Properties[StringTable.GetString27()] = StringTable.GetString76();
				}

			}

			// There is a 1 to n mapping from member names to members, so the IL size is summed once per member name
			if (!TreeMember.OriginalNameChildren.ContainsKey(MemberName))
			{
				TreeMember.OriginalNameChildren.Add(MemberName, null);
				CallNode MemberNode = TreeMember.ChildrenByFullName[MemberName];
				if (member is System.Reflection.MethodBase)
				{
					var mm = member as System.Reflection.MethodBase;

					// Storing the number of IL bytes for a method
					if (CollectIlMetrics)
					{
						MethodBody mb = null;
						try
						{
							mb = mm.GetMethodBody();
						}
						catch (System.Security.VerificationException)
						{
						}
						if (mb != null)
						{
							byte[] il = mb.GetILAsByteArray();
							int nbytes = il.Length;
							if (!MemberNode.Properties.ContainsKey(StringTable.GetString77()))
								MemberNode.Properties[StringTable.GetString77()] = 0;
							// The IL byte count is summed onto the node. If several members fall
							// into one key, only the first member seen contributes.
							MemberNode.Properties[StringTable.GetString77()] = (int)MemberNode.Properties[StringTable.GetString77()] + nbytes;
						}
					}

				}
			}
			
			TreeMember = TreeMember.ChildrenByFullName[MemberName];

			return TreeMember;
		}

		/// <summary>
		/// Gets the name of a member made of its module, namespace, type and member name.
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		public String GetMemberFullName(MemberInfo member)
		{
			// This throws on members without a ReflectedType.
			return (member.Module.Name + StringTable.GetString78() + member.ReflectedType.Namespace + StringTable.GetString78() + member.ReflectedType.Name + StringTable.GetString78() + member.Name);
		}

		private void DisplayExceptions()
		{
			// The same message is printed only once: a later exception with an equal message
			// replaces the earlier one.
			if (LoaderExceptions.Count == 0)
			{
				return;
			}

			Dictionary<string, Exception> exceptions = new Dictionary<string, Exception>();
			foreach (Exception e in LoaderExceptions)
			{
				exceptions[e.Message] = e;
			}

			foreach (string key in exceptions.Keys)
			{
				Console.WriteLine(StringTable.GetString79() + key);

				if (exceptions[key] is FileNotFoundException)
				{
					Console.WriteLine(StringTable.GetString80());
				}
			}
		}

		/// <summary>
		/// Adds the nodes, connections and statistics for one instruction of a member
		/// </summary>
		/// <param name="o"></param>
		/// <param name="currentSourceMember"></param>
		/// <param name="member"></param>
		/// <param name="methodBase"></param>
		void AddNodesAndConnections(Instruction o, CallNode currentSourceMember, MemberInfo member, MethodBase methodBase)
		{
			//Get the opCode stats
			try
			{
				// Cast, throw and branch counts are kept per source member. A switch adds one for
				// each of its targets, and any other conditional branch adds 1.
				if (CollectIlMetrics)
				{
					if (o.OpCode == OpCodes.Castclass)
					{
						if (!currentSourceMember.Properties.ContainsKey(StringTable.GetString81()))
							currentSourceMember.Properties[StringTable.GetString81()] = 0;
						currentSourceMember.Properties[StringTable.GetString81()] = (int)currentSourceMember.Properties[StringTable.GetString81()] + 1;
					}
					if (o.OpCode == OpCodes.Throw)
					{
						if (!currentSourceMember.Properties.ContainsKey(StringTable.GetString82()))
							currentSourceMember.Properties[StringTable.GetString82()] = 0;
						currentSourceMember.Properties[StringTable.GetString82()] = (int)currentSourceMember.Properties[StringTable.GetString82()] + 1;
					}
					if (o.OpCode == OpCodes.Switch)
					{
						if (o is SwitchInstruction)
						{
							if (!currentSourceMember.Properties.ContainsKey(StringTable.GetString70()))
								currentSourceMember.Properties[StringTable.GetString70()] = 0;
							currentSourceMember.Properties[StringTable.GetString70()] = (int)currentSourceMember.Properties[StringTable.GetString70()] + (o as SwitchInstruction).Targets.Length;
						}
					}
					// Any conditional jumps
					else if (o.OpCode.FlowControl == FlowControl.Cond_Branch && CollectIlMetrics)
					{
						if (!currentSourceMember.Properties.ContainsKey(StringTable.GetString70()))
							currentSourceMember.Properties[StringTable.GetString70()] = 0;
						currentSourceMember.Properties[StringTable.GetString70()] = (int)currentSourceMember.Properties[StringTable.GetString70()] + 1;

					}
				}

				if (o is MethodInstruction)
				{
					MethodBase callee = null;
					try{
					Type[] genericClassArgs = null; 
					
					// Generic type definitions are skipped
					if (member.DeclaringType.IsGenericTypeDefinition)
						return;

					if(member.DeclaringType.IsGenericType)
					{
						genericClassArgs = member.DeclaringType.GetGenericArguments();
					}
					
					Type[] genericMethodArgs = null;

					// Generic method definitions are skipped
					try{
					if (methodBase.IsGenericMethodDefinition)
						return;

					if(methodBase.IsGenericMethod)
					{
						genericMethodArgs = methodBase.GetGenericArguments();
					}
				
					// The generic overload of ResolveMethod is used only when both the type and
					// the method are generic. Otherwise the plain overload is used.
					if(genericClassArgs == null || genericMethodArgs == null)
					{
						callee = member.Module.ResolveMethod((o as MethodInstruction).Token);
					}
					else
					{
						callee = member.Module.ResolveMethod((o as MethodInstruction).Token, genericClassArgs, genericMethodArgs);
					}
					}
					catch
					{
						return;
					}
					}
					catch{
						// If the outer lookup fails, the token is tried once without generic
						// context. If that also fails, the instruction is dropped.
						try{
							callee = member.Module.ResolveMethod((o as MethodInstruction).Token);
						} catch {
							callee = null;
						}
					}
					
					// Callees without a ReflectedType, such as global module methods, are left out
					// of the graph.
					if (callee == null || callee.ReflectedType == null)
						return;

					// Get the new target node
					CallNode newTarget = GetMemberNode(callee);

					if (newTarget == null)
						return;

					// Add the method call to sources
					currentSourceMember.MethodBodyReferences.Add(newTarget);

					// Add the new edge
					CallEdge newEdge = AddEdge(currentSourceMember, newTarget);
					if (newEdge != null)
					{
						newEdge.Annotations[StringTable.GetString17()] = StringTable.GetString83();

						// The edge counter counts call sites. The first use sets it to 1.
						if (!newEdge.Annotations.ContainsKey(StringTable.GetString84()))
							newEdge.Annotations[StringTable.GetString84()] = 1;
						else
							newEdge.Annotations[StringTable.GetString84()] = (int)newEdge.Annotations[StringTable.GetString84()] + 1;
					}

					// Keep track of how many calls the source makes and how many calls the target receives
					if (!currentSourceMember.Properties.ContainsKey(StringTable.GetString69()))
						currentSourceMember.Properties[StringTable.GetString69()] = 1;
					else
						currentSourceMember.Properties[StringTable.GetString69()] = (int)currentSourceMember.Properties[StringTable.GetString69()] + 1;

					if (!newTarget.Properties.ContainsKey(StringTable.GetString68()))
						newTarget.Properties[StringTable.GetString68()] = 1;
					else
						newTarget.Properties[StringTable.GetString68()] = (int)newTarget.Properties[StringTable.GetString68()] + 1;

					ParameterInfo[] ParameterList = null;

					// Parameter types may fail to resolve
					try
					{
						ParameterList = methodBase.GetParameters();
					}
					catch (Exception)
					{
						ParameterList = null;
					}

					// Parameter and local types become type-use edges from the calling member for
					// every call instruction. AddEdge only ever creates one edge per pair.
					if (ParameterList != null)
					foreach (ParameterInfo param in ParameterList)
					{
						CallNode paramNode = GetTypeNode(param.ParameterType);
						CallEdge newPe = AddEdge(currentSourceMember, paramNode);
						newPe.Annotations[StringTable.GetString17()] = StringTable.GetString85();
					}

					// Local Variables
					MethodBody mb = null;
					try
					{
						mb = methodBase.GetMethodBody();
					}
					catch (System.Exception)
					{
					}

					// This loop reads mb without a null check, so a method with no body throws
					// here.
					foreach (LocalVariableInfo lv in mb.LocalVariables)
					{
						CallNode lvType = GetTypeNode(lv.LocalType);
						CallEdge newLe = AddEdge(currentSourceMember, lvType);
						newLe.Annotations[StringTable.GetString17()] = StringTable.GetString85();
					}
				}
				else if (o is FieldInstruction)
				{
					// Resolve the field, using the generic arguments of the type and method where present
					FieldInfo LocalField;

					try
					{
						Type[] genericClassArgs = null; 
					
						// Generic type definitions are skipped
						if (member.DeclaringType.IsGenericTypeDefinition)
							return;

						if(member.DeclaringType.IsGenericType)
						{
							genericClassArgs = member.DeclaringType.GetGenericArguments();
						}

						Type[] genericMethodArgs = null; 

						// Generic method definitions are skipped
						if (methodBase.IsGenericMethodDefinition)
							return;

						if(methodBase.IsGenericMethod)
						{
							genericMethodArgs = methodBase.GetGenericArguments();
						}
				
						if(genericClassArgs == null || genericMethodArgs == null)
						{
							LocalField = member.Module.ResolveField((o as FieldInstruction).Token);
						}
						else
						{
							LocalField = member.Module.ResolveField((o as FieldInstruction).Token, genericClassArgs, genericMethodArgs);
						}
					}
					catch
					{
						return;
					}

					// Get the new target node
					CallNode newTarget = GetMemberNode(LocalField);

					if (newTarget == null)
						return;
					currentSourceMember.MethodBodyReferences.Add(newTarget);

					// A field that refers to its own node gets no edge and no incoming count.
					if (currentSourceMember != newTarget)
					{
						CallEdge newTe = AddEdge(currentSourceMember, newTarget);
						if (newTe != null)
						{
							// A field whose node has the event type is recorded as a call rather
							// than a data access.
							if (StringTable.GetString86().Equals(newTarget.Properties[StringTable.GetString17()]))
								newTe.Annotations[StringTable.GetString17()] = StringTable.GetString83();
							else
								newTe.Annotations[StringTable.GetString17()] = StringTable.GetString87();

							if (!newTe.Annotations.ContainsKey(StringTable.GetString84()))
								newTe.Annotations[StringTable.GetString84()] = 1;
							else
								newTe.Annotations[StringTable.GetString84()] = (int)newTe.Annotations[StringTable.GetString84()] + 1;

						}

						if (!newTarget.Properties.ContainsKey(StringTable.GetString68()))
							newTarget.Properties[StringTable.GetString68()] = 1;
						else
							newTarget.Properties[StringTable.GetString68()] = (int)newTarget.Properties[StringTable.GetString68()] + 1;

					}
				}
			}
			catch (ReflectionTypeLoadException e)
			{
				foreach (Exception loadException in e.LoaderExceptions)
				{
					LoaderExceptions.Add(loadException);
				}
			}
			catch (FileNotFoundException e)
			{
				LoaderExceptions.Add(e);
			}

			return;
		}

		void ParseAssemblyDirectory(string path)
		{
			try
			{
				// Every file in the top directory is listed, and only those with the two accepted
				// extensions are indexed by assembly display name. The first path wins for
				// duplicate names.
				string[] files = Directory.GetFiles(path, StringTable.GetString88(), SearchOption.TopDirectoryOnly);
				foreach (string file in files)
				{
					if (file.EndsWith(StringTable.GetString89()) || file.EndsWith(StringTable.GetString90()))
					{
						try
						{
							AssemblyName assemblyName = AssemblyName.GetAssemblyName(file);
							if (!AssemblyLocations.ContainsKey(assemblyName.ToString()))
							{
								AssemblyLocations.Add(assemblyName.ToString(), file);
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
			catch (UnauthorizedAccessException e)
			{
				LoaderExceptions.Add(e);
			}
		}

		Assembly ResolveAssembly(Object sender, ResolveEventArgs args)
		{
			Assembly a;
			// The resolver only answers for names indexed from the input directories. Any other
			// name returns null so the default failure follows.
			if (AssemblyLocations.ContainsKey(args.Name))
			{
				try
				{
					a = Assembly.LoadFrom(AssemblyLocations[args.Name]);
				}
				catch (Exception)
				{
					a = null;
				}
			}
			else
			{
				return null;
			}

			return a;
		}

		/// <summary>
		/// Loads the assemblies and runs the structural analysis on them 
		/// </summary>
		public void AnalyzeAssemblies()
		{
			foreach (string file in assemblyFiles)
			{
				// The directories are indexed before the resolver is hooked up, so dependencies
				// next to the inputs can be found once loading starts.
				this.ParseAssemblyDirectory(Path.GetDirectoryName(file));
			}

			// Subscribe to the AssemblyResolve event to locate any assemblies that the default
			// resolver cannot find.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.ResolveAssembly);

			foreach (string file in assemblyFiles)
			{
				try
				{
					Assembly explicitAssembly = Assembly.LoadFile(file);
					// Loading the same file twice would throw from Add. The exception is logged
					// and the first entry is kept.
					explicitAssemblies.Add(explicitAssembly, true);
				}
				catch (Exception e)
				{
					LoaderExceptions.Add(e);
				}
			}

			int count = 1;
			foreach (Assembly assembly in explicitAssemblies.Keys)
			{
				this.CurrentlyLoaded = assembly;
				Console.WriteLine(StringTable.GetString91() + count + StringTable.GetString92() + explicitAssemblies.Keys.Count);
				count++;

				foreach (Module module in assembly.GetModules())
				{
					Type[] types = null;
					try
					{
						types = module.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						foreach (Exception loadException in e.LoaderExceptions)
						{
							LoaderExceptions.Add(loadException);
						}

						// After a partial load failure, the types that did load are still
						// analysed. Null entries are skipped below.
						types = e.Types;
					}

					foreach (Type type in types)
					{
						if (type == null)
							continue;

						// Types whose members cannot be read are skipped
						MemberInfo[] members = null;
						try
						{
							members = type.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
						}
						catch (Exception)
						{
							continue;
						}
						foreach (MemberInfo member in members)
						{
							// Nested types are not handled as members. They show up as types of
							// their own in GetTypes.
							if ((member != null) && (member.MemberType != MemberTypes.NestedType))
							{
								try
								{
									// Node for the member (Method, Field, Property, Constructor, Event) - not a NestedType
									CallNode currentSourceMember = GetMemberNode(member);
									if (currentSourceMember == null)
										continue;
									// Members that map to one node, such as both accessors of a
									// property, share one called-member list.
									if (currentSourceMember.MethodBodyReferences == null)
										currentSourceMember.MethodBodyReferences = new List<CallNode>();

									if (member.MemberType == MemberTypes.Field)
									{
										FieldInfo field = member as FieldInfo;
										CallNode fieldTypeNode = GetTypeNode(field.FieldType);
										CallEdge fieldEdge = AddEdge(currentSourceMember, fieldTypeNode);
										fieldEdge.Annotations[StringTable.GetString17()] = StringTable.GetString93();
									}

									if (member.MemberType == MemberTypes.Method || member.MemberType == MemberTypes.Constructor || member.MemberType == MemberTypes.Event)
									{
										List<Type> candidateInterfaceOrDerivedType = new List<Type>();

										// Same-named members on the interfaces and the base type
										// get an edge pointing to this member. The match is by
										// name only, so overloads all link.
										candidateInterfaceOrDerivedType.InsertRange(0, member.DeclaringType.GetInterfaces());

										// The base type is checked too
										if (member.DeclaringType.BaseType != null)
											candidateInterfaceOrDerivedType.Add(member.DeclaringType.BaseType);

										foreach (Type interfaceOrDerivedType in candidateInterfaceOrDerivedType)
										{
											MemberInfo[] interfaceMember = interfaceOrDerivedType.GetMember(member.Name);
											foreach (MemberInfo testMethod in interfaceMember)
											{
												CallNode newTargetNode = GetMemberNode(testMethod);
												// The edge goes from the interface or base member to
												// the implementing member, the opposite direction to
												// call edges.
												CallEdge newEdge = AddEdge(newTargetNode, currentSourceMember);
												// GetMemberNode may return null here, and the null
												// node becomes an edge endpoint.
												newEdge.Annotations[StringTable.GetString17()] = StringTable.GetString94();
											}
										}

										MethodBase methodBase = null;
										if (member.MemberType == MemberTypes.Method)
											methodBase = (MethodInfo)member;

										if (member.MemberType == MemberTypes.Constructor) {
											methodBase = (ConstructorInfo)member;
										}

										// Events have no method body of their own
										if (null == methodBase)
											continue;
										
										IlReader reader = null;
										try
										{
											reader = new IlReader(methodBase);
										}
										catch (FileNotFoundException e)
										{
											LoaderExceptions.Add(e);
										}

										if (reader != null)
										{
											foreach (Instruction o in reader)
											{
												this.AddNodesAndConnections(o, currentSourceMember, member, methodBase);
											}
										}
									}
								}
								// Thrown when an assembly cannot be loaded; the exception is kept in the log
								catch (FileNotFoundException e)
								{
									LoaderExceptions.Add(e);
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Output XML Version of the Call Graph 
		/// </summary>
		/// <param name="outputFile"></param>
		public void WriteXmlGraph(string outputFile)
		{
			// Output XMl
			XmlWriterSettings s = new XmlWriterSettings();
			s.Indent = true;
			s.NewLineChars = StringTable.GetString95();

			using (XmlWriter writer = XmlWriter.Create(outputFile, s))
			{
				writer.WriteStartDocument();

				writer.WriteComment(StringTable.GetString96() + outputFile + StringTable.GetString97());

				writer.WriteStartElement(StringTable.GetString98());
				writer.WriteStartElement(StringTable.GetString99());
				// Do a Breadth First Search of the Tree, and a create a new edge list at the same time
				List<KeyValuePair<int, int>> edgeList = new List<KeyValuePair<int, int>>();

				Queue<CallNode> Q = new Queue<CallNode>();
				Q.Enqueue(this.RootNode);
				while (Q.Count != 0)
				{
					CallNode node = Q.Dequeue();

					// Output a record for this node
					writer.WriteStartElement(StringTable.GetString100());
					writer.WriteAttributeString(StringTable.GetString101(), node.Id.ToString());

					foreach (KeyValuePair<string, object> gkv in node.Properties)
					{
						if (gkv.Value != null)
						{
							writer.WriteStartElement(StringTable.GetString102());
							writer.WriteAttributeString(StringTable.GetString103(), gkv.Key);
							writer.WriteAttributeString(StringTable.GetString104(), gkv.Value.ToString());
							writer.WriteEndElement();
						}
					}
					if (node.MethodBodyReferences != null)
					{
						writer.WriteStartElement(StringTable.GetString105());
						foreach (CallNode callee in node.MethodBodyReferences)
						{
							// Called-member ids are written as a separated list. Duplicates stay
							// because the list keeps one entry per call site.
							writer.WriteString(callee.Id.ToString() + StringTable.GetString55());
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();

					// Children are visited in Order buckets 0 to 7 and sorted by key within each
					// bucket. This gives a stable breadth-first output order.
					for (int i = 0; i <= 7; i++)
					{
						SortedList<string, CallNode> ls = new SortedList<string, CallNode>();

						foreach (KeyValuePair<string, CallNode> m in node.ChildrenByFullName)
						{
							if (m.Value.Order == i)
							{
								ls.Add(m.Key, m.Value);
							}
						}

						foreach (CallNode child in ls.Values)
						{
							Q.Enqueue(child);
							// Containment edges are collected during the walk, one per parent and
							// child pair, and written after all the nodes.
							edgeList.Add(new KeyValuePair<int, int>(node.Id, child.Id));
						}
					}
				}
				writer.WriteEndElement();

				// Containment Edges
				writer.WriteStartElement(StringTable.GetString106());
				writer.WriteAttributeString(StringTable.GetString107(), StringTable.GetString108());

				foreach (KeyValuePair<int, int> e in edgeList)
				{
					writer.WriteStartElement(StringTable.GetString109());
					writer.WriteAttributeString(StringTable.GetString110(), e.Key.ToString());
					writer.WriteAttributeString(StringTable.GetString111(), e.Value.ToString());
					writer.WriteEndElement();
				}
				
				writer.WriteEndElement();

				// Call Graph Edges
				writer.WriteStartElement(StringTable.GetString112());
				writer.WriteAttributeString(StringTable.GetString107(), StringTable.GetString108());

				foreach (CallEdge edge in edges.Values)
				{
					writer.WriteStartElement(StringTable.GetString109());
					writer.WriteAttributeString(StringTable.GetString113(), edge.Id.ToString());
					writer.WriteAttributeString(StringTable.GetString110(), edge.Caller.Id.ToString());
					writer.WriteAttributeString(StringTable.GetString111(), edge.Callee.Id.ToString());

					foreach (KeyValuePair<string, object> gkv in edge.Annotations)
					{
						writer.WriteStartElement(StringTable.GetString102());
						writer.WriteAttributeString(StringTable.GetString103(), gkv.Key);
						writer.WriteAttributeString(StringTable.GetString104(), gkv.Value.ToString());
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
		/// Output the nodes to a SQLite database, one row per node 
		/// </summary>
		/// <param name="outputFile"></param>
		private void OutputCallGraphToCanonicalSQL(string outputFile)
		{
			try
			{
				// Open the database file
				this.OpenDatabase(outputFile);

				// Do a Breadth First Search of the Tree, ignoring any edges
				Queue<CallNode> Q = new Queue<CallNode>();
				Q.Enqueue(this.RootNode);

				using (SQLiteTransaction transaction = sqlite_conn.BeginTransaction())
				{
					while (Q.Count != 0)
					{
						CallNode node = Q.Dequeue();

						// Insert the current node 
						using (SQLiteCommand insert = new SQLiteCommand(sqlite_conn))
						{
							insert.CommandText = StringTable.GetString114();

							object C;
							// Missing properties give a null value, so absent counters are stored as
							// null rather than 0.
							node.Properties.TryGetValue(StringTable.GetString24(), out C);
							// The parameters are positional and unnamed, so the order must match the
							// placeholders in the insert statement.
							insert.Parameters.AddWithValue(null, C);
							node.Properties.TryGetValue(StringTable.GetString107(), out C);
							insert.Parameters.AddWithValue(null, C);
							node.Properties.TryGetValue(StringTable.GetString17(), out C);
							insert.Parameters.AddWithValue(null, C);
							node.Properties.TryGetValue(StringTable.GetString68(), out C);
							insert.Parameters.AddWithValue(null, C);
							node.Properties.TryGetValue(StringTable.GetString69(), out C);
							insert.Parameters.AddWithValue(null, C);
							node.Properties.TryGetValue(StringTable.GetString70(), out C);
							insert.Parameters.AddWithValue(null, C);
							node.Properties.TryGetValue(StringTable.GetString77(), out C);
							insert.Parameters.AddWithValue(null, C);
						
							insert.ExecuteNonQuery();
						}

						foreach (CallNode child in node.ChildrenByFullName.Values)
							Q.Enqueue(child);
					}

					transaction.Commit();
				}
			}
			finally
			{
				CloseSQLDB();
			}
		}

		/// <summary>
		/// Output the nodes, their properties and the edges to a new SQLite database 
		/// </summary>
		/// <param name="outputFile"></param>
		private void OutputCallGraphToFlatSQL(string outputFile)
		{
			try
			{
				this.CreateDatabase(outputFile);

				// Do a Breadth First Search of the Tree, renumbering the nodes on the way
				int nodeNumber = 1;
				int edgeNumber = 1;

				Queue<CallNode> Q = new Queue<CallNode>();
				Q.Enqueue(this.RootNode);
				// Nodes with called members, whose lists are written once every node has its new id
				List<CallNode> callers = new List<CallNode>();
				using (SQLiteTransaction transaction = sqlite_conn.BeginTransaction())
				{
					using (SQLiteCommand set = new SQLiteCommand(sqlite_conn))
					{
						set.Parameters.Add(new SQLiteParameter());
						set.Parameters.Add(new SQLiteParameter());
						set.Parameters.Add(new SQLiteParameter());

						while (Q.Count != 0)
						{
							CallNode node = Q.Dequeue();

							// Update the node id to keep it in breadth first order
							node.Id = nodeNumber;
							nodeNumber++;

							// Insert node id and properties
							foreach (KeyValuePair<string, object> gkv in node.Properties)
							{
								set.CommandText = StringTable.GetString115();
								set.Parameters[0].Value = node.Id;
								set.Parameters[1].Value = gkv.Key;
								set.Parameters[2].Value = gkv.Value;
								set.ExecuteNonQuery();
							}

							if (node.MethodBodyReferences != null)
								callers.Add(node);

							// Containment edge to the parent
							set.Parameters.Add(new SQLiteParameter());

							set.CommandText = StringTable.GetString118();
							set.Parameters[0].Value = 1;
							set.Parameters[1].Value = node.Id;
							if (node.Parent != null)
								set.Parameters[2].Value = node.Parent.Id;
							else
								set.Parameters[2].Value = null;
							set.Parameters[3].Value = 0;

							set.ExecuteNonQuery();


							set.Parameters.RemoveAt(3);

							// Enqueue children (i.e. traverse tree)
							for (int i = 0; i <= 7; i++)
							{
								SortedList<string, CallNode> ls = new SortedList<string, CallNode>();

								foreach (KeyValuePair<string, CallNode> m in node.ChildrenByFullName)
								{
									if (m.Value.Order == i)
									{
										ls.Add(m.Key, m.Value);
									}
								}

								foreach (CallNode child in ls.Values)
								{
									Q.Enqueue(child);
								}
							}
						}

						// Insert the called members
						foreach (CallNode node in callers)
						{
							string s = StringTable.GetString25();
							foreach (CallNode callee in node.MethodBodyReferences)
							{
								// Every node has its breadth-first id by now, also the callees
								// dequeued after their caller.
								s += callee.Id + StringTable.GetString116();
							}
							set.CommandText = StringTable.GetString115();
							set.Parameters[0].Value = node.Id;
							set.Parameters[1].Value = StringTable.GetString117();
							set.Parameters[2].Value = s;
							set.ExecuteNonQuery();
						}

						foreach (CallEdge edge in edges.Values)
						{

							set.CommandText = StringTable.GetString119();
							// Edges get new numbers in dictionary order. Edge.Id is not used here.
							set.Parameters[0].Value = edgeNumber;
							set.Parameters[1].Value = edge.Caller.Id;
							set.Parameters[2].Value = edge.Callee.Id;
							set.ExecuteNonQuery();

							set.CommandText = StringTable.GetString120();
							foreach (KeyValuePair<string, object> gkv in edge.Annotations)
							{
								set.Parameters[0].Value = edgeNumber;
								set.Parameters[1].Value = gkv.Key;
								set.Parameters[2].Value = gkv.Value;
								set.ExecuteNonQuery();
							}

							edgeNumber++;
						}

					}

					transaction.Commit();
				}
			}
			finally
			{
				CloseSQLDB();
			}
		}

		/// <summary>
		/// Parses the command line, runs the analysis and exports the data model
		/// </summary>
		public static int RunCommandLine(string[] inputArgs)
		{
			if (inputArgs.Length < 2)
			{
				MessageBox.Show(StringTable.GetString121());
				return 0;
			}

			if (inputArgs[0] != StringTable.GetString122())
			{
				return 0;
			}

			//
			// Command Line Parameter Parsing
			//
			string outputFilename = StringTable.GetString25();

			DependencyMapper mapper = new DependencyMapper();

			bool addFiles = false;
			// Every argument is read, the last one too. The output option takes the value at
			// i + 1 only where there is one.
			for (int i = 1; i < inputArgs.Length; i++)
			{
				if (inputArgs[i][0] == '-')
				{
					// Any switch ends file-list mode. Only arguments after the add-files switch
					// are collected as files.
					addFiles = false;
					if (inputArgs[i] == StringTable.GetString123())
					{
						addFiles = true;
					}
					else if (inputArgs[i] == StringTable.GetString124() && i + 1 < inputArgs.Length)
					{
						outputFilename = inputArgs[i + 1];
					}
					else if (inputArgs[i] == StringTable.GetString125())
					{
						mapper.CollectIlMetrics = false;
					}
					else if (inputArgs[i] == StringTable.GetString126())
					{
						mapper.CollectIlMetrics = true;
					}
					else if (inputArgs[i] == StringTable.GetString127())
					{
						mapper.UseFlatExport = true;
					}
					else if (inputArgs[i] == StringTable.GetString128())
					{
						mapper.UseFlatExport = false;
						mapper.UseCanonicalExport = true;
					}
				}
				else if (addFiles)
				{
					String Probe = inputArgs[i];

					// Split the argument into directory and file pattern
					Int32 DirPos = Probe.LastIndexOf('\\');
					DirPos++;

					String PathPiece = Probe.Substring(0, DirPos);
					String FilePiece = Probe.Substring(DirPos, Probe.Length - DirPos);
					String[] ListFiles = Directory.GetFiles(PathPiece.Length > 0 ? PathPiece : ".", FilePiece);

					foreach (string file in ListFiles)
						mapper.assemblyFiles.Add(Path.GetFullPath(file));
				}
			}

			if (mapper.assemblyFiles.Count == 0)
			{
				Console.Error.WriteLine(StringTable.GetString129());
				return 1;
			}

			mapper.LoaderExceptions.Clear();

			// Without a debugger, analysis errors are reported and exit code 1 is returned. With a
			// debugger attached, they propagate so they can break.
			if (!Debugger.IsAttached)
			{
				try
				{
					mapper.AnalyzeAssemblies();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(StringTable.GetString130() + (mapper.CurrentlyLoaded != null ? mapper.CurrentlyLoaded.FullName : StringTable.GetString131()) + StringTable.GetString132());
					Console.Error.WriteLine(StringTable.GetString79() + e.ToString().Replace(StringTable.GetString133(), StringTable.GetString25()) + StringTable.GetString133());
					return 1;
				}
			}
			else
			{
				mapper.AnalyzeAssemblies();
			}

			mapper.DisplayExceptions();

			try
			{
				if (outputFilename == StringTable.GetString25())
				{
					throw new Exception(StringTable.GetString134());
				}

				Console.WriteLine(StringTable.GetString135() + outputFilename);

				// Flat export takes priority. Because it defaults to true, XML is only written
				// when both export toggles are turned off.
				if (mapper.UseFlatExport)
				{
					mapper.OutputCallGraphToFlatSQL(outputFilename);
				}
				else if (mapper.UseCanonicalExport)
				{
					mapper.OutputCallGraphToCanonicalSQL(outputFilename);
				}
				else
				{
					mapper.WriteXmlGraph(outputFilename);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(StringTable.GetString136() + e.ToString());
				return 2;
			}


			return 0;
		}
	}
}
