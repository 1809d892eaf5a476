using System;

namespace AssemblyGraph
{
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			// The analysis's return value becomes the process exit code, so callers and scripts
			// see it unchanged.
			return DependencyMapper.RunCommandLine(args);
		}
	}
}
