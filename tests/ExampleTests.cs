/*
 * Runs Example.Program.Main twice with console output captured. The first run has no arguments and
 * expects the usage line and exit code 1; the second checks chosen lines for D002 at 09:00.
 */
using System;
using System.IO;
using Xunit;
namespace MsmInterface.Tests
{
	[Collection("Msm.db")]
	public class ExampleTests
	{
		[Fact]
		public void Example_PrintsTheDoctorHisDivisionsAndShifts()
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Assert.Equal(1, Example.Program.Main(new string[0]));
				Assert.Equal(0, Example.Program.Main(new[] { "D002", "2026-12-13 09:00:00" }));
			}
			finally
			{
				// Restoring Console.Out here keeps a failing Main from leaving later tests writing
				// into the StringWriter.
				Console.SetOut(console);
			}
			// Indexes count across both runs, and the doctor's multi-line full form pushes the
			// duty line down.
			string[] lines = output.ToString().Split('\n');
			Assert.StartsWith("usage: Example <Medic_Id>", lines[0]);
			Assert.Equal("用户名:李四", lines[1]);
			Assert.Equal("On duty at 2026-12-13 09:00:00, divisions: 内科", lines[5]);
			Assert.Equal("班次名称: 早班", lines[7]);
		}
	}
}
