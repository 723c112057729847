/*
 * Typed view of a staff record: each property maps one string key of the inherited
 * PropertiesTable, named to match the columns LoadFromDatabase copies in. ToString(format) picks
 * among several display forms and falls back to Medic_Name.
 */
using System.ComponentModel;
namespace MsmInterface
{
	public class Medic_Base:ShiftObject
	{
		public string Username
		{
			get
			{
				return PropertiesTable.ContainsKey("Username") ? PropertiesTable["Username"] as string : null;
			}
			set
			{
				PropertiesTable["Username"] = value;
			}
		}
		public string Medic_Name
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Name") ? PropertiesTable["Medic_Name"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Name"] = value;
			}
		}
		/// <summary>
		/// Browsable(false) only hides Password from designers and property grids; code can still
		/// read and write it.
		/// </summary>
		[Browsable(false)]
		public string Password
		{
			get
			{
				return PropertiesTable.ContainsKey("Password") ? PropertiesTable["Password"] as string : null;
			}
			set
			{
				PropertiesTable["Password"] = value;
			}
		}
		/// <summary>
		/// OndutyCheckService queries by this id, and ShiftInfo's Creator, Modifier and Auditor
		/// setters store it.
		/// </summary>
		public string Medic_Id
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Id") ? PropertiesTable["Medic_Id"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Id"] = value;
			}
		}
		public string Medic_Degree
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Degree") ? PropertiesTable["Medic_Degree"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Degree"] = value;
			}
		}
		public string Medic_Office
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Office") ? PropertiesTable["Medic_Office"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Office"] = value;
			}
		}
		public string Medic_Division
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Division") ? PropertiesTable["Medic_Division"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Division"] = value;
			}
		}
		public string Medic_Group
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Group") ? PropertiesTable["Medic_Group"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Group"] = value;
			}
		}
		public string Medic_Department
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Department") ? PropertiesTable["Medic_Department"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Department"] = value;
			}
		}
		public string Medic_Confine
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Confine") ? PropertiesTable["Medic_Confine"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Confine"] = value;
			}
		}
		public override string ToString()
		{
			return this.Medic_Name ;
		}
		public virtual string ToString(string format)
		{
			switch(format)
			{
				case "full":
					return "用户名:"+this.Medic_Name+"\n职称:"+this.Medic_Degree+"\n所属大科室:"+this.Medic_Division+"\n所属病区:"+this.Medic_Group;
				case "with_degree":
					return this.Medic_Name + "[" + this.Medic_Degree + "]";
				case "keyValue":
					// With Medic_Name "A" and Medic_Id "007" this gives "A: 007". The two cases
					// below prefix that with the division or ward and a bracketed tag.
					return this.Medic_Name + ": " +this.Medic_Id;
				case "keyDivisionValue":
					return this.Medic_Division + "[大科室]-" + this.Medic_Name + ": " +this.Medic_Id;
				case "keyGroupValue":
					return this.Medic_Group + "[病区]-"+this.Medic_Name + ": " + this.Medic_Id;
				default:
					// A null or unknown format ends here, returning Medic_Name.
					return this.ToString();
			}
		}

	}
}
