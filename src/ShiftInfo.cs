/*
 * Typed view of a shift record over the inherited string PropertiesTable. Date and time properties
 * parse their stored text, fall back to DateTime.Now when it is missing or unparsable, and are
 * written back as yyyy-MM-dd HH:mm:ss. Flags parse with Convert.ToBoolean and default to false.
 * Employees, Creator, Modifier, Auditor and Group store identities and resolve them on each read
 * through DataService.GetShiftObject, so a read can query the database.
 */
using System;
using System.Collections;

namespace MsmInterface
{
	public class ShiftInfo:ShiftObject
	{
		public string Name
		{
			get
			{
				return PropertiesTable.ContainsKey("Name") ? PropertiesTable["Name"] as string : null;
			}
			set
			{
				PropertiesTable["Name"] = value;
			}
		}
		public DateTime Date
		{
			get
			{
				if(PropertiesTable.ContainsKey("Date"))
					try{
						// The indexer returns null for empty text, and the ArgumentNullException
						// from Parse is caught, so empty text also yields DateTime.Now.
						return DateTime.Parse(this["Date"]);
					}
					catch{}
				// Now is taken per read, so two reads of a missing value differ.
				return DateTime.Now;
			}
			set
			{
				PropertiesTable["Date"] = value.ToString("yyyy-MM-dd HH:mm:ss") ; 
			}
		}
		public DateTime StartTime
		{
			get
			{
				if(PropertiesTable.ContainsKey("StartTime") )
					try{
						return DateTime.Parse(this["StartTime"]) ;
					}
					catch{}
				return DateTime.Now ;
			}
			set
			{
				PropertiesTable["StartTime"] = value.ToString("yyyy-MM-dd HH:mm:ss") ; 
			}
		}
		public DateTime EndTime
		{
			get
			{
				if(PropertiesTable.ContainsKey("EndTime") )
					try{
						return DateTime.Parse( this["EndTime"]) ;
					}
					catch{}
				return DateTime.Now ;
			}
			set
			{
				this["EndTime"] = value.ToString("yyyy-MM-dd HH:mm:ss") ; 
			}
		}
		public DateTime BeginTime
		{
			get
			{
				if(PropertiesTable.ContainsKey("BeginTime") )
					try{
						return DateTime.Parse(this["BeginTime"]) ;
					}
					catch{}
				return DateTime.Now;
			}
			set
			{
				PropertiesTable["BeginTime"] = value.ToString("yyyy-MM-dd HH:mm:ss") ; 
			}
		}
		public DateTime OverTime
		{
			get
			{
				if(PropertiesTable.ContainsKey("OverTime") )
					try{
						return DateTime.Parse(this["OverTime"]) ;
					}
					catch{}
				return DateTime.Now;
			}
			set
			{
				PropertiesTable["OverTime"] = value.ToString("yyyy-MM-dd HH:mm:ss") ; 
			}
		}
		public bool IsLeave
		{
			get
			{
				if(PropertiesTable.ContainsKey("IsLeave") )
					try{
						// Accepts True or False in any case; other text throws, is caught, and
						// gives false.
						return Convert.ToBoolean(PropertiesTable["IsLeave"]) ;
					}
					catch{}
				return false;
			}
			set
			{
				// Stores "True" or "False", which the getter parses back.
				PropertiesTable["IsLeave"] = value.ToString();
			}
		}
		public string Description
		{
			get
			{
				return this["Description"] ;
			}
			set
			{
				PropertiesTable["Description"] = value ;
			}
		}
		public int NeededEmployeeCount
		{
			get
			{
				// A missing or empty value means 1. Non-numeric text throws FormatException, since
				// nothing catches it.
				if(this["NeededEmployeeCount"] == string.Empty || this["NeededEmployeeCount"] == null)
					return 1;
				else
					return Convert.ToInt32(this["NeededEmployeeCount"]) ;
			}
		}
		public bool IsAuthorized
		{
			get
			{
				if(PropertiesTable.ContainsKey("IsAuthorized"))
					try{
						return Convert.ToBoolean(PropertiesTable["IsAuthorized"]);
					}catch{
						return false;
					}
				return false;
			}
			set
			{
				PropertiesTable["IsAuthorized"] = value.ToString();
			}
		}
		public ArrayList Employees
		{
			get
			{
				ArrayList list = new ArrayList();
				if(this["EmployeeIds"] != null)
				{
					Medic_Base employee = null;
					// Splitting "[12, 15]" gives "", "12", "", "15", ""; pieces that load no
					// Medic_Base are dropped.
					foreach(string identity in this["EmployeeIds"].Split('[', ']', ',', ' ', '|'))
						if( (employee = DataService.GetShiftObject(typeof(Medic_Base), identity) as Medic_Base ) != null )
							list.Add(employee);
				}
				return list;
			}
			set
			{
				// Writes the form the getter parses: identities 12 and 15 give "[12, 15]", and an
				// empty list gives "[]".
				string employeesString = "[";
				foreach(Medic_Base employee in value)
					employeesString += employee.Identity+ ", " ;
				if(employeesString.Length > 2)
					employeesString = employeesString.Remove(employeesString.Length-2, 2);
				employeesString += "]";
				this["EmployeeIds"] = employeesString;
			}
		}
		public Medic_Base Creator
		{
			get
			{
				return (this["CreatorId"] == null ? null : DataService.GetShiftObject(typeof(Medic_Base), this["CreatorId"]) as Medic_Base);
			}
			set
			{
				// Stores Medic_Id while the getter resolves it as an identity, so a round trip
				// needs Medic_Id to be the configured identity column. A null value stores an
				// empty string, which reads back as null.
				this["CreatorId"] = (value == null ? string.Empty : value.Medic_Id);
			}
		}
		public Medic_Base Modifier
		{
			get
			{
				return (this["ModifierId"] == null ? null : DataService.GetShiftObject(typeof(Medic_Base), this["ModifierId"]) as Medic_Base);
			}
			set
			{
				this["ModifierId"] = (value == null ? string.Empty : value.Medic_Id);
			}
		}
		public Medic_Base Auditor
		{
			get
			{
				return (this["AuditorId"] == null ? null : DataService.GetShiftObject(typeof(Medic_Base), this["AuditorId"]) as Medic_Base);
			}
			set
			{
				this["AuditorId"] = (value == null ? string.Empty : value.Medic_Id);
			}
		}
		public string History
		{
			get
			{
				return this["History"];
			}
			set
			{
				PropertiesTable["History"] =  value;
			}
		}
		public string MedicDivision
		{
			get
			{
				// Blank or whitespace text reads as null, whereas MedicGroup below treats only
				// empty text as null.
				return (this["MedicDivision"] != null && this["MedicDivision"].Trim().Length != 0)? this["MedicDivision"] : null ;
			}
			set
			{
				this["MedicDivision"] = value;
			}
		}
		public string MedicGroup
		{
			get
			{
				return (this["MedicGroup"] != null && this["MedicGroup"].Length != 0)? this["MedicGroup"] : null ;
			}
			set
			{
				this["MedicGroup"] = value;
			}
		}
		public MedicGroup Group
		{
			get
			{
				return (this["Group"] != null && this["Group"].Length != 0) ? DataService.GetShiftObject(typeof(MedicGroup), this["Group"]) as MedicGroup : null ;
			}
			set
			{
				// A null value throws NullReferenceException.
				this["Group"] = value.Identity ;
			}

		}
		public string[] Groups
		{
			get
			{
				ArrayList list = new ArrayList();
				// MedicGroup comes first, then the linked group's Medic_Groups split on spaces,
				// commas and pipes; "A, B" adds "A", "" and "B".
				if(this.MedicGroup != null)
					list.Add(this.MedicGroup);
				MedicGroup group = this.Group;
				if(group != null)
					list.AddRange(group.Medic_Groups.Split(' ', ',', '|'));
				return (string[])list.ToArray(typeof(string));
			}
		}
		public override string ToString()
		{
			string str = string.Empty;
			// Each call resolves every employee through GetShiftObject.
			foreach(Medic_Base employee in this.Employees)
				str+= employee.Medic_Name +", ";
			if(str != string.Empty)
				str = str.Remove(str.Length - 2 , 2);
			str = this.Name + ": " + str ;
			return str;
		}
		public virtual string ToString(string format)
		{
			switch(format)
			{
				case "name":
					return this.Name ;
				case "employees":
					string str = string.Empty;
					foreach(Medic_Base employee in this.Employees)
						str+= employee.Medic_Name +", ";	
					if(str != string.Empty)
						str = str.Remove(str.Length - 2 , 2);
					return str ;
				case "full":
					// The group line shows Group when set, otherwise MedicDivision and MedicGroup
					// joined by a comma; the actual times are replaced by a leave note when
					// IsLeave is true.
					return   "班次名称: " + this.Name + 
						"\n班次所属大科室病区或医疗组: " + ((this["Group"] != null && this["Group"] != string.Empty)? this["Group"] : (this["MedicDivision"] + ", " + this["MedicGroup"]))+
						"\n要求上班时间: " + this.StartTime + 
						"\n可以下班时间: " + this.EndTime + 
						(!this.IsLeave ? ( "\n实际上班时间: " + this.BeginTime + "\n实际下班时间: " + this.OverTime ): "\n已经请假") + 
						"\n需要人数: " + this.NeededEmployeeCount + 
						"\n排定人员: " + this.ToString("employees") + 
						"\n备注信息: " + this.Description +
						"\n创建:" + (this.Creator == null ? "未知" : this.Creator.Medic_Name) +
						"\n修改:" + (this.Modifier == null ? "未知" : this.Modifier.Medic_Name) +
						"\n审核:" + (this.Auditor== null ? "暂未" : this.Auditor.Medic_Name);
				default:
					return ToString();
			}
		}

	}
}
