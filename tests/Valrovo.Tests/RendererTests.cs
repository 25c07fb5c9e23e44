using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TorvoZa;
using ValrovoApplication;
using Xunit;

namespace Valrovo.Tests
{
	/// <summary>
	/// The 3D view and the sound cues, read back from the Direct3D and DirectSound stand-ins.
	/// </summary>
	public class RendererTests
	{
		/// <summary>
		/// Exposes the control's protected key-press and click handlers so a test can feed input
		/// without a window message.
		/// </summary>
		private class InputRenderer : PlantPatchRenderer
		{
			public void Press (char key)
			{
				OnKeyPress (new KeyPressEventArgs (key));
			}

			public void ClickOnce ()
			{
				OnClick (EventArgs.Empty);
			}
		}

		/// <summary>
		/// Reads a private instance field by name; if the field is renamed, GetField returns null
		/// and the call throws.
		/// </summary>
		private static object Private (PlantPatchRenderer renderer, string name)
		{
			return typeof (PlantPatchRenderer).GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (renderer);
		}

		/// <summary>
		/// BeginInit and EndInit run before any property is set. Each renderer is made as an
		/// InputRenderer so the input test can cast it back.
		/// </summary>
		private static PlantPatchRenderer NewRenderer (PlantPatch plantPatch)
		{
			PlantPatchRenderer renderer = new InputRenderer ();
			renderer.BeginInit ();
			renderer.EndInit ();
			renderer.DrawCygs = true;
			renderer.PlantPatch = plantPatch;
			return renderer;
		}

		private static PlantPatch NewPatch (params CurrentYearGrowth[] cygs)
		{
			PlantPatch plantPatch = new PlantPatch ();
			plantPatch.Cygs = new CurrentYearGrowthCollection ();
			foreach (CurrentYearGrowth cyg in cygs)
				plantPatch.Cygs.Add (cyg);
			return plantPatch;
		}

		private static CurrentYearGrowth NewCyg (Vector3 basePoint, Vector3 tipPoint, bool withDiameter)
		{
			CurrentYearGrowth cyg = new CurrentYearGrowth ();
			cyg.BasePoint = basePoint;
			// A zero tip vector means no tip, so such a cyg keeps TipPointIsSet false.
			if (tipPoint.Length () > 0)
				cyg.TipPoint = tipPoint;
			if (withDiameter)
				cyg.BaseDiameter = 2;
			return cyg;
		}

		/// <summary>
		/// Keeps the draw calls that used the given mesh, or the given vertex buffer drawn as a
		/// single primitive from vertex 4; all other buffer draws are left out.
		/// </summary>
		private static DrawCall[] Draws (PlantPatchRenderer renderer, object drawn)
		{
			System.Collections.ArrayList draws = new System.Collections.ArrayList ();
			foreach (DrawCall draw in ((Device) Private (renderer, "d3dDevice")).Draws)
			{
				if (draw.Mesh == drawn || (draw.VertexBuffer == drawn && draw.StartVertex == 4 && draw.PrimitiveCount == 1))
					draws.Add (draw);
			}
			return (DrawCall[]) draws.ToArray (typeof (DrawCall));
		}

		/// <summary>
		/// Treats the point as the row vector (x, y, z, 1) times the world matrix, compared to four
		/// decimals, and requires w to come out as 1.
		/// </summary>
		private static void AssertMaps (Vector3 from, Vector3 to, Matrix world)
		{
			Assert.Equal (to.X, from.X * world.M11 + from.Y * world.M21 + from.Z * world.M31 + world.M41, 4);
			Assert.Equal (to.Y, from.X * world.M12 + from.Y * world.M22 + from.Z * world.M32 + world.M42, 4);
			Assert.Equal (to.Z, from.X * world.M13 + from.Y * world.M23 + from.Z * world.M33 + world.M43, 4);
			Assert.Equal (1, from.X * world.M14 + from.Y * world.M24 + from.Z * world.M34 + world.M44, 4);
		}

