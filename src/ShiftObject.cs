/*
 * Base class for records that DataService loads. Each column value lives as a string in
 * propertiesTable, keyed by column name, and the identity is the entry whose key is IdentityName.
 * LoadFromDatabase sets RelatedTable, ClassDescription and IdentityName after copying the values
 * in. Clone builds a new instance of the runtime type and copies the entries and metadata.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
namespace MsmInterface
{
	/// <summary>
	/// 班次表数据类
	/// </summary>
	public class ShiftObject:ICloneable
	{
		public string this [object key]
		{
			get
			{
				// An absent key and an empty string both read as null. The cast throws
				// InvalidCastException if a non-string value was put into PropertiesTable
				// directly.
				return (propertiesTable.ContainsKey(key) 
					? ((string)propertiesTable[key] != string.Empty 
						? propertiesTable[key] as string 
						: null)
					: null);
			}
			set
			{
				propertiesTable[key] = value ;
			}
		}
		private string identityName ;
		private string relatedTable ;
		private string description ;
		private Hashtable propertiesTable ;
		private XmlNode wholeInfoNode ;

		[Browsable(false)]
		public string IdentityName
		{
			get
			{
				return identityName ;
			}
			set
			{
				identityName = value ;
			}
		}
		[Browsable(false)]
		public string Identity
		{
			get
			{
				// Null until IdentityName is set; the setter needs IdentityName non-null, since
				// Hashtable rejects a null key.
				return identityName == null ? null : this[identityName] ;
			}
			set
			{
				propertiesTable[identityName] = value ;
			}
		}
		[Browsable(false)]
		public string RelatedTable
		{
			get
			{
				return relatedTable ;
			}
			set
			{
				relatedTable = value ;
			}
		}
		[Browsable(false)]
		public string ClassDescription
		{
			get
			{
				return description ;
			}
			set
			{
				description = value ;
			}
		}
		[Browsable(false)]
		public Hashtable PropertiesTable
		{
			get
			{
				return propertiesTable ;
			}
			set
			{
				propertiesTable = value ;
			}
		}
		[Browsable(false)]
		public XmlNode WholeInfoNode
		{
			get
			{
				return wholeInfoNode  ;
			}
			set
			{
				wholeInfoNode = value ;
			}
		}
		public ShiftObject()
		{
			propertiesTable = new Hashtable();
		}

		public override string ToString()
		{
			return this.GetType().Name + " : " + this.Identity;
		}
		public virtual object Clone()
		{
			// The subclass needs a public parameterless constructor. Values pass through the
			// indexer, so empty strings become null in the copy; the table is new, but
			// WholeInfoNode is shared with the original.
			ShiftObject cloned = Activator.CreateInstance( this.GetType() ) as ShiftObject ;
			foreach ( object key in this.PropertiesTable.Keys )
				cloned[key] = this[key] ;
			cloned.identityName = this.identityName ;
			cloned.relatedTable = this.relatedTable ;
			cloned.description = this.description ;
			cloned.WholeInfoNode = this.wholeInfoNode ;
			return cloned ;
		}
	}
}
