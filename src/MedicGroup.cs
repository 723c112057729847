/*
 * Typed view of a medical group record: each property reads or writes one string key of the
 * inherited PropertiesTable, and ToString("full") adds labeled lines for degrees, contained groups
 * and description.
 */
namespace MsmInterface
{
	public class MedicGroup:ShiftObject
	{
		public string Name
		{
			get
			{
				// An absent key gives null; unlike the base indexer, an empty string is returned
				// as is.
				return PropertiesTable.ContainsKey("Name") ? PropertiesTable["Name"] as string : null;
			}
			set
			{
				PropertiesTable["Name"] = value;
			}
		}
		public string Medic_Degrees
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Degrees") ? PropertiesTable["Medic_Degrees"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Degrees"] = value;
			}
		}
		public string Medic_Groups
		{
			get
			{
				return PropertiesTable.ContainsKey("Medic_Groups") ? PropertiesTable["Medic_Groups"] as string : null;
			}
			set
			{
				PropertiesTable["Medic_Groups"] = value;
			}
		}
		public string Description
		{
			get
			{
				return PropertiesTable.ContainsKey("Description") ? PropertiesTable["Description"] as string : null;
			}
			set
			{
				PropertiesTable["Description"] = value;
			}
		}
		public override string ToString()
		{
			return this.Name ;
		}
		public virtual string ToString(string format)
		{
			switch(format)
			{
				case "full":
					return "医疗组名称:"+this.Name+"\n所属职称:"+this.Medic_Degrees+"\n包含科室:"+this.Medic_Groups+"\n"+this.Description ;
				default:
					return this.Name ;
			}
		}
	}
}
