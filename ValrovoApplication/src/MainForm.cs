/*
 * Builds the main window and ties the field trip to its views and to the stylus. Importing fills
 * the tree with one node per waypoint, plant patch and CYG, each node's Tag holding its object;
 * selecting a node shows that object in the property grid and points the renderer at its patch and
 * CYG. After OnLoad connects the stylus, a timer redraws the renderer every 50 ms unless it is
 * paused. Stylus position events move the renderer's cursor, and button presses write the selected
 * CYG's base and tip points.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using CObreriaStatusBarActiveXControlLib;
using TorvoZa;

namespace ValrovoApplication
{
    /// <summary>
    /// The main window: the field trip's tree, a property grid on the selected node, the 3D view
    /// of the selected patch, and the stylus that records the selected CYG.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The renderer's switches, one check item each in the View menu.
        /// </summary>
        private static readonly string[] rendererSwitches = {
            "DrawGround", "DrawSky", "DrawAxis", "DrawAxisLabels", "DrawAltimeter",
            "DrawBoundingCylinder", "DrawObreriaBaseStation", "DrawCygs", "DrawOnlySelectedCygs",
            "BlinkSelectedCyg", "DrawStylusPosition", "DrawStylusContinuousSprite", "DrawStylusDepressedSprite"};

        /// <summary>
        /// Holds the waypoints that ImportFile rebuilds and the export menu writes; the tree's node
        /// tags point into it.
        /// </summary>
        private FieldTrip fieldTrip = new FieldTrip();
        private CObreriaStatusBarActiveXControl stylus;
        private PlantPatchSoundRenderer soundRenderer;
        private PlantPatchRenderer plantPatchRenderer;
        private TreeView tripTreeView;
        private PropertyGrid propertyGrid;
        private System.Windows.Forms.Timer renderTimer;
        private MenuItem viewMenuItem;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The caller creates the stylus; its two events are wired here, before OnLoad connects it.
        /// </summary>
        public MainForm(CObreriaStatusBarActiveXControl stylus)
        {
            InitializeComponent();
            this.stylus = stylus;
            this.soundRenderer = new PlantPatchSoundRenderer(this);
            stylus.WM_COBRERIA_REALTIME_DATA += new _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_REALTIME_DATAEventHandler(stylus_RealtimeData);
            stylus.WM_COBRERIA_STYLUSBTN_DATA += new _DCObreriaStatusBarActiveXControlEvents_WM_COBRERIA_STYLUSBTN_DATAEventHandler(stylus_StylusButtonData);
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Each View menu item is named after an entry of rendererSwitches and checked from the
        /// renderer property of that name, read by reflection, so every entry must be a public bool
        /// property of PlantPatchRenderer; switchMenuItem_Click relies on the same text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.plantPatchRenderer = new PlantPatchRenderer();
            this.tripTreeView = new TreeView();
            this.propertyGrid = new PropertyGrid();
            this.renderTimer = new System.Windows.Forms.Timer(this.components);
            this.viewMenuItem = new MenuItem("&View");
            ((ISupportInitialize) this.plantPatchRenderer).BeginInit();

            this.plantPatchRenderer.Dock = DockStyle.Fill;
            this.plantPatchRenderer.DrawCygs = true;
            this.plantPatchRenderer.DrawGround = true;
            this.plantPatchRenderer.DrawAxis = true;
            this.plantPatchRenderer.DrawStylusPosition = true;

            this.tripTreeView.Dock = DockStyle.Left;
            this.tripTreeView.Width = 200;
            this.tripTreeView.HideSelection = false;
            this.tripTreeView.AfterSelect += new TreeViewEventHandler(tripTreeView_AfterSelect);

            this.propertyGrid.Dock = DockStyle.Right;
            this.propertyGrid.Width = 280;

            this.renderTimer.Interval = 50;
            this.renderTimer.Tick += new EventHandler(renderTimer_Tick);

            foreach (string rendererSwitch in rendererSwitches)
            {
                MenuItem switchMenuItem = this.viewMenuItem.MenuItems.Add(rendererSwitch, new EventHandler(switchMenuItem_Click));
                switchMenuItem.Checked = (bool) typeof(PlantPatchRenderer).GetProperty(rendererSwitch).GetValue(this.plantPatchRenderer, null);
            }
            this.Menu = new MainMenu(new MenuItem[] {
                new MenuItem("&File", new MenuItem[] {
                    new MenuItem("&Import...", new EventHandler(importMenuItem_Click)),
                    new MenuItem("&Export...", new EventHandler(exportMenuItem_Click))}),
                new MenuItem("&Edit", new MenuItem[] {
                    new MenuItem("Add &plant patch", new EventHandler(addPlantPatchMenuItem_Click)),
                    new MenuItem("Add &CYG", new EventHandler(addCygMenuItem_Click))}),
                this.viewMenuItem});

            this.ClientSize = new System.Drawing.Size(960, 600);
            this.Controls.Add(this.plantPatchRenderer);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.tripTreeView);
            this.Name = "MainForm";
            this.Text = "Valrovo";
            ((ISupportInitialize) this.plantPatchRenderer).EndInit();
        }

        /// <summary>
        /// Replaces the trip's waypoints with those of an import file and shows them with their
        /// patches and CYGs.
        /// </summary>
        public void ImportFile(string filename)
        {
            fieldTrip.BuildFromImportFile(filename);
            // The old nodes are removed first, so no node still tags an object from before the
            // import.
            tripTreeView.Nodes.Clear();
            foreach (Waypoint waypoint in fieldTrip.Waypoints)
            {
                TreeNode waypointNode = AddNode(tripTreeView.Nodes, waypoint.Name, waypoint);
                for (int patchIndex = 0; patchIndex < waypoint.PlantPatches.Count; patchIndex++)
                {
                    PlantPatch plantPatch = waypoint.PlantPatches[patchIndex];
                    TreeNode plantPatchNode = AddNode(waypointNode.Nodes, "Plant patch " + (patchIndex + 1), plantPatch);
                    for (int cygIndex = 0; cygIndex < plantPatch.Cygs.Count; cygIndex++)
                    {
                        AddNode(plantPatchNode.Nodes, "CYG " + (cygIndex + 1), plantPatch.Cygs[cygIndex]);
                    }
                }
            }
        }

        private TreeNode AddNode(TreeNodeCollection nodes, string text, object tag)
        {
            TreeNode node = nodes.Add(text);
            node.Tag = tag;
            return node;
        }

        private object SelectedObject
        {
            // Null when nothing is selected, so the as-casts in the menu handlers give null and
            // those handlers do nothing.
            get { return tripTreeView.SelectedNode == null ? null : tripTreeView.SelectedNode.Tag; }
        }

        #region Form events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The stylus is connected before the timer starts; OnClosed undoes both in reverse
            // order.
            stylus.ConnectObreria();
            renderTimer.Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            renderTimer.Stop();
            stylus.DisconnectObreria();
            base.OnClosed(e);
        }

        private void renderTimer_Tick(object sender, EventArgs e)
        {
            // A paused renderer is skipped for this tick and tried again on the next.
            if (!plantPatchRenderer.RenderPaused)
            {
                plantPatchRenderer.Render();
            }
        }

        /// <summary>
        /// Shows the selected object in the grid, and its patch in the 3D view with a selected
        /// CYG emphasized.
        /// </summary>
        private void tripTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            propertyGrid.SelectedObject = e.Node.Tag;
            // A waypoint node reaches only the grid; the 3D view keeps showing the last patch.
            if (e.Node.Tag is PlantPatch)
            {
                plantPatchRenderer.PlantPatch = (PlantPatch) e.Node.Tag;
                // -1 shows the patch with no CYG singled out.
                plantPatchRenderer.CygIndex = -1;
            }
            else if (e.Node.Tag is CurrentYearGrowth)
            {
                // A CYG node always sits under its patch node, and its Index matches its place in
                // Cygs because nodes are added in the collection's order, both here and in
                // addCygMenuItem_Click.
                plantPatchRenderer.PlantPatch = (PlantPatch) e.Node.Parent.Tag;
                plantPatchRenderer.CygIndex = e.Node.Index;
            }
        }
        #endregion

        #region Menus
        private void importMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                ImportFile(dialog.FileName);
            }
        }

        private void exportMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV files (*.csv)|*.csv";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                fieldTrip.ExportToFile(dialog.FileName);
            }
        }

        private void addPlantPatchMenuItem_Click(object sender, EventArgs e)
        {
            // Only a selected waypoint gets a new patch; with any other selection the command does
            // nothing.
            Waypoint waypoint = SelectedObject as Waypoint;
            if (waypoint != null)
            {
                PlantPatch plantPatch = new PlantPatch();
                // The new patch gets an empty CYG collection, so Add CYG can count and append to
                // it.
                plantPatch.Cygs = new CurrentYearGrowthCollection();
                int index = waypoint.PlantPatches.Add(plantPatch);
                // Add returns the new index, so the third patch (index 2) is labelled Plant patch
                // 3; selecting the node raises AfterSelect, which shows the patch in the grid and
                // the 3D view.
                tripTreeView.SelectedNode = AddNode(tripTreeView.SelectedNode.Nodes, "Plant patch " + (index + 1), plantPatch);
            }
        }

        private void addCygMenuItem_Click(object sender, EventArgs e)
        {
            PlantPatch plantPatch = SelectedObject as PlantPatch;
            if (plantPatch != null)
            {
                CurrentYearGrowth cyg = new CurrentYearGrowth();
                // The depth level follows the CYG's place in the patch: 0, 1, 2, then 0 again.
                cyg.ReferencePoint = CurrentYearGrowth.RandomPointAtDepthLevel(plantPatch.Cygs.Count % 3);
                int index = plantPatch.Cygs.Add(cyg);
                tripTreeView.SelectedNode = AddNode(tripTreeView.SelectedNode.Nodes, "CYG " + (index + 1), cyg);
            }
        }

        private void switchMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem switchMenuItem = (MenuItem) sender;
            switchMenuItem.Checked = !switchMenuItem.Checked;
            // The menu text is used as the property name, so renaming a menu item breaks this
            // lookup.
            typeof(PlantPatchRenderer).GetProperty(switchMenuItem.Text).SetValue(plantPatchRenderer, switchMenuItem.Checked, null);
        }
        #endregion

        #region Stylus events
        private void stylus_RealtimeData(float x, float y, float z)
        {
            plantPatchRenderer.StylusContinuousPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// Stores the pressed position as the selected CYG's base, then as its tip.
        /// </summary>
        private void stylus_StylusButtonData(float x, float y, float z)
        {
            Vector3 position = new Vector3(x, y, z);
            // Kept for drawing even when no CYG is selected.
            plantPatchRenderer.StylusDepressedPosition = position;
            CurrentYearGrowth cyg = SelectedObject as CurrentYearGrowth;
            if (cyg != null)
            {
                // The first press sets the base; every later press overwrites the tip while the
                // base stays, so a wrong tip is redone by pressing again.
                if (!cyg.BasePointIsSet)
                {
                    cyg.BasePoint = position;
                    soundRenderer.PlayTick();
                }
                else
                {
                    cyg.TipPoint = position;
                    soundRenderer.PlayBeep();
                }
                // The grid does not show the changed points until it is refreshed.
                propertyGrid.Refresh();
            }
        }
        #endregion
    }
}
