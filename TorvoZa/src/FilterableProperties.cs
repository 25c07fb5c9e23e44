/*
 * Lets a property grid show only the properties a derived class names, in the order it names them.
 * Every interface member but GetProperties hands off to TypeDescriptor with noCustomTypeDesc set
 * to true, which reads the class's own metadata instead of calling back into this descriptor.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace TorvoZa
{
	/// <summary>
	/// Exposes only the properties named by a derived class to the property grid.
	/// </summary>
	public abstract class FilterableProperties :  ICustomTypeDescriptor
	{
		#region ICustomTypeDescriptor Members
		object ICustomTypeDescriptor.GetPropertyOwner (PropertyDescriptor pd)
		{
			// The grid reads and writes property values on this object itself.
			return this;
		}

		AttributeCollection ICustomTypeDescriptor.GetAttributes ()
		{
			return TypeDescriptor.GetAttributes (this, true);
		}

		string ICustomTypeDescriptor.GetClassName ()
		{
			return TypeDescriptor.GetClassName (this, true);
		}

		string ICustomTypeDescriptor.GetComponentName ()
		{
			return TypeDescriptor.GetComponentName (this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter ()
		{
			return TypeDescriptor.GetConverter (this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent ()
		{
			return TypeDescriptor.GetDefaultEvent (this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents ()
		{
			return TypeDescriptor.GetEvents (this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents (Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents (this, attributes, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty ()
		{
			return TypeDescriptor.GetDefaultProperty (this, true);
		}

		object ICustomTypeDescriptor.GetEditor (Type t)
		{
			return TypeDescriptor.GetEditor (this, t, true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties ()
		{
			// Forwards to the filtered overload so both paths apply the same list.
			return ((ICustomTypeDescriptor) this).GetProperties (null);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties (Attribute[] attributes)
		{
			PropertyDescriptorCollection filteredProperties = new PropertyDescriptorCollection (null);
			
			if (this.VisibleProperties != null &&  this.VisibleProperties.Length > 0)
			{
				PropertyDescriptorCollection totalProperties = TypeDescriptor.
					GetProperties (this, attributes, true);
				foreach (PropertyDescriptor pd in totalProperties)
				{
					// Keeps a descriptor only if its name is in the list; listed names with no
					// matching property are ignored.
					if (Array.IndexOf (this.VisibleProperties, pd.Name) > -1)
					{
						filteredProperties.Add  (pd);
					}
				}
			}				
			else  //No filter given, show them all.
			{
				filteredProperties =  TypeDescriptor.GetProperties (this, attributes, true);
			}
			// Sort puts listed names first in array order, then the rest in default order; with
			// VisibleProperties {"Name","Length"} the grid shows Name then Length and nothing
			// else.
			return filteredProperties.Sort (this.VisibleProperties);
		}


		#endregion

		/// <summary>
		/// Derived objects override this to say which properties are visible.
		/// </summary>
		/// 
		/// <value>
		/// A string array of property names that are exposed.
		/// </value>
		protected abstract string[] VisibleProperties
		{
			get;
		}
	}
}
