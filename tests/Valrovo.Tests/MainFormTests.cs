using System;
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
			form.Show ();
			string filename = Path.GetTempFileName ();
			File.WriteAllText (filename, "1.5, 2.5, Ridge, North\n");
			form.ImportFile (filename);
			TreeView tree = null;
			foreach (Control control in form.Controls)
			{
				if (control is TreeView)
					tree = (TreeView) control;
			}
			tree.SelectedNode = tree.Nodes [0];
			form.Menu.MenuItems [1].MenuItems [0].PerformClick ();
			form.Menu.MenuItems [1].MenuItems [1].PerformClick ();
			CurrentYearGrowth cyg = (CurrentYearGrowth) tree.SelectedNode.Tag;

			stylus.ReadSample ("b 10 20 30");
			Assert.True (cyg.BasePointIsSet && !cyg.TipPointIsSet);
			stylus.ReadSample ("b 10 50 70");
			form.Close ();

			Assert.Equal (new Vector3 (10, 20, 30), cyg.BasePoint);
			Assert.Equal (new Vector3 (10, 50, 70), cyg.TipPoint);
			Assert.Equal (50f, cyg.Length);
		}
	}
}