		[Fact]
		public void FrameDrawsEachCygByWhatIsKnownOfIt ()
		{
			PlantPatchRenderer renderer = NewRenderer (NewPatch (
				NewCyg (new Vector3 (10, 20, 30), new Vector3 (10, 50, 70), true),
				NewCyg (new Vector3 (50, 50, 0), new Vector3 (80, 50, 40), false),
				NewCyg (new Vector3 (70, 70, 70), new Vector3 (), false)));
			// With no cyg selected, none gets a shadow and each is drawn once. The cyg with base,
			// tip and diameter is drawn as a cylinder, the one without a diameter as a line, and
			// the one without a tip as a dot at its base.
			renderer.CygIndex = -1;

			renderer.Render ();

			DrawCall[] cylinder = Draws (renderer, Private (renderer, "cygMesh"));
			Assert.Single (cylinder);
			// The cylinder mesh spans z from -0.5 to 0.5, and its two ends must land on the base
			// (10,20,30) and the tip (10,50,70), each scaled by one hundredth.
			AssertMaps (new Vector3 (0, 0, -0.5f), new Vector3 (0.1f, 0.2f, 0.3f), cylinder [0].World);
			AssertMaps (new Vector3 (0, 0, 0.5f), new Vector3 (0.1f, 0.5f, 0.7f), cylinder [0].World);
			DrawCall[] line = Draws (renderer, Private (renderer, "drawAxisVertexBuffer"));
			Assert.Single (line);
			// The line's segment runs from z 0 to z 1 in model space and is mapped onto the base
			// and the tip.
			AssertMaps (new Vector3 (0, 0, 0), new Vector3 (0.5f, 0.5f, 0), line [0].World);
			AssertMaps (new Vector3 (0, 0, 1), new Vector3 (0.8f, 0.5f, 0.4f), line [0].World);
			DrawCall[] dot = Draws (renderer, Private (renderer, "stylusMesh"));
			Assert.Single (dot);
			AssertMaps (new Vector3 (0, 0, 0), new Vector3 (0.7f, 0.7f, 0.7f), dot [0].World);
		}

		[Fact]
		public void SelectedCygIsHighlightedBlinksAndCanBeDrawnAlone ()
		{
			PlantPatchRenderer renderer = NewRenderer (NewPatch (
				NewCyg (new Vector3 (10, 10, 10), new Vector3 (10, 10, 60), true),
				NewCyg (new Vector3 (20, 20, 10), new Vector3 (20, 20, 60), true)));
			renderer.CygIndex = 1;
			renderer.BlinkSelectedCyg = true;
			object cygMesh = Private (renderer, "cygMesh");

			for (int frame = 0; frame < 40; frame++)
			{
				// The first twenty frames draw both cygs; the last twenty draw only the selected
				// one.
				renderer.DrawOnlySelectedCygs = frame >= 20;
				renderer.Render ();
				int selected = 0, others = 0;
				foreach (DrawCall draw in Draws (renderer, cygMesh))
				{
					if (draw.Material.Diffuse == Color.Black)
						selected++;
					else if (draw.Material.Diffuse == Color.Yellow)
						others++;
				}
				// The selected cyg is drawn in black and shows for 15 frames out of each 20, for
				// example frames 0 to 14 but not 15 to 19. The other cyg is drawn in yellow once
				// per frame while all cygs are drawn.
				Assert.Equal (frame % 20 < 15, selected > 0);
				Assert.Equal (frame < 20 ? 1 : 0, others);
			}
		}

