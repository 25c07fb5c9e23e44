// Stand-in for Managed DirectX's math types (Microsoft.DirectX.dll), which is Windows-only and
// served by no package registry. Only the members that Valrovo calls are here, and they do the
// real math: row vectors, so in a product of matrices the leftmost factor applies first.
using System;

namespace Microsoft.DirectX
{
	/// <summary>
	/// A two dimensional vector.
	/// </summary>
	public struct Vector2
	{
		public float X;
		public float Y;
	}

	/// <summary>
	/// A three dimensional vector.
	/// </summary>
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3 (float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float Length ()
		{
			return (float) Math.Sqrt (X * X + Y * Y + Z * Z);
		}

		public static float Length (Vector3 v)
		{
			return v.Length ();
		}

		public static float Dot (Vector3 a, Vector3 b)
		{
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}

		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		/// <summary>
		/// A zero vector stays zero.
		/// </summary>
		public static Vector3 Normalize (Vector3 v)
		{
			float length = v.Length ();
			return length == 0 ? new Vector3 () : v * (1 / length);
		}

		public void Normalize ()
		{
			this = Normalize (this);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static Vector3 operator * (Vector3 v, float f)
		{
			return new Vector3 (v.X * f, v.Y * f, v.Z * f);
		}

		public override string ToString ()
		{
			return X + ", " + Y + ", " + Z;
		}
	}

	/// <summary>
	/// A 4x4 matrix acting on row vectors. The instance builders (Scale, Translate, Rotate...)
	/// replace the whole matrix, as Managed DirectX's do.
	/// </summary>
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static Matrix Identity
		{
			get
			{
				Matrix m = new Matrix ();
				m.M11 = m.M22 = m.M33 = m.M44 = 1;
				return m;
			}
		}

		public void Scale (float x, float y, float z)
		{
			this = Identity;
			M11 = x;
			M22 = y;
			M33 = z;
		}

		public void Translate (float x, float y, float z)
		{
			this = Identity;
			M41 = x;
			M42 = y;
			M43 = z;
		}

		public void Translate (Vector3 v)
		{
			Translate (v.X, v.Y, v.Z);
		}

		public static Matrix Translation (Vector3 v)
		{
			Matrix m = Identity;
			m.Translate (v);
			return m;
		}

		public void RotateX (float angle)
		{
			RotateAxis (new Vector3 (1, 0, 0), angle);
		}

		public void RotateY (float angle)
		{
			RotateAxis (new Vector3 (0, 1, 0), angle);
		}

		public void RotateZ (float angle)
		{
			RotateAxis (new Vector3 (0, 0, 1), angle);
		}

		/// <summary>
		/// Turns by angle (radians) about the axis through the origin; about +Z, X turns toward Y.
		/// </summary>
		public void RotateAxis (Vector3 axis, float angle)
		{
			Vector3 u = Vector3.Normalize (axis);
			float c = (float) Math.Cos (angle), s = (float) Math.Sin (angle), t = 1 - c;
			this = Identity;
			M11 = t * u.X * u.X + c;       M12 = t * u.X * u.Y + s * u.Z; M13 = t * u.X * u.Z - s * u.Y;
			M21 = t * u.X * u.Y - s * u.Z; M22 = t * u.Y * u.Y + c;       M23 = t * u.Y * u.Z + s * u.X;
			M31 = t * u.X * u.Z + s * u.Y; M32 = t * u.Y * u.Z - s * u.X; M33 = t * u.Z * u.Z + c;
		}

		public static Matrix LookAtLH (Vector3 eye, Vector3 at, Vector3 up)
		{
			Vector3 zAxis = Vector3.Normalize (at - eye);
			Vector3 xAxis = Vector3.Normalize (Vector3.Cross (up, zAxis));
			Vector3 yAxis = Vector3.Cross (zAxis, xAxis);
			Matrix m = Identity;
			m.M11 = xAxis.X; m.M12 = yAxis.X; m.M13 = zAxis.X;
			m.M21 = xAxis.Y; m.M22 = yAxis.Y; m.M23 = zAxis.Y;
			m.M31 = xAxis.Z; m.M32 = yAxis.Z; m.M33 = zAxis.Z;
			m.M41 = -Vector3.Dot (xAxis, eye);
			m.M42 = -Vector3.Dot (yAxis, eye);
			m.M43 = -Vector3.Dot (zAxis, eye);
			return m;
		}

		public static Matrix PerspectiveFovLH (float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
		{
			float yScale = (float) (1 / Math.Tan (fieldOfViewY / 2));
			Matrix m = new Matrix ();
			m.M11 = yScale / aspectRatio;
			m.M22 = yScale;
			m.M33 = zfarPlane / (zfarPlane - znearPlane);
			m.M34 = 1;
			m.M43 = -znearPlane * zfarPlane / (zfarPlane - znearPlane);
			return m;
		}

		public static Matrix operator * (Matrix a, Matrix b)
		{
			Matrix m;
			m.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
			m.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
			m.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
			m.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
			m.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
			m.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
			m.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
			m.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
			m.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
			m.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
			m.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
			m.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
			m.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
			m.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
			m.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
			m.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
			return m;
		}
	}

	/// <summary>
	/// Raised by the DirectX stand-in as by Managed DirectX.
	/// </summary>
	public class DirectXException : Exception
	{
	}
}
