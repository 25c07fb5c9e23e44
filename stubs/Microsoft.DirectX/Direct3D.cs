// Stand-in for Managed DirectX's Direct3D (Microsoft.DirectX.Direct3D.dll and Direct3DX), a
// Windows-only graphics host that no package registry serves. Nothing reaches a screen: the
// device keeps, for each draw call of the current frame, what was drawn with the world matrix
// and the material in force, so the renderer's own code runs and can be read back. Only the
// members that Valrovo calls are here.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware }
	[Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
	public enum PresentInterval { Immediate }
	public enum SwapEffect { Discard }
	public enum PresentFlag { DiscardDepthStencil }
	public enum DepthFormat { D16 }
	public enum Format { Unknown }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	public enum PrimitiveType { LineList }
	[Flags] public enum Usage { WriteOnly = 8, Dynamic = 0x200 }
	public enum Pool { Default }
	public enum LockFlags { None }
	public enum VertexFormats { PositionColored }
	public enum Compare { Less, LessEqual, Always }
	public enum Cull { None, CounterClockwise }
	public enum ShadeMode { Flat, Gouraud }
	public enum StencilOperation { Keep, Increment }
	public enum Blend { Zero, One, SourceAlpha, InvSourceAlpha }
	public enum BlendOperation { Add }
	public enum LightType { Directional }

	public class Direct3DXException : DirectXException { }
	public class DeviceLostException : DirectXException { }
	public class DeviceNotResetException : DirectXException { }

	public struct Material
	{
		public Color Ambient;
		public Color Diffuse;
	}

	public struct GlyphMetricsFloat { }

	public class PresentParameters
	{
		public Control DeviceWindow;
		public bool Windowed;
		public PresentInterval PresentationInterval;
		public SwapEffect SwapEffect;
		public PresentFlag PresentFlag;
		public bool EnableAutoDepthStencil;
		public DepthFormat AutoDepthStencilFormat;
		public int BackBufferHeight;
		public Format BackBufferFormat;
	}

	/// <summary>
	/// The stand-in device supports no optional capability.
	/// </summary>
	public class CapsFlags
	{
		public bool SupportsHardwareTransformAndLight;
		public bool SupportsAntiAlias;
		public bool SupportsSourceAlpha;
		public bool SupportsDestinationAlpha;
	}

	public class Caps
	{
		public CapsFlags DeviceCaps = new CapsFlags ();
		public CapsFlags LineCaps = new CapsFlags ();
		public CapsFlags SourceBlendCaps = new CapsFlags ();
		public CapsFlags DestinationBlendCaps = new CapsFlags ();
	}

	public class AdapterInformation
	{
		public int Adapter;
	}

	public class AdapterListCollection
	{
		public AdapterInformation Default = new AdapterInformation ();
	}

	public sealed class Manager
	{
		public static readonly AdapterListCollection Adapters = new AdapterListCollection ();

		public static Caps GetDeviceCaps (int adapter, DeviceType deviceType)
		{
			return new Caps ();
		}
	}

	public sealed class Geometry
	{
		public static float DegreeToRadian (float degree)
		{
			return (float) (degree * Math.PI / 180);
		}
	}

	public class Transforms
	{
		public Matrix World = Matrix.Identity;
		public Matrix View = Matrix.Identity;
		public Matrix Projection = Matrix.Identity;
	}

	public class RenderStates
	{
		public bool Lighting, ZBufferEnable, StencilEnable, AntiAliasedLineEnable, AlphaBlendEnable;
		public Compare ZBufferFunction, StencilFunction;
		public Color Ambient;
		public ShadeMode ShadeMode;
		public Blend SourceBlend, DestinationBlend;
		public BlendOperation BlendOperation;
		public Cull CullMode;
		public StencilOperation StencilZBufferFail, StencilFail, StencilPass;
	}

	public class Light
	{
		public LightType Type;
		public Vector3 Position, Direction;
		public float Range;
		public Color Ambient, Diffuse;
		public bool Enabled;
	}

	public class LightsCollection
	{
		private Hashtable lights = new Hashtable ();

		public Light this [int index]
		{
			get
			{
				if (!lights.Contains (index))
					lights [index] = new Light ();
				return (Light) lights [index];
			}
		}
	}

	/// <summary>
	/// One draw call: a mesh subset, or a range of primitives of a vertex buffer, with the world
	/// matrix and material in force when it was made.
	/// </summary>
	public class DrawCall
	{
		public Mesh Mesh;
		public VertexBuffer VertexBuffer;
		public int StartVertex;
		public int PrimitiveCount;
		public Matrix World;
		public Material Material;
	}

	public class Device
	{
		public event CancelEventHandler DeviceResizing;
		public event EventHandler DeviceLost;
		public event EventHandler DeviceReset;

		public Transforms Transform = new Transforms ();
		public RenderStates RenderState = new RenderStates ();
		public LightsCollection Lights = new LightsCollection ();
		public VertexFormats VertexFormat;
		public Material Material;
		/// <summary>
		/// The draw calls since the last BeginScene, in order (DrawCall items).
		/// </summary>
		public ArrayList Draws = new ArrayList ();
		private VertexBuffer streamSource;

		/// <summary>
		/// Ignores all its arguments and opens no device, where Managed DirectX creates one on the
		/// given adapter and window.
		/// </summary>
		public Device (int adapter, DeviceType deviceType, IntPtr renderWindowHandle, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
		{
		}

		/// <summary>
		/// Never throws in this stub, while Managed DirectX throws DeviceLostException or
		/// DeviceNotResetException here when the device is lost, so lost-device handling never runs
		/// against it.
		/// </summary>
		public void TestCooperativeLevel ()
		{
		}

		/// <summary>
		/// Always reports the device as usable, where Managed DirectX returns false with a result
		/// code while the device is lost.
		/// </summary>
		public bool CheckCooperativeLevel (out int result)
		{
			result = 0;
			return true;
		}

		/// <summary>
		/// Raises DeviceLost then DeviceReset, as a real reset does.
		/// </summary>
		public void Reset (params PresentParameters[] presentationParameters)
		{
			if (DeviceLost != null)
				DeviceLost (this, EventArgs.Empty);
			if (DeviceReset != null)
				DeviceReset (this, EventArgs.Empty);
		}

		public void Dispose ()
		{
		}

		public void Clear (ClearFlags flags, Color color, float zdepth, int stencil)
		{
		}

		public void BeginScene ()
		{
			Draws.Clear ();
		}

		public void EndScene ()
		{
		}

		public void Present ()
		{
		}

		public void SetTexture (int stage, Texture texture)
		{
		}

		public void SetStreamSource (int streamNumber, VertexBuffer streamData, int offsetInBytes)
		{
			streamSource = streamData;
		}

		public void DrawPrimitives (PrimitiveType primitiveType, int startVertex, int primitiveCount)
		{
			DrawCall draw = Record ();
			draw.VertexBuffer = streamSource;
			draw.StartVertex = startVertex;
			draw.PrimitiveCount = primitiveCount;
		}

		internal DrawCall Record ()
		{
			DrawCall draw = new DrawCall ();
			draw.World = Transform.World;
			draw.Material = Material;
			Draws.Add (draw);
			return draw;
		}
	}

	public class Mesh : IDisposable
	{
		private Device device;

		private Mesh (Device device)
		{
			this.device = device;
		}

		/// <summary>
		/// The mesh builders ignore their sizes and build no vertices, unlike Managed DirectX,
		/// which builds the geometry.
		/// </summary>
		public static Mesh Sphere (Device device, float radius, int slices, int stacks)
		{
			return new Mesh (device);
		}

		public static Mesh Cylinder (Device device, float radius1, float radius2, float length, int slices, int stacks)
		{
			return new Mesh (device);
		}

		public static Mesh Polygon (Device device, float length, int sides)
		{
			return new Mesh (device);
		}

		public static Mesh Box (Device device, float width, float height, float depth)
		{
			return new Mesh (device);
		}

		public static Mesh TextFromFont (Device device, System.Drawing.Font font, string text, float deviation, float extrusion, out GlyphMetricsFloat[] glyphMetrics)
		{
			glyphMetrics = new GlyphMetricsFloat [text.Length];
			return new Mesh (device);
		}

		/// <summary>
		/// The attribute id is ignored: whichever subset is asked for, one draw is recorded with
		/// this mesh.
		/// </summary>
		public void DrawSubset (int attributeId)
		{
			device.Record ().Mesh = this;
		}

		public void Dispose ()
		{
		}
	}

	public class VertexBuffer : IDisposable
	{
		/// <summary>
		/// The vertices last set.
		/// </summary>
		public object Data;

		public VertexBuffer (Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
		{
		}

		public void SetData (object data, int lockAtOffset, LockFlags flags)
		{
			Data = data;
		}

		public void Dispose ()
		{
		}
	}

	public sealed class CustomVertex
	{
		public struct PositionColored
		{
			public const VertexFormats Format = VertexFormats.PositionColored;
			public Vector3 Position;
			public int Color;
		}
	}

	public class Texture : IDisposable
	{
		public void Dispose ()
		{
		}
	}

	public sealed class TextureLoader
	{
		/// <summary>
		/// Reads the whole image stream; nothing is decoded.
		/// </summary>
		public static Texture FromStream (Device device, Stream stream)
		{
			stream.Read (new byte [stream.Length], 0, (int) stream.Length);
			return new Texture ();
		}
	}

	public class Sprite
	{
	}

	/// <summary>
	/// A 2D text font; it keeps the text it last drew.
	/// </summary>
	public class Font : IDisposable
	{
		public string Text;

		public Font (Device device, System.Drawing.Font font)
		{
		}

		public int DrawText (Sprite sprite, string text, int x, int y, Color color)
		{
			Text = text;
			return 0;
		}

		public void Dispose ()
		{
		}
	}
}
