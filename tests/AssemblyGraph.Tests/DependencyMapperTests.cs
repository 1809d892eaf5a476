using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AssemblyGraph.Tests.Fixtures;
using Xunit;

namespace AssemblyGraph.Tests
{
	public class DependencyMapperTests
	{
		static readonly string Type = StringTable.GetString17();

		[Fact]
		public void LicenceCheckStopsAnotherFirstArgument()
		{
			// A fresh temporary path, so only this run could have created the file.
			string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			string input = typeof(Square).Assembly.Location;

			// The run must return 0 and still leave no output file behind.
			Assert.Equal(0, DependencyMapper.RunCommandLine(new[] { "another", "-i", input, "-o", output }));
			Assert.False(File.Exists(output));
		}

		[Fact]
		public void AnalysisBuildsTheFixtureNodesAndEdges()
		{
			DependencyMapper m = Analysis.Run(null);
			CallNode square = Analysis.Type(m, "Square"), shape = Analysis.Type(m, "Shape"), ishape = Analysis.Type(m, "IShape");
			// Child keys are member names with parameter type names; generic types keep their
			// arity suffix, as in Box`1.
			CallNode area = square.ChildrenByFullName["Area()"], twice = square.ChildrenByFullName["Twice(Box`1)"];
			CallNode step = square.ChildrenByFullName["Step(Int64)"];

			Assert.Equal(Analysis.Ns, square.Parent.FullName);
			Assert.Equal(Analysis.Ns + ".Square.Area", Analysis.Id(area));
			// With default settings a constructor is keyed by its owner's name, not by .ctor.
			Assert.Contains("Square()", square.ChildrenByFullName.Keys);

			// The accessors and the backing field of the auto property fold into one node.
			CallNode size = square.ChildrenByFullName["Size"];
			Assert.Equal(MemberTypes.Property.ToString(), size.Properties[Type]);
			Assert.Equal(Analysis.Ns + ".Square.Size", Analysis.Id(size));
			Assert.DoesNotContain(square.ChildrenByFullName.Keys, k => k.Contains("_Size") || k.Contains("BackingField"));

			Assert.Equal(StringTable.GetString47(), Analysis.Kind(m, square, shape));
			Assert.Equal(StringTable.GetString48(), Analysis.Kind(m, shape, ishape));
			Assert.Equal(StringTable.GetString94(), Analysis.Kind(m, shape.ChildrenByFullName["Area()"], area));
			Assert.Equal(StringTable.GetString94(), Analysis.Kind(m, ishape.ChildrenByFullName["Area()"], shape.ChildrenByFullName["Area()"]));

			CallEdge call = Analysis.Edge(m, twice, step);
			Assert.Equal(StringTable.GetString83(), call.Annotations[Type]);
			// Twice calls Step twice, and the pair keys a single edge, so the edge counts 2
			// instead of appearing twice.
			Assert.Equal(2, call.Annotations[StringTable.GetString84()]);
			// Reading an event's field is a call; a plain field read stays an access.
			Assert.Equal(StringTable.GetString83(), Analysis.Kind(m, square.ChildrenByFullName["Raise()"], square.ChildrenByFullName["Changed"]));
			Assert.Equal(StringTable.GetString87(), Analysis.Kind(m, area, square.ChildrenByFullName["Side"]));
			Assert.Equal(StringTable.GetString85(), Analysis.Kind(m, twice, square));

			// The field's type is a closed generic, which instantiates the fixture's generic type.
			CallEdge isA = m.edges.Values.Single(e => e.Caller == square.ChildrenByFullName["Boxed"]);
			Assert.Equal(StringTable.GetString93(), isA.Annotations[Type]);
			// Two nodes are named Box: the closed Box<Square> that the field points to, and the
			// open generic type.
			CallNode open = square.Parent.ChildrenByFullName.Values.Single(n => n.Name == "Box" && n != isA.Callee);
			Assert.Equal(StringTable.GetString49(), Analysis.Kind(m, isA.Callee, open));
			Assert.Equal(StringTable.GetString85(), Analysis.Kind(m, twice, isA.Callee));
		}

