/*
 * Stores CurrentYearGrowth objects in the list that CollectionBase owns, with typed wrappers for
 * indexing, adding, finding and removing. Every route into that list runs the overridden hooks
 * below, which reject any item whose runtime type is not exactly CurrentYearGrowth.
 */
using System;

namespace TorvoZa
{
	/// <summary>
	/// Typed collection of CurrentYearGrowth objects.
	/// </summary>
	public class CurrentYearGrowthCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// The getter casts back from object; the hooks keep anything but CurrentYearGrowth out of
		/// the list, so the cast holds.
		/// </summary>
		public CurrentYearGrowth this [int index]
		{
			get {return (CurrentYearGrowth) List [index];}
			set {List [index] = value;}
		}

		public int Add (CurrentYearGrowth value)
		{			
			return List.Add (value);
		}

		public int IndexOf (CurrentYearGrowth value)
		{
			return List.IndexOf (value);
		}
		
		public void Insert (int index, CurrentYearGrowth value)
		{
			List.Insert (index, value);
		}

		public void Remove (CurrentYearGrowth value)
		{
			List.Remove (value);
		}

		public bool Contains (CurrentYearGrowth value)
		{
			return List.Contains (value);
		}

		protected override void OnInsert (int index, Object value)
		{
			// CollectionBase runs OnValidate and then this hook on each Add or Insert; the exact
			// type test also rejects subclasses, and a null item throws from GetType.
			if (value.GetType () != System.Type.GetType ("TorvoZa.CurrentYearGrowth"))
				throw new ArgumentException ("value must be of type CurrentYearGrowth.", "value");
		}

		protected override void OnRemove (int index, Object value)
		{
			if (value.GetType () != System.Type.GetType ("TorvoZa.CurrentYearGrowth"))
				throw new ArgumentException ("value must be of type CurrentYearGrowth.", "value");
		}

		protected override void OnSet (int index, Object oldValue, Object newValue)
		{
			if (newValue.GetType () != System.Type.GetType ("TorvoZa.CurrentYearGrowth"))
				throw new ArgumentException ("newValue must be of type CurrentYearGrowth.", "newValue");
		}

		protected override void OnValidate (Object value) 
		{
			if (value.GetType () != System.Type.GetType ("TorvoZa.CurrentYearGrowth"))
				throw new ArgumentException ("value must be of type CurrentYearGrowth.");
		}
	}
}
