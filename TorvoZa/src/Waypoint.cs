using System;
using Microsoft.DirectX;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TorvoZa
{
	/// <summary>
	/// A surveyed location holding plant patches.
	/// </summary>
	public class Waypoint : FilterableProperties
	{
		#region Import Tokens and Expressions
		/// <summary>
		/// A line is two decimals then up to two comma-free text fields, for example "12.5, 34.0,
		/// Ridge, Sage"; a fifth field makes the line fail.
		/// </summary>
		public const string REGEX_IMPORT_LINE = "^" + REGEX_FLOAT + 
			REGEX_COMMA + REGEX_FLOAT + "(" + REGEX_COMMA + REGEX_TEXT + "){0,2}" + "$";
		/// <summary>
		/// Needs a decimal point and allows no sign: "12" and "-3.5" fail, while "12.", ".5" and a
		/// lone "." match.
		/// </summary>
		public const string REGEX_FLOAT = REGEX_WS + "\\d*\\.\\d*" + REGEX_WS;//whitespace padded float
		public const string REGEX_COMMA = REGEX_WS + "," + REGEX_WS;//whitespace padded comma
		public const string REGEX_TEXT = REGEX_WS + "[^,]*" + REGEX_WS;//whitespace padded string not containing a comma
		public const string REGEX_WS = "\\s*";//white space
		public const string REGEX_WHITESPACE_LEADING = "^" + REGEX_WS;//leading whitespace
		public const string REGEX_WHITESPACE_TRAILING = REGEX_WS + "$";//trailing whitespace
		public const string REGEX_WHITESPACE_EMPTYLINE = "^" + REGEX_WS + "$";//empty line, whitespace
		/// <summary>
		/// A line whose first non-blank characters are # or // is a comment, whatever follows.
		/// </summary>
		public const string REGEX_IMPORT_COMMENT = REGEX_WHITESPACE_LEADING + 
			"(#|//)" + ".*" +  "$";//comment line in imported file.
		public const string REGEX_IMPORT_SEPARATOR = REGEX_WS + "," + REGEX_WS;//whitespace padded comma
		#endregion
		#region Private Variables
		private string name;//friendly name
		private string habitat;//description of habitat
		private Vector2 gpsCoord;//GPS coordinate or reference waypoint
		private PlantPatchCollection plantpatches;//the collection of plant patches
		private string[] visibleProperties;//the visible properties to be shown in the property table
		private Vector2[] referencePoints;//reference point array
		#endregion
		/// <summary>
		/// Builds a waypoint from an import line already matched by REGEX_IMPORT_LINE: latitude,
		/// longitude, then the optional habitat and name. A line without a name takes its number.
		/// </summary>
		/// <param name="_line">The import line.</param>
		/// <param name="_number">The waypoint's number in the import file, from 1.</param>
		public Waypoint (string _line, int _number)
		{
			string[] _fields = Regex.Split (_line.Trim (), REGEX_IMPORT_SEPARATOR);
			this.gpsCoord.X = float.Parse (_fields [0], CultureInfo.InvariantCulture);
			this.gpsCoord.Y = float.Parse (_fields [1], CultureInfo.InvariantCulture);
			if (_fields.Length > 2)
				this.habitat = _fields [2];
			this.name = (_fields.Length > 3 && _fields [3].Length > 0) ? _fields [3] : _number.ToString ();
			this.plantpatches = new PlantPatchCollection ();
		}

		public Vector2[] ReferencePoints
		{
			get {return referencePoints;}
		}

		#region Attributes - Properties

		/// <summary>
		/// Specify which properties are visible.
		/// </summary>
		protected override string[] VisibleProperties 
		{
			get {return this.visibleProperties;}
		}

		/// <summary>
		/// Collection of PlantPatches at this Waypoint.
		/// </summary>
		public PlantPatchCollection PlantPatches
		{
			get {return this.plantpatches;}
			set {this.plantpatches = value;}
		}
		/// <summary>
		/// Populate the new general reference points.
		/// </summary>
		private void GenerateRandomNumbers ()
		{
			// The array must be allocated first; its length decides how many points are made, and
			// a zero length makes none.
			for (int i = 0; i < this.referencePoints.Length; i++)
			{
				this.referencePoints [i] = Waypoint.RandomPoint ();
			}
		}

		/// <summary>
		/// Waypoint's name.
		/// </summary>
		[DescriptionAttribute ("Waypoint's friendly identifier, nickname"),
		EditorAttribute(typeof(StringInkEditor), typeof (UITypeEditor))]
		public string Name
		{
			get {return this.name;}
			set {this.name = value;}
		}

		[DescriptionAttribute ("The agency's description of the habitat at this waypoint"),
		EditorAttribute(typeof(StringInkEditor), typeof (UITypeEditor))]
		public string Habitat
		{
			get {return this.habitat;}
			set {this.habitat = value;}
		}

		/// <summary>
		/// The GPS Coordinate readonly accessor.
		/// </summary>
		public Vector2 GpsCoordinate
		{
			// Vector2 is a struct, so this returns a copy; change the coordinate through Latitude
			// and Longitude.
			get {return this.gpsCoord;}
		}
		/// <summary>
		/// Waypoint's GPS latitude.
		/// </summary>		
		[DescriptionAttribute("Waypoint's GPS Latitude in UTM")]
		public float Latitude
		{
			// Latitude is stored in X and longitude in Y, the order ExportToFile writes them.
			get {return this.gpsCoord.X;}
			set {this.gpsCoord.X = value;}
		}

		/// <summary>
		/// Waypoint's GPS longitude.
		/// </summary>		
		[DescriptionAttribute ("Waypoint's GPS longitude in UTM")]
		public float Longitude
		{
			get {return this.gpsCoord.Y;}
			set {this.gpsCoord.Y = value;}
		}
		#endregion
		#region Random Number Generator
		/// <summary>
		/// Shared by all waypoints and separate from the generator in CurrentYearGrowth. Random is
		/// not thread-safe, so calls should stay on one thread.
		/// </summary>
		private static Random rand = new Random ();//random generator
		/// <summary>
		/// Reference point with the default radius of 15.
		/// </summary>		
		/// <returns>
		/// The point as a 2d Vector.</returns>
		public static Vector2 RandomPoint ()
		{
			return RandomPoint (15);
		}
		/// <summary>
		/// Draws two values from the generator and returns the origin point.
		/// </summary>		
		/// <returns>
		/// The point as a 2d Vector.</returns>
		public static Vector2 RandomPoint (float _radius)
		{
			Vector2 _point = new Vector2 ();
			rand.NextDouble ();
			rand.NextDouble ();
			return _point;
		}
		#endregion
	}
}
