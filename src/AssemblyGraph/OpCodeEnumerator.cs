/*
 * Turns a method's IL byte array into a lazily produced sequence of Instruction objects. A static
 * constructor fills two 256-slot opcode tables once. ReadInstruction then looks up a one-byte
 * opcode, or, after a 254 prefix byte, a second byte in the two-byte table, and consumes that
 * opcode's operand according to its OperandType. Branch, switch, field, type and method
 * instructions get subclasses that keep their operand; other operands are read only to move past
 * them.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using System.Collections.Generic;

namespace AssemblyGraph
{
	/// <summary>
	/// Used for opcodes whose OperandType is InlineNone, which have no bytes after the opcode.
	/// </summary>
	internal class NoOperandInstruction : Instruction { public NoOperandInstruction(MethodBase methodBase, int offset, OpCode opCode) : base(methodBase, offset, opCode)
	{
	} }

	internal class Instruction
	{
		public MethodBase Method;

		/// <summary>
		/// Byte offset of the instruction's first opcode byte within the method's IL array, taken
		/// before any byte is read.
		/// </summary>
		public int Offset;

		public OpCode OpCode;

		public Instruction(MethodBase methodBase, int offset, OpCode opCode)
		{
			this.Method = methodBase;
			this.Offset = offset;
			this.OpCode = opCode;
		}
	}

	internal class ShortBranchInstruction : Instruction
	{
		/// <summary>
		/// Raw signed one-byte displacement as it appears in the IL, not converted to an absolute
		/// offset.
		/// </summary>
		public sbyte Target;

		public ShortBranchInstruction(MethodBase methodBase, int offset, OpCode opCode, sbyte value) : base(methodBase, offset, opCode)
		{
			this.Target = value;
		}
	}

	internal class BranchInstruction : Instruction
	{
		public int Target;

		public BranchInstruction(MethodBase methodBase, int offset, OpCode opCode, int value) : base(methodBase, offset, opCode)
		{
			this.Target = value;
		}
	}

	internal class IntOperandInstruction : Instruction
	{
		/// <summary>
		/// Holds the four-byte operand for field, type and method instructions, or a widened ushort
		/// for ShortOperandInstruction.
		/// </summary>
		public int Token;

		public IntOperandInstruction(MethodBase methodBase, int offset, OpCode opCode, int value) : base(methodBase, offset, opCode)
		{
			this.Token = value;
		}
	}

	internal class ConstantInstruction : Instruction { public ConstantInstruction(MethodBase methodBase, int offset, OpCode opCode, object value) : base(methodBase, offset, opCode)
	{
	} }

	internal class ShortOperandInstruction : IntOperandInstruction { public ShortOperandInstruction(MethodBase methodBase, int offset, OpCode opCode, ushort value) : base(methodBase, offset, opCode, value)
	{
	} }

	internal class FieldInstruction : IntOperandInstruction { public FieldInstruction(MethodBase methodBase, int offset, OpCode opCode, int value) : base(methodBase, offset, opCode, value)
	{
	} }

	internal class TypeInstruction : IntOperandInstruction { public TypeInstruction(MethodBase methodBase, int offset, OpCode opCode, int value) : base(methodBase, offset, opCode, value)
	{
	} }

	internal class MethodInstruction : IntOperandInstruction { public MethodInstruction(MethodBase methodBase, int offset, OpCode opCode, int value) : base(methodBase, offset, opCode, value)
	{
	} }

	internal class IlReader : IEnumerable, IEnumerable<Instruction>
	{
		private byte[] code;

		private int position;

		private MethodBase method;

		/// <summary>
		/// Indexed by the single opcode byte; slots for bytes that no opcode uses stay at their
		/// default value.
		/// </summary>
		private static OpCode[] oneByteOpCodes;

		/// <summary>
		/// Indexed by the second byte of opcodes that start with the 254 prefix.
		/// </summary>
		private static OpCode[] twoByteOpCodes;

		static IlReader()
		{
			IlReader.oneByteOpCodes = new OpCode[256];
			IlReader.twoByteOpCodes = new OpCode[256];
			// Reflection over the public static fields of OpCodes collects the opcode set, and
			// each value is cast to OpCode.
			foreach (FieldInfo field in typeof(OpCodes).GetFields(BindingFlags.Static | BindingFlags.Public))
			{
				OpCode opCode = (OpCode)field.GetValue(null);
				// OpCode.Value is a short, so two-byte opcodes are negative. The ushort cast makes
				// 0xFE01, for example, read as 65025, which fails the < 256 test, matches 0xFE00
				// under the 0xFF00 mask, and is stored at index 0x01.
				ushort value = (ushort)opCode.Value;
				if (value < 256)
				{
					IlReader.oneByteOpCodes[value] = opCode;
				}
				else if ((value & 65280) == 65024)
				{
					IlReader.twoByteOpCodes[value & 255] = opCode;
				}
			}
		}

		public IlReader(MethodBase methodBase)
		{
			this.method = methodBase;
			// GetMethodBody returns null for methods without IL, such as abstract ones, and any
			// exception it throws is swallowed. Both cases leave an empty code array, so
			// enumeration yields nothing.
			MethodBody methodBody = null;
			try
			{
				methodBody = this.method.GetMethodBody();
			}
			catch (Exception)
			{
			}
			this.code = (methodBody == null) ? (new byte[0]) : (methodBody.GetILAsByteArray());
			this.position = 0;
		}

		public IEnumerator<Instruction> GetEnumerator()
		{
			// Each ReadInstruction call must consume exactly one whole instruction, operands
			// included, or the next opcode byte is read from the middle of an operand.
			// Each pass keeps its own position, so a pass that stops early or overlaps another
			// leaves the next one at the start.
			int next = 0;
			while (next < this.code.Length)
			{
				this.position = next;
				Instruction instruction = this.ReadInstruction();
				next = this.position;
				yield return instruction;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Reads at this.position and leaves it just past the operand, which GetEnumerator relies
		/// on to find the next instruction.
		/// </summary>
		private Instruction ReadInstruction()
		{
			int offset = this.position;
			OpCode opCode = OpCodes.Nop;
			int token = 0;
			byte opByte = this.ReadByte();
			// Byte 254 only marks a two-byte opcode; the table lookup uses the byte that follows
			// it.
			if (opByte != 254)
			{
				opCode = IlReader.oneByteOpCodes[opByte];
			}
			else
			{
				opByte = this.ReadByte();
				opCode = IlReader.twoByteOpCodes[opByte];
			}
			switch (opCode.OperandType)
			{
			case OperandType.InlineNone:
			{
				return new NoOperandInstruction(this.method, offset, opCode);
			}
			case OperandType.ShortInlineBrTarget:
			{
				sbyte shortTarget = this.ReadSByte();
				return new ShortBranchInstruction(this.method, offset, opCode, shortTarget);
			}
			case OperandType.InlineBrTarget:
			{
				int target = this.ReadInt32();
				return new BranchInstruction(this.method, offset, opCode, target);
			}
			case OperandType.ShortInlineI:
			{
				byte byteValue = this.ReadByte();
				return new ConstantInstruction(this.method, offset, opCode, byteValue);
			}
			case OperandType.InlineI:
			{
				int intValue = this.ReadInt32();
				return new ConstantInstruction(this.method, offset, opCode, intValue);
			}
			case OperandType.InlineI8:
			{
				long longValue = this.ReadInt64();
				return new ConstantInstruction(this.method, offset, opCode, longValue);
			}
			case OperandType.ShortInlineR:
			{
				float floatValue = this.ReadSingle();
				return new ConstantInstruction(this.method, offset, opCode, floatValue);
			}
			case OperandType.InlineR:
			{
				double doubleValue = this.ReadDouble();
				return new ConstantInstruction(this.method, offset, opCode, doubleValue);
			}
			// Local and argument indices are read only to step past them; the instruction keeps no
			// operand.
			case OperandType.ShortInlineVar:
			{
				this.ReadByte();
				return new Instruction(this.method, offset, opCode);
			}
			case OperandType.InlineVar:
			{
				this.ReadUInt16();
				return new Instruction(this.method, offset, opCode);
			}
			// String, signature and token operands are consumed but dropped; only field, type and
			// method tokens survive in the returned instruction.
			case OperandType.InlineString:
			{
				token = this.ReadInt32();
				return new Instruction(this.method, offset, opCode);
			}
			case OperandType.InlineSig:
			{
				token = this.ReadInt32();
				return new Instruction(this.method, offset, opCode);
			}
			case OperandType.InlineField:
			{
				token = this.ReadInt32();
				return new FieldInstruction(this.method, offset, opCode, token);
			}
			case OperandType.InlineType:
			{
				token = this.ReadInt32();
				return new TypeInstruction(this.method, offset, opCode, token);
			}
			case OperandType.InlineTok:
			{
				token = this.ReadInt32();
				return new Instruction(this.method, offset, opCode);
			}
			case OperandType.InlineMethod:
			{
				token = this.ReadInt32();
				return new MethodInstruction(this.method, offset, opCode, token);
			}
			case OperandType.InlineSwitch:
			{
				// The operand is a count followed by that many int32 targets, so a count of 3
				// spans 4 + 3 × 4 = 16 bytes.
				int count = this.ReadInt32();
				int[] targets = new int[count];
				for (int i = 0; i < count; i++)
				{
					targets[i] = this.ReadInt32();
				}
				return new SwitchInstruction(this.method, offset, opCode, targets);
			}
			default:
			{
				// Reached for operand types with no case above; the message ends with the operand
				// type's name.
				throw new BadImageFormatException(StringTable.GetString0() + opCode.OperandType);
			}
			}
		}

		/// <summary>
		/// Reading past the end of code throws IndexOutOfRangeException, so truncated IL stops
		/// enumeration with that exception.
		/// </summary>
		private byte ReadByte()
		{
			return this.code[this.position++];
		}

		private sbyte ReadSByte()
		{
			return (sbyte)this.ReadByte();
		}

		/// <summary>
		/// Each multi-byte read advances position first, then decodes the bytes just skipped. From
		/// position 10, for example, ReadUInt16 moves to 12 and decodes bytes 10 and 11.
		/// </summary>
		private ushort ReadUInt16()
		{
			this.position += 2;
			return BitConverter.ToUInt16(this.code, this.position - 2);
		}

		private uint ReadUInt32()
		{
			this.position += 4;
			return BitConverter.ToUInt32(this.code, this.position - 4);
		}

		private ulong ReadUInt64()
		{
			this.position += 8;
			return BitConverter.ToUInt64(this.code, this.position - 8);
		}

		private int ReadInt32()
		{
			this.position += 4;
			return BitConverter.ToInt32(this.code, this.position - 4);
		}

		private long ReadInt64()
		{
			this.position += 8;
			return BitConverter.ToInt64(this.code, this.position - 8);
		}

		private float ReadSingle()
		{
			this.position += 4;
			return BitConverter.ToSingle(this.code, this.position - 4);
		}

		private double ReadDouble()
		{
			this.position += 8;
			return BitConverter.ToDouble(this.code, this.position - 8);
		}
	}

	internal class SwitchInstruction : Instruction
	{
		/// <summary>
		/// Raw int32 values in the order they appear in the operand, one per switch case.
		/// </summary>
		public int[] Targets;

		public SwitchInstruction(MethodBase methodBase, int offset, OpCode opCode, int[] value) : base(methodBase, offset, opCode)
		{
			this.Targets = value;
		}
	}
}
