using Microsoft.DirectX;
using System.ComponentModel;
using System.Drawing.Design;

namespace TorvoZa
{
	/// <summary>
	/// A patch of plants of one species near a waypoint.
	/// </summary>
	public class PlantPatch : FilterableProperties
	{
		/// <summary>
		/// Stored as given; unlike the CYG reference point, nothing here is derived from it.
		/// </summary>
		public Vector2 ReferencePoint
		{
			get {return referencePoint;}
			set
			{
				this.referencePoint = value;
			}
		}

	#region Private Variables
		private string name;//a name just for fun
		private string species;//enumerated species
		/// <summary>
		/// Units differ: distance is in metres, diameters are in centimetres.
		/// </summary>
		private float distance;//in meters
		private float bearing;//in degrees
		private float longDiameter;//the long diameter in cm
		private float longAxisBearing;//the bearing of the long axis relative to north
		private float perpendicularToLongDiameter;//the short diameter
		Vector2 referencePoint;
		private string[] visibleProperties;		
		private CurrentYearGrowthCollection cygs;	//the collection of CYGs
	#endregion
		/// <summary>
		/// Null or empty names show every property in the grid.
		/// </summary>
		protected override string[] VisibleProperties 
		{
			get {return this.visibleProperties;}
		}

		/// <summary>
		/// PlantPatch's friendly name.
		/// </summary>
		[EditorAttribute(typeof(StringInkEditor), typeof (UITypeEditor))]
		[DescriptionAttribute ("PlantPatch's friendly identifier, nickname")]
		public string Name
		{
			get {return this.name;}
			set {this.name = value;}
		}

		/// <summary>
		/// PlantPatch's species.
		/// </summary>
		[DescriptionAttribute ("PlantPatch's species chosen from the species list"),
		TypeConverter(typeof(PlantPatchSpeciesStringConverter))]
		public string Species
		{
			get {return this.species;}
			// The species converter only limits the choices offered in the grid; the setter
			// accepts any string.
			set {this.species = value;}
		}

		/// <summary>
		/// PlantPatch's distance from waypoint in meters.
		/// </summary>
		[DescriptionAttribute ("PlantPatch's distance from the waypoint in meters (m)"),
		EditorAttribute(typeof(FloatInkEditor), typeof (UITypeEditor))]
		public float Distance
		{
			get {return this.distance;}
			set {this.distance = value;}
		}

		/// <summary>
		/// PlantPatch's bearing from waypoint in degrees.
		/// </summary>
		[EditorAttribute(typeof(FloatInkEditor), typeof (UITypeEditor)),
		DescriptionAttribute ("PlantPatch's bearing from the waypoint relative to north in degrees")]
		public float Bearing
		{
			get {return this.bearing;}
			// Bearings are stored as given with no wrap, so 370 stays 370 rather than becoming 10.
			set {this.bearing = value;}
		}

		/// <summary>
		/// PlantPatch's longest diameter in centimeters.
		/// </summary>
		[DescriptionAttribute ("PlantPatch's longest diameter in centimeters (cm)"),
		EditorAttribute(typeof(FloatInkEditor), typeof (UITypeEditor))]
		public float LongAxisDiameter
		{
			get {return this.longDiameter;}
			set {this.longDiameter = value;}
		}

		/// <summary>
		/// PlantPatch's long axis bearing in degrees relative to north.
		/// </summary>
		[EditorAttribute(typeof(FloatInkEditor), typeof (UITypeEditor)),
		DescriptionAttribute ("PlantPatch's long axis bearing from the PlantPatch's center relative to north in degrees")]
		public float LongAxisBearing
		{
			get {return this.longAxisBearing;}
			set {this.longAxisBearing = value;}
		}

		/// <summary>
		/// PlantPatch's diameter perpendicular to the long axis in centimeters.
		/// </summary>
		[EditorAttribute(typeof(FloatInkEditor), typeof (UITypeEditor)),
		DescriptionAttribute ("PlantPatch's diameter that is perpindicular to the LongDiameter in centimeters (cm)")]
		public float ShortAxisDiameter
		{
			get {return this.perpendicularToLongDiameter;}
			set {this.perpendicularToLongDiameter = value;}
		}

		/// <summary>
		/// ExportToFile enumerates this for each patch, so it must be assigned before export; an
		/// empty collection adds no rows.
		/// </summary>
		public CurrentYearGrowthCollection Cygs
		{
			get {return this.cygs;}
			set {this.cygs = value;}
		}
	}
}
