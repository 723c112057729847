/*
 * Checks whether a staff member has shifts at a given moment. The core GetShiftInfos runs the
 * GetShiftInfoIdentities SqlCommand with the employee's Medic_Id and the time as yyyy-MM-dd
 * HH:mm:ss, then resolves each returned identity through DataService.GetShiftObject. Overloads
 * taking an id first load the Medic_Base, and those without a time use DataService.GetServerTime.
 * IsOnDuty treats a non-null result as on duty.
 */
using System;
using System.Collections;
using System.Data;
namespace MsmInterface
{
	public class OndutyCheckService
	{
		public static ShiftInfo[] GetShiftInfos ( Medic_Base employee, DateTime time)
		{
			DataSet ds = DataService.RunXmlSql("GetShiftInfoIdentities", employee.Medic_Id, time.ToString("yyyy-MM-dd HH:mm:ss")) as DataSet;
			if(ds != null)
			{
				ArrayList list = null;
				// Only column 0 of each row is used as the identity, and rows whose shift fails to
				// load are skipped.
				foreach(DataRow row in ds.Tables[0].Rows)
				{
					ShiftInfo si =  DataService.GetShiftObject(typeof(ShiftInfo), row[0].ToString()) as ShiftInfo;
					if(si != null)
					{
						if(list == null)
							list = new ArrayList();
						list.Add(si);
					}
				}
				// The result is null, never an empty array, when the query fails or no shift
				// loads; IsOnDuty relies on that.
				if(list != null)
				{
					ShiftInfo[] infos = new ShiftInfo[list.Count];
					for(int i = 0 ; i< list.Count ; i++)
						infos[i] = (ShiftInfo)list[i];
					return infos;
				}
			}
			return null;
		}
		public static ShiftInfo[] GetShiftInfos(string employeeId, DateTime time)
		{
			Medic_Base mb = DataService.GetShiftObject(typeof(Medic_Base), employeeId) as Medic_Base;
			if(mb != null)
				return GetShiftInfos(mb, time);
			else
				return null;
		}
		public static ShiftInfo[] GetShiftInfos(Medic_Base employee)
		{
			return GetShiftInfos(employee , DataService.GetServerTime());
		}
		public static ShiftInfo[] GetShiftInfos(string employeeId)
		{
			return GetShiftInfos(employeeId, DataService.GetServerTime());
		}

		public static bool IsOnDuty(Medic_Base employee, DateTime time)
		{
			return GetShiftInfos(employee, time) != null ;
		}
		public static bool IsOnDuty(string employeeId, DateTime time)
		{
			// An unknown employee id yields false, not an exception.
			Medic_Base mb = DataService.GetShiftObject(typeof(Medic_Base), employeeId) as Medic_Base;
			if(mb != null)
				return IsOnDuty(mb , time);
			else
				return false;
		}
		public static bool IsOnDuty(Medic_Base employee)
		{
			return GetShiftInfos(employee) != null;
		}
		public static bool IsOnDuty(string employeeId)
		{
			return GetShiftInfos(employeeId) != null;
		}
		
		
		public static bool IsOnDutyDoctor(string doctorName, ref string[] doctorList)
		{
			// Uses the local clock, not the server time the overloads without a time use;
			// doctorName is treated as an employee id.
			ShiftInfo[] shifts = GetShiftInfos(doctorName, DateTime.Now);
			if(shifts != null)
			{
				ArrayList lst = new ArrayList();
				doctorList = new string[shifts.Length];
				for(int i = 0; i < shifts.Length ; i++)
				{
					// Collects distinct divisions in first-seen order. MedicDivision reads blank
					// values as null, so null can appear once.
					if(!lst.Contains(shifts[i].MedicDivision))
						lst.Add(shifts[i].MedicDivision); 
				}
				doctorList = new string[lst.Count];
				for(int i= 0; i < lst.Count ; i++)
					doctorList[i]  =(string)lst[i];
				return true;
			}
			// doctorList is left unchanged when the result is false.
			return false;
		}
		public static bool IsOnDutyDoctor(string doctorName, DateTime time, ref string[] doctorList)
		{
			ShiftInfo[] shifts = GetShiftInfos(doctorName, time);
			if(shifts != null)
			{
				ArrayList lst = new ArrayList();
				doctorList = new string[shifts.Length];
				for(int i = 0; i < shifts.Length ; i++)
				{
					if(!lst.Contains(shifts[i].MedicDivision))
						lst.Add(shifts[i].MedicDivision); 
				}
				doctorList = new string[lst.Count];
				for(int i= 0; i < lst.Count ; i++)
					doctorList[i]  =(string)lst[i];
				return true;
			}
			return false;
		}
	
	}
}
