using System.Collections.Generic;
using System.Linq;
using AssemblyGraph.Tests.Fixtures;

namespace AssemblyGraph.Tests
{
	/// <summary>
	/// Runs the analysis on this test assembly and finds the fixture's nodes and edges in it.
	/// </summary>
	static class Analysis
	{
		public const string Ns = "AssemblyGraph.Tests.Fixtures";

		/// <summary>
		/// Setup runs before the assembly is added and analysed, so any toggle set there shapes the
		/// whole graph; null skips it.
		/// </summary>
		public static DependencyMapper Run(System.Action<DependencyMapper> setup)
		{
			DependencyMapper mapper = new DependencyMapper();
			if (setup != null)
				setup(mapper);
			mapper.assemblyFiles.Add(typeof(Square).Assembly.Location);
			mapper.AnalyzeAssemblies();
			return mapper;
		}

		public static object Prop(CallNode node, string key)
		{
			object value;
			// A missing key leaves value null, so tests can assert that a property was never
			// written.
			node.Properties.TryGetValue(key, out value);
			return value;
		}

		public static string Id(CallNode node)
		{
			return (string)Prop(node, StringTable.GetString24());
		}

		public static CallNode Type(DependencyMapper mapper, string name)
		{
			// Single throws unless exactly one node carries this full name, so duplicate nodes
			// fail the test too.
			return mapper.nodesById.Values.Single(n => Id(n) == Ns + "." + name);
		}

		public static CallEdge Edge(DependencyMapper mapper, CallNode from, CallNode to)
		{
			return mapper.edges[new KeyValuePair<CallNode, CallNode>(from, to)];
		}

		public static object Kind(DependencyMapper mapper, CallNode from, CallNode to)
		{
			return Edge(mapper, from, to).Annotations[StringTable.GetString17()];
		}
	}
}