		[Fact]
		public void SelectedCygsShadowLiesOnTheGroundBelowIt ()
		{
			PlantPatchRenderer renderer = NewRenderer (NewPatch (
				NewCyg (new Vector3 (10, 20, 30), new Vector3 (10, 50, 70), true)));

			// With CygIndex left at its default, the single cyg counts as selected, so it is drawn
			// twice, the second time as its shadow.
			renderer.Render ();

			DrawCall[] drawn = Draws (renderer, Private (renderer, "cygMesh"));
			Assert.Equal (2, drawn.Length);
			// The shadow keeps the x and y of the base and tip but flattens z to 0.
			AssertMaps (new Vector3 (0, 0, -0.5f), new Vector3 (0.1f, 0.2f, 0), drawn [1].World);
			AssertMaps (new Vector3 (0, 0, 0.5f), new Vector3 (0.1f, 0.5f, 0), drawn [1].World);
		}

		[Fact]
		public void AfterADeviceResetTheViewDrawsAgain ()
		{
			PlantPatchRenderer renderer = NewRenderer (NewPatch (
				NewCyg (new Vector3 (10, 20, 30), new Vector3 (10, 50, 70), true)));

			((Device) Private (renderer, "d3dDevice")).Reset (new PresentParameters ());

			// The reset must not leave rendering paused, and the next frame draws the cylinder and
			// its shadow again.
			Assert.False (renderer.RenderPaused);
			renderer.Render ();
			Assert.Equal (2, Draws (renderer, Private (renderer, "cygMesh")).Length);
		}

		[Fact]
		public void KeysAndClicksChooseTheCamera ()
		{
			InputRenderer renderer = (InputRenderer) NewRenderer (null);
			string keys = "12340";
			int[] cameras = {0, 1, 2, 3, 3};
			// Keys 1 to 4 pick cameras 0 to 3, and key 0 leaves the camera where it is.
			for (int i = 0; i < keys.Length; i++)
			{
				renderer.Press (keys [i]);
				Assert.Equal (cameras [i], renderer.CameraPositionIndex);
			}
			// Each click moves to the next camera, from 3 to 4 and then wrapping to 0.
			renderer.ClickOnce ();
			Assert.Equal (4, renderer.CameraPositionIndex);
			renderer.ClickOnce ();
			Assert.Equal (0, renderer.CameraPositionIndex);
			// A frame must also render when no plant patch is set.
			renderer.Render ();
		}

		[Fact]
		public void PositionTextShowsBothStylusPositions ()
		{
			// The expected text uses a dot as the decimal separator, so the culture is fixed
			// first.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			PlantPatchRenderer renderer = NewRenderer (null);
			renderer.DrawStylusContinuousSprite = true;
			renderer.DrawStylusDepressedSprite = true;
			renderer.StylusContinuousPosition = new Vector3 (12.5f, -3, 0);
			renderer.StylusDepressedPosition = new Vector3 (1, 2, 300.25f);

			renderer.Render ();

			// Each coordinate is padded to six integer digits with two decimals, with the minus
			// sign ahead of the zeros, and the two lines are joined by a single newline.
			Assert.Equal ("Realtime 000012.50, -000003.00, 000000.00\nStylusbtn 000001.00, 000002.00, 000300.25",
				((Microsoft.DirectX.Direct3D.Font) Private (renderer, "positionD3dFont2d")).Text);
		}

		[Fact]
		public void TickAndBeepPlayFromTheEndOfTheWave ()
		{
			PlantPatchSoundRenderer sound = new PlantPatchSoundRenderer (new Control ());
			Microsoft.DirectX.DirectSound.SecondaryBuffer buffer = (Microsoft.DirectX.DirectSound.SecondaryBuffer)
				typeof (PlantPatchSoundRenderer).GetField ("dsBuffer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (sound);
			// The buffer's length is taken from the embedded wave resource.
			long length = typeof (PlantPatchSoundRenderer).Assembly.GetManifestResourceStream ("ValrovoApplication.a.wav").Length;

			sound.PlayTick ();
			// The tick starts 882 bytes before that length, and the beep 8820 bytes before it.
			Assert.Equal (length - 882, buffer.PlayPosition);
			sound.PlayBeep ();
			Assert.Equal (length - 8820, buffer.PlayPosition);
		}
	}
}
