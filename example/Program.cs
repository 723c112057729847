/*
 * Prints a doctor's details, whether the doctor is on duty at a given moment with the divisions
 * covered, and each of the doctor's shifts. Main stops with exit code 1 when no Medic_Id is given
 * or when applying Schema.sql returns -1. The moment comes from the second argument or else from
 * the database clock. DataService.LastError is printed after the lookup and after the duty check,
 * so a failed query shows up beside the normal output.
 */
using System;
using System.Globalization;
using System.IO;
using MsmInterface;
namespace Example
{
	/// <summary>
	/// Tells whether a doctor is on duty: Example Medic_Id ["yyyy-MM-dd HH:mm:ss"]
	/// </summary>
	public class Program
	{
		public static int Main(string[] args)
		{
			if(args.Length == 0)
			{
				Console.WriteLine("usage: Example <Medic_Id> [\"yyyy-MM-dd HH:mm:ss\"]  (without a time, the database's time)");
				return 1;
			}
			if(DataService.RunNonQuerySql(File.ReadAllText(AppContext.BaseDirectory + "Schema.sql")) == -1)
			{
				Console.WriteLine(DataService.LastError);
				return 1;
			}
			string id = args[0];
			// ParseExact accepts only this exact pattern in invariant culture: a one-digit hour
			// such as 9:00:00 throws FormatException.
			DateTime time = args.Length > 1 ? DateTime.ParseExact(args[1], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : DataService.GetServerTime();
			Medic_Base doctor = DataService.GetShiftObject(typeof(Medic_Base), id) as Medic_Base;
			if(DataService.LastError != null)
				Console.WriteLine(DataService.LastError);
			Console.WriteLine(doctor == null ? "No doctor has Medic_Id " + id : doctor.ToString("full"));
			string[] divisions = null;
			string at = time.ToString("yyyy-MM-dd HH:mm:ss");
			// Divisions is read only when the check returns true; the tests show it left null
			// otherwise.
			if(OndutyCheckService.IsOnDutyDoctor(id, time, ref divisions))
				Console.WriteLine("On duty at " + at + ", divisions: " + string.Join(", ", divisions));
			else
				Console.WriteLine("Not on duty at " + at);
			if(DataService.LastError != null)
				Console.WriteLine(DataService.LastError);
			ShiftInfo[] shifts = OndutyCheckService.GetShiftInfos(id, time);
			// GetShiftInfos returns null rather than an empty array when no shift matches, hence
			// the check.
			if(shifts != null)
				foreach(ShiftInfo shift in shifts)
					Console.WriteLine("\n" + shift.ToString("full"));
			return 0;
		}
	}
}
