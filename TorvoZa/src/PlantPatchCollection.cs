/*
 * Stores PlantPatch objects in the list that CollectionBase owns, with typed wrappers for
 * indexing, adding, finding and removing; the overridden hooks reject any item whose runtime type
 * is not exactly PlantPatch.
 */
using System;
using System.Collections;

namespace TorvoZa
{
	/// <summary>
	/// Typed collection of PlantPatch objects.
	/// </summary>
	public class PlantPatchCollection : System.Collections.CollectionBase
	{
		public PlantPatch this [int index]
		{
			get {return (PlantPatch) List [index];}
			set {List [index] = value;}
		}

		public int Add (PlantPatch value)
		{			
			return List.Add (value);
		}

		public int IndexOf (PlantPatch value)
		{
			return List.IndexOf (value);
		}
		
		public void Insert (int index, PlantPatch value)
		{
			List.Insert (index, value);
		}

		public void Remove (PlantPatch value)
		{
			List.Remove (value);
		}

		public bool Contains (PlantPatch value)
		{
			return List.Contains (value);
		}

		protected override void OnInsert (int index, Object value)
		{
			// CollectionBase runs OnValidate before this hook on each Add or Insert; subclasses
			// fail the exact type test, and a null item throws from GetType.
			if (value.GetType () != System.Type.GetType ("TorvoZa.PlantPatch"))
				throw new ArgumentException ("value must be of type PlantPatch.", "value");
		}

		protected override void OnRemove (int index, Object value)
		{
			if (value.GetType () != System.Type.GetType ("TorvoZa.PlantPatch"))
				throw new ArgumentException ("value must be of type PlantPatch.", "value");
		}

		/// <summary>
		/// Replacing by index runs OnValidate and then this check on the new value; the old value
		/// is not examined.
		/// </summary>
		protected override void OnSet (int index, Object oldValue, Object newValue)
		{
			if (newValue.GetType () != System.Type.GetType ("TorvoZa.PlantPatch"))
				throw new ArgumentException ("newValue must be of type PlantPatch.", "newValue");
		}

		protected override void OnValidate (Object value) 
		{
			if (value.GetType () != System.Type.GetType ("TorvoZa.PlantPatch"))
				throw new ArgumentException ("value must be of type PlantPatch.");
		}
	}
}
