using System;
using System.Collections;

namespace TorvoZa
{
	/// <summary>
	/// Typed collection of Waypoint objects.
	/// </summary>
	public class WaypointCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Out-of-range indexes throw ArgumentOutOfRangeException from the underlying list.
		/// </summary>
		public Waypoint this [int index]
		{
			get {return (Waypoint) List [index];}
			set {List [index] = value;}
		}

		public int Add (Waypoint value)
		{			
			return List.Add (value);
		}

		protected override void OnInsert (int index, Object value)
		{
			// Only exactly Waypoint passes, not subclasses, and a null value throws
			// NullReferenceException. Renaming the class or namespace requires updating this
			// string.
			if (value.GetType () != System.Type.GetType ("TorvoZa.Waypoint"))
				throw new ArgumentException ("value must be of type Waypoint.", "value");
		}

		protected override void OnSet (int index, Object oldValue, Object newValue)
		{
			if (newValue.GetType () != System.Type.GetType ("TorvoZa.Waypoint"))
				throw new ArgumentException ("newValue must be of type Waypoint.", "newValue");
		}

		protected override void OnValidate (Object value) 
		{
			if (value.GetType () != System.Type.GetType ("TorvoZa.Waypoint"))
				throw new ArgumentException ("value must be of type Waypoint.");
		}
	}
}
