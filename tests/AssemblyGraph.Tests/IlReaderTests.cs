using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using AssemblyGraph.Tests.Fixtures;
using Xunit;

namespace AssemblyGraph.Tests
{
	public class IlReaderTests
	{
		[Fact]
		public void ReadsSwitchBranchesAndLongConstantsWithoutLosingStep()
		{
			MethodInfo scan = typeof(Square).GetMethod("Scan");
			Instruction[] instructions = new IlReader(scan).ToArray();

			Assert.Contains(instructions, i => i is SwitchInstruction && ((SwitchInstruction)i).Targets.Length == 3);
			Assert.Contains(instructions, i => i is ShortBranchInstruction);
			Assert.Contains(instructions, i => i is BranchInstruction);
			Assert.Contains(instructions, i => i.OpCode == OpCodes.Ldc_I8);
			Assert.Equal(OpCodes.Ret, instructions.Last().OpCode);
			// Offsets mark where each instruction starts, so the one-byte ret sits at the body
			// length minus one.
			Assert.Equal(scan.GetMethodBody().GetILAsByteArray().Length - 1, instructions.Last().Offset);

			MethodBase step = typeof(Square).GetMethod("Step", BindingFlags.Static | BindingFlags.NonPublic);
			MethodBase abs = typeof(Math).GetMethod("Abs", new[] { typeof(int) });
			// Distinct keeps first-seen order, so Step's calls come before Math.Abs.
			Assert.Equal(new[] { step, abs }, instructions.OfType<MethodInstruction>().Select(i => scan.Module.ResolveMethod(i.Token)).Distinct());

			// A pass that stops early, or one still open, leaves the next pass at the start.
			IlReader reader = new IlReader(scan);
			// Take disposes its enumerator after a partial pass.
			reader.Take(3).ToArray();
			using (IEnumerator<Instruction> open = reader.GetEnumerator())
			{
				open.MoveNext();
				// A new enumeration while another is still open must start again from offset 0.
				Assert.Equal(instructions.Select(i => i.Offset), reader.Select(i => i.Offset));
			}
		}
	}
}