		[Fact]
		public void IlMetricsAreGatheredUnlessSwitchedOff()
		{
			CallNode grade = Analysis.Type(Analysis.Run(null), "Square").ChildrenByFullName["Grade(Object,Int32)"];
			CallNode twice = grade.Parent.ChildrenByFullName["Twice(Box`1)"], step = grade.Parent.ChildrenByFullName["Step(Int64)"];

			// Three switch targets and one conditional branch.
			Assert.Equal(4, grade.Properties[StringTable.GetString70()]);
			Assert.Equal(1, grade.Properties[StringTable.GetString82()]);
			Assert.Equal(1, grade.Properties[StringTable.GetString81()]);
			Assert.Equal(typeof(Square).GetMethod("Grade").GetMethodBody().GetILAsByteArray().Length, grade.Properties[StringTable.GetString77()]);
			Assert.Equal(2, twice.Properties[StringTable.GetString69()]);
			// 22 is the two calls from Twice plus the twenty from Scan.
			Assert.Equal(22, step.Properties[StringTable.GetString68()]);

			grade = Analysis.Type(Analysis.Run(m => m.CollectIlMetrics = false), "Square").ChildrenByFullName["Grade(Object,Int32)"];
			// Switched off, the first value is still written, as 0, while the other three are
			// never added.
			Assert.Equal(0, grade.Properties[StringTable.GetString70()]);
			Assert.Null(Analysis.Prop(grade, StringTable.GetString82()));
			Assert.Null(Analysis.Prop(grade, StringTable.GetString81()));
			Assert.Null(Analysis.Prop(grade, StringTable.GetString77()));
		}

		[Fact]
		public void NamespaceSplitsAndConstructorNamesFollowTheirToggles()
		{
			DependencyMapper m = Analysis.Run(x => { x.KeepNamespaceWhole = false; x.ReplaceOwnerNames = false; });
			CallNode square = Analysis.Type(m, "Square");

			// Split namespace segments chain innermost first, and each node holds only its own
			// segment.
			Assert.Equal(new[] { "Fixtures", "Tests", "AssemblyGraph" }, new[] { square.Parent, square.Parent.Parent, square.Parent.Parent.Parent }.Select(n => n.FullName));
			Assert.Contains(".ctor()", square.ChildrenByFullName.Keys);
			Assert.DoesNotContain("Square()", square.ChildrenByFullName.Keys);
		}

		[Fact]
		public void IgnoreModuleScopeHangsNamespacesUnderTheRoot()
		{
			DependencyMapper m = Analysis.Run(x => x.IgnoreModuleScope = true);
			CallNode square = Analysis.Type(m, "Square");

			// The namespace node sits directly under the root and keeps its dotted name whole.
			Assert.Same(m.RootNode, square.Parent.Parent);
			Assert.Equal(Analysis.Ns, Analysis.Id(square.Parent));
			Assert.Equal(Analysis.Ns + ".Square.Area", Analysis.Id(square.ChildrenByFullName["Area()"]));
		}

		[Fact]
		public void AFileThatIsNoAssemblyIsReportedAsALoadError()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "broken.dll");
			File.WriteAllText(file, "not an assembly");
			DependencyMapper mapper = new DependencyMapper();
			mapper.assemblyFiles.Add(file);

			// A file that fails to load must not throw here; only the later report shows the
			// error.
			mapper.AnalyzeAssemblies();
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			// The report goes to the console, so Console.Out is swapped and restored in finally
			// even if Invoke throws.
			Console.SetOut(output);
			try
			{
				typeof(DependencyMapper).GetMethod("DisplayExceptions", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mapper, null);
			}
			finally
			{
				Console.SetOut(console);
				Directory.Delete(dir, true);
			}

			// Only the root node remains when the one input cannot be loaded.
			Assert.Single(mapper.nodesById);
			Assert.StartsWith(StringTable.GetString79(), output.ToString());
		}
	}
}
