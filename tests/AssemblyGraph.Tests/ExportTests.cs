using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;

namespace AssemblyGraph.Tests
{
	public class ExportTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance per test, so each test gets its own file and Dispose removes
		/// it.
		/// </summary>
		readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".out");
		readonly DependencyMapper mapper = Analysis.Run(null);
		readonly CallNode square;

		public ExportTests()
		{
			square = Analysis.Type(mapper, "Square");
		}

		public void Dispose()
		{
			File.Delete(file);
		}

		void Export(string method)
		{
			// The export methods are non-public instance methods that take the output path as
			// their only argument.
			typeof(DependencyMapper).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mapper, new object[] { file });
		}

		List<object[]> Query(string sql, params object[] values)
		{
			List<object[]> rows = new List<object[]>();
			using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + file))
			{
				connection.Open();
				using (SQLiteCommand command = new SQLiteCommand(sql, connection))
				{
					foreach (object value in values)
						command.Parameters.AddWithValue(null, value);
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							object[] row = new object[reader.FieldCount];
							reader.GetValues(row);
							// DBNull becomes null so that missing values can be checked with
							// Assert.Null.
							rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
						}
					}
				}
			}
			return rows;
		}

		[Fact]
		public void DefaultExportWritesTablesBreadthFirstIdsAndEdges()
		{
			Export("OutputCallGraphToFlatSQL");

			Assert.Equal(new[] { "edgeattr", "edges", "hierarchy", "information", "nodeattr" }, Query("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name").Select(r => (string)r[0]));
			List<object[]> hierarchy = Query("SELECT nid, parentnid FROM hierarchy ORDER BY nid");
			// Ids run from 1 to the node count without gaps.
			Assert.Equal(Enumerable.Range(1, mapper.nodesById.Count).Select(i => (long)i), hierarchy.Select(r => (long)r[0]));
			Assert.Null(hierarchy[0][1]);
			// Breadth-first numbering: each parent id is at least the previous row's parent id and
			// below the node's own id.
			for (int i = 2; i < hierarchy.Count; i++)
				Assert.InRange((long)hierarchy[i][1], (long)hierarchy[i - 1][1], (long)hierarchy[i][0] - 1);
			Assert.Equal(1, mapper.RootNode.Id);

			CallNode twice = square.ChildrenByFullName["Twice(Box`1)"], step = square.ChildrenByFullName["Step(Int64)"];
			Assert.Equal(Analysis.Id(twice), Query("SELECT value FROM nodeattr WHERE nid = ? AND key = ?", twice.Id, StringTable.GetString24()).Single()[0]);
			Assert.Equal(mapper.edges.Count, Query("SELECT eid FROM edges").Count);
			object eid = Query("SELECT eid FROM edges WHERE fromnid = ? AND tonid = ?", twice.Id, step.Id).Single()[0];
			// Values are turned into text, so the count compares as "2" whatever type the column
			// returns.
			Dictionary<string, string> attributes = Query("SELECT key, value FROM edgeattr WHERE eid = ?", eid).ToDictionary(r => (string)r[0], r => Convert.ToString(r[1]));
			Assert.Equal(StringTable.GetString83(), attributes[StringTable.GetString17()]);
			Assert.Equal("2", attributes[StringTable.GetString84()]);

			// Called members dequeued after their caller are stored under their new ids too.
			CallNode grade = square.ChildrenByFullName["Grade(Object,Int32)"];
			// The stored value puts the separator after every referenced id, the last one
			// included.
			Assert.Equal(string.Concat(grade.MethodBodyReferences.Select(n => n.Id + StringTable.GetString116())), Query("SELECT value FROM nodeattr WHERE nid = ? AND key = ?", grade.Id, StringTable.GetString117()).Single()[0]);
		}

		[Fact]
		public void CanonicalExportWritesOneRowPerNodeAndReplacesThem()
		{
			Export("OutputCallGraphToCanonicalSQL");
			int information = Query("SELECT * FROM information").Count;
			// A second export replaces the node rows but appends to information, hence the doubled
			// count below.
			Export("OutputCallGraphToCanonicalSQL");

			Assert.Equal(mapper.nodesById.Count, Query("SELECT * FROM dotnetimporter").Count);
			Assert.Equal(2 * information, Query("SELECT * FROM information").Count);
			CallNode grade = square.ChildrenByFullName["Grade(Object,Int32)"];
			object[] row = Query("SELECT name, type, fanin, fanout, complexity, codesize FROM dotnetimporter WHERE identifier = ?", Analysis.Id(grade)).Single();
			// Fan-in is 0 because no fixture member calls Grade; complexity 4 matches the metric
			// asserted on the node.
			Assert.Equal(new object[] { "Grade(Object,Int32)", MemberTypes.Method.ToString(), 0, 2, 4, grade.Properties[StringTable.GetString77()] }, row);
		}

		[Fact]
		public void XmlExportWritesNodesHierarchyAndEdges()
		{
			mapper.WriteXmlGraph(file);
			XmlDocument document = new XmlDocument();
			document.Load(file);

			Assert.Equal(mapper.nodesById.Count, document.GetElementsByTagName(StringTable.GetString100()).Count);
			XmlElement hierarchy = (XmlElement)document.GetElementsByTagName(StringTable.GetString106())[0];
			Assert.Equal(StringTable.GetString108(), hierarchy.GetAttribute(StringTable.GetString107()));
			// Every node except the root appears exactly once as a child in the hierarchy.
			Assert.Equal(mapper.nodesById.Count - 1, hierarchy.ChildNodes.Count);
			XmlElement edges = (XmlElement)document.GetElementsByTagName(StringTable.GetString112())[0];
			Assert.Equal(mapper.edges.Count, edges.ChildNodes.Count);
			// Edges refer to nodes by id, so Square deriving from Shape shows up as their two ids.
			Assert.Contains(edges.ChildNodes.Cast<XmlElement>(), e => e.GetAttribute(StringTable.GetString110()) == square.Id.ToString() && e.GetAttribute(StringTable.GetString111()) == square.Parent.ChildrenByFullName["Shape"].Id.ToString());
		}
	}
}
