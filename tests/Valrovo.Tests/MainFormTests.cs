using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;
using ObreriaStylusStandIn;
using TorvoZa;
using ValrovoApplication;
using Xunit;

namespace Valrovo.Tests
{
	public class MainFormTests
	{
		private static TreeView ShowWithOneWaypointSelected (MainForm form, string filename)
		{
			form.Show ();
			File.WriteAllText (filename, "1.5, 2.5, Ridge, North\n");
			form.ImportFile (filename);
			TreeView tree = null;
			// Only the form's direct children are searched; if no TreeView is among them, tree
			// stays null and the selection below throws.
			foreach (Control control in form.Controls)
			{
				if (control is TreeView)
					tree = (TreeView) control;
			}
			tree.SelectedNode = tree.Nodes [0];
			return tree;
		}

		[Fact]
		public void ProgramStartsAndKeepsRunning ()
		{
			ProcessStartInfo start = new ProcessStartInfo ("mono",
				"\"" + Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "ValrovoApplication.exe") + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardInput = true;
			start.RedirectStandardError = true;
			Process program = Process.Start (start);
			program.StandardInput.WriteLine ("r 10 20 30");

			// The test passes if the program is still running after five seconds. It is then
			// killed so that reading its standard error to the end can return.
			bool exited = program.WaitForExit (5000);
			if (!exited)
				program.Kill ();

			Assert.False (exited, program.StandardError.ReadToEnd ());
		}

		[Fact]
		public void StylusPressesSetTheSelectedCygsBaseThenTip ()
		{
			ObreriaStylusControl stylus = new ObreriaStylusControl ();
			MainForm form = new MainForm (stylus);
			string filename = Path.GetTempFileName ();
			TreeView tree = ShowWithOneWaypointSelected (form, filename);
			form.Menu.MenuItems [1].MenuItems [0].PerformClick ();
			form.Menu.MenuItems [1].MenuItems [1].PerformClick ();
			CurrentYearGrowth cyg = (CurrentYearGrowth) tree.SelectedNode.Tag;

			stylus.ReadSample ("b 10 20 30");
			Assert.True (cyg.BasePointIsSet && !cyg.TipPointIsSet);
			stylus.ReadSample ("b 10 50 70");
			form.Close ();

			Assert.Equal (new Vector3 (10, 20, 30), cyg.BasePoint);
			Assert.Equal (new Vector3 (10, 50, 70), cyg.TipPoint);
			// From base (10,20,30) to tip (10,50,70) is (0,30,40), which has length 50.
			Assert.Equal (50f, cyg.Length);
		}

		[Fact]
		public void ImportOfABadLineKeepsThePatchAndCygNodes ()
		{
			MainForm form = new MainForm (new ObreriaStylusControl ());
			string filename = Path.GetTempFileName ();
			TreeView tree = ShowWithOneWaypointSelected (form, filename);
			form.Menu.MenuItems [1].MenuItems [0].PerformClick ();
			PlantPatch patch = (PlantPatch) tree.SelectedNode.Tag;
			form.Menu.MenuItems [1].MenuItems [1].PerformClick ();
			CurrentYearGrowth cyg = (CurrentYearGrowth) tree.SelectedNode.Tag;
			// The import's error is a modal MessageBox; a timer on this thread closes it.
			Timer closer = new Timer ();
			closer.Interval = 200;
			closer.Tick += delegate
			{
				foreach (Form openForm in new ArrayList (Application.OpenForms))
				{
					// The main form stays open so its tree can still be read after the import.
					if (openForm != form)
						openForm.Close ();
				}
			};
			closer.Start ();
			File.WriteAllText (filename, "3.5, 4.5\n14 36 x\n");
			form.ImportFile (filename);
			closer.Stop ();
			TreeNode waypointNode = tree.Nodes [0];
			form.Close ();

			// The same patch and cyg objects, with their captions, must survive under the
			// waypoint.
			Assert.Same (patch, waypointNode.Nodes [0].Tag);
			Assert.Equal ("Plant patch 1", waypointNode.Nodes [0].Text);
			Assert.Same (cyg, waypointNode.Nodes [0].Nodes [0].Tag);
			Assert.Equal ("CYG 1", waypointNode.Nodes [0].Nodes [0].Text);
		}
	}
}
