using System;
using System.ComponentModel;
using Microsoft.DirectX;
using System.Drawing.Design;

namespace TorvoZa
{
	/// <summary>
	/// A CYG is an element of a plant patch.
	/// </summary>
	public class CurrentYearGrowth : FilterableProperties
	{
		#region Random Number Generator
		private static Random rand = new Random ();//random generator
		/// <summary>
		/// Create a random 3d point at the given depth level.
		/// </summary>		
		/// <param name="_depthlevel">
		/// The integer depth level the random point is sought at.</param>
		/// <returns>
		/// The random point as a three dimensional Vector.</returns>
		public static Vector3 RandomPointAtDepthLevel (int _depthlevel)
		{
			return RandomPointAtDepthLevel (_depthlevel, 30, 100);
		}
		/// <summary>
		/// X and Y come from a random angle and a uniform distance up to the radius, so points are
		/// denser near the centre than a uniform spread over the area. Z covers one level.
		/// </summary>
		public static Vector3 RandomPointAtDepthLevel (int _depthlevel, float _radius, float _depthlevelheight)
		{
			Vector3 _threedpt = new Vector3 ();
			double _angle = rand.NextDouble ()*2.0 * Math.PI;
			double _randomdistance = rand.NextDouble ()*_radius;
			_threedpt.X = (float) (_randomdistance * Math.Cos (_angle));
			_threedpt.Y = (float) (_randomdistance * Math.Sin (_angle));
			// Shift the disc so X and Y land in 0..2*radius; with radius 30 they fall between 0
			// and 60.
			_threedpt.X += _radius;
			_threedpt.Y += _radius;
			// Z lies in [level*height, (level+1)*height); level 2 with height 100 gives 200 up to
			// just under 300.
			_threedpt.Z = _depthlevel * _depthlevelheight;
			_threedpt.Z += (float) rand.NextDouble () * _depthlevelheight;
			return _threedpt;
		}
		#endregion

		#region Private Variables
		/// <summary>
		/// When this is null or empty the grid shows every public property.
		/// </summary>
		private string[] visibleProperties;
		private bool isTipPositionSet = false;
		private bool isBasePositionSet = false;
		private bool isBaseDiameterSet = false;
		private string name;//friendly name
		private Vector3 ref3dPoint;//reference point for the distance
		private Vector3 base3dPoint;//start point
		private Vector3 tip3dPoint;//end point
		private Vector3 liesOnVector;//from base to tip
		private float baseDiameter;//in mm
		private float distFromRef;
		private float length;
		#endregion

	#region Attributes - Properties
		/// <summary>
		/// Specify which properties are visible.
		/// </summary>
		protected override string[] VisibleProperties 
		{
			get {return this.visibleProperties;}
		}


		/// <summary>
		/// True if this tip's 3D point has been set, false otherwise.
		/// </summary>
		public bool TipPointIsSet
		{
			get {return this.isTipPositionSet;}
		}
		/// <summary>
		/// True if this base's 3D point has been set, false otherwise.
		/// </summary>
		public bool BasePointIsSet
		{
			get {return this.isBasePositionSet;}
		}
		/// <summary>
		/// True if this base's diameter has been set, false otherwise.
		/// </summary>
		public bool BaseDiameterIsSet
		{
			get {return this.isBaseDiameterSet;}
		}

		/// <summary>
		/// CYG's friendly name.
		/// </summary>		
		[DescriptionAttribute ("CYG's friendly identifier, nickname"),
		EditorAttribute(typeof(StringInkEditor), typeof (UITypeEditor))]
		public string Name
		{
			get {return this.name;}
			set {this.name = value;}
		}

		/// <summary>
		/// 3D reference point.
		/// </summary>
		[
		TypeConverter(typeof(D3DVector3TypeConverter)),
		DescriptionAttribute ("3D point randomly chosen as a starting reference"),
		EditorAttribute(typeof(Vector3InkEditor), typeof (UITypeEditor))]
		public Vector3 ReferencePoint
		{
			get {return this.ref3dPoint;}
			set 
			{
				this.ref3dPoint.X = value.X;
				this.ref3dPoint.Y = value.Y;
				this.ref3dPoint.Z = value.Z;
				// Only the distance depends on the reference point; length and vector are left as
				// they are.
				this.distFromRef = Vector3.Length (this.base3dPoint - this.ref3dPoint);
			}
		}

		/// <summary>
		/// The 3D point of the base of this CYG.
		/// </summary>
		[
		DescriptionAttribute ("CYG's base's 3D coordinates in centimeters (cm)"),
		EditorAttribute(typeof(Vector3InkEditor), typeof (UITypeEditor)),
		TypeConverter(typeof(D3DVector3TypeConverter))
		]
		public Vector3 BasePoint
		{
			get {return this.base3dPoint;}
			set 
			{
				this.base3dPoint.X = value.X;
				this.base3dPoint.Y = value.Y;
				this.base3dPoint.Z = value.Z;
				// Base and tip setters both rebuild the vector and length, so they may be set in
				// either order; until the other end is set, it is measured against whatever that
				// point holds.
				liesOnVector = tip3dPoint - base3dPoint;
				this.distFromRef = Vector3.Length (this.base3dPoint - this.ref3dPoint);
				this.length = Vector3.Length (this.liesOnVector);
				isBasePositionSet = true;
			}
		}

		/// <summary>
		/// The 3D point of the tip of this CYG.
		/// </summary>		
		[
		DescriptionAttribute ("CYG's tip's 3D coordinates in centimeters (cm)"),		
		EditorAttribute(typeof(Vector3InkEditor), typeof (UITypeEditor)),
		TypeConverter(typeof(D3DVector3TypeConverter))
		]
		public Vector3 TipPoint
		{
			get {return this.tip3dPoint;}
			set 
			{
				this.tip3dPoint.X = value.X;
				this.tip3dPoint.Y = value.Y;
				this.tip3dPoint.Z = value.Z;
				// Distance from the reference point uses only the base, so this setter does not
				// touch it.
				liesOnVector = tip3dPoint - base3dPoint;
				// Example: base (0,0,0) and tip (3,4,0) give vector (3,4,0) and length 5 cm.
				this.length = Vector3.Length (this.liesOnVector);
				isTipPositionSet = true;
			}
		}

		/// <summary>
		/// The vector formed between the base and tip points of this CYG.
		/// </summary>
		[
		DescriptionAttribute ("The CYG core vector formed between the base and tip points")		
		]
		public Vector3 Vector
		{
			get {return this.liesOnVector;}
		}

		/// <summary>
		/// Diameter at base.
		/// </summary>
		[
		DescriptionAttribute ("The diameter of this CYG's base in millimeters (mm)"),
		EditorAttribute(typeof(FloatInkEditor), typeof (UITypeEditor))]
		public float BaseDiameter
		{
			get {return this.baseDiameter;}
			set 
			{
				// Any assignment counts as set, including 0. This value is in millimetres while
				// the points are in centimetres.
				this.baseDiameter = value;
				this.isBaseDiameterSet = true;
			}
		}

		/// <summary>
		/// Distance from CYG's base to random reference point.
		/// </summary>
		[
		DescriptionAttribute ("Distance from CYG's base to random reference point in centimeters (cm)")		
		]
		public float DistanceFromReferencePoint
		{
			get { return this.distFromRef;}
		}

		/// <summary>
		/// Length of CYG.
		/// </summary>
		[
		DescriptionAttribute ("The CYG's length from base to tip in centimeters (cm)")		
		]
		public float Length
		{
			get {return this.length;}
		}
		#endregion
	}
}
