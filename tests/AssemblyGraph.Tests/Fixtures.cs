using System;

// Small classes that the tests analyse from this test assembly's own file.
namespace AssemblyGraph.Tests.Fixtures
{
	public interface IShape
	{
		double Area();
	}

	public class Box<T>
	{
	}

	public abstract class Shape : IShape
	{
		public abstract double Area();
	}

	public class Square : Shape
	{
		public double Side;

		/// <summary>
		/// A closed generic field type yields an instantiation node separate from the open Box
		/// type.
		/// </summary>
		public Box<Square> Boxed;

		public int Size { get; set; }

		public event EventHandler Changed;

		public override double Area()
		{
			return Side * Side;
		}

		public double Twice(Box<Square> other)
		{
			// The local of type Square gives Twice a reference to its own declaring type.
			Square local = this;
			// Two calls to the same method, which the tests expect to fold into one edge with a
			// count of 2.
			return local.Side + Step(1) + Step(2);
		}

		public void Raise()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		public int Grade(object o, int n)
		{
			switch (n)
			{
				case 0: return 10;
				case 1: return 20;
				case 2: return 30;
			}
			if (n < 0)
				throw new ArgumentException();
			return ((string)o).Length;
		}

		public long Scan(int n)
		{
			// A 64-bit constant needs ldc.i8 with an eight-byte operand, which the reader must
			// step over whole.
			long total = 0x1122334455667788L;
			switch (n)
			{
				case 0: total += 1; break;
				case 1: total += 2; break;
				case 2: total += 3; break;
			}
			// The long block below makes the jump over it too far for the short branch form.
			if (n > 5)
			{
				total += Step(1); total += Step(2); total += Step(3); total += Step(4); total += Step(5);
				total += Step(6); total += Step(7); total += Step(8); total += Step(9); total += Step(10);
				total += Step(11); total += Step(12); total += Step(13); total += Step(14); total += Step(15);
				total += Step(16); total += Step(17); total += Step(18); total += Step(19); total += Step(20);
			}
			return total + (long)Math.Abs(n);
		}

		static long Step(long x)
		{
			return x * 2L;
		}
	}
}
