using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Reflection;
using System.Text;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ValrovoApplication
{
    /// <summary>
    /// Renders a plant patch.
    /// </summary>
    public class PlantPatchRenderer : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
    {
        #region Render parameters
        private System.Drawing.Color baseClearColor = System.Drawing.Color.LightBlue;
        private bool renderPaused;

        // Direct 3D resources
        private Microsoft.DirectX.Direct3D.Device d3dDevice;
        private Microsoft.DirectX.Direct3D.PresentParameters presentParams;

        // Camera data
        private Microsoft.DirectX.Vector3[] cameraEyePosition;
        private Microsoft.DirectX.Vector3[] cameraLookAtPoint;
        private Microsoft.DirectX.Vector3   cameraUp;
        private int cameraIndex;
        /// <summary>
        /// This is also the view SetupMatrices sets before the first Render.
        /// </summary>
        private const int defaultCameraIndex = 4;

        // Light data
        private Microsoft.DirectX.Vector3 lightPosition;
        private Microsoft.DirectX.Vector3 lightDirection;

        /// <summary>
        /// Must be set if you want to draw the stylus continuous position (via <see cref="DrawStylusPosition"/>).
        /// </summary>
        private Microsoft.DirectX.Vector3 stylusContinuousPosition;
        /// <summary>
        /// Must be set if you want to draw the stylus depressed position (via <see cref="DrawStylusDepressedSprite"/>).
        /// </summary>
        private Microsoft.DirectX.Vector3 stylusDepressedPosition;

        /// <summary>
        /// Renders the stylus's last known position.
        /// Its position is managed through the property <see cref="StylusContinuousPosition"/>.
        /// </summary>
        private bool drawStylusContinuousLastPosition = false;
        /// <summary>
        /// At drawingScale 0.01, a radius of 0.02 equals 2 input units.
        /// </summary>
        private const float dotRadius = 0.02f;
        private const bool drawStylusDepressedLastPosition = false;

        // Meshes, materials for the stylus
        private Microsoft.DirectX.Direct3D.Mesh stylusMesh;
        private Microsoft.DirectX.Direct3D.Mesh stylusShadowMesh;
        private Microsoft.DirectX.Direct3D.Material stylusContinuousMaterial;
        private Microsoft.DirectX.Direct3D.Material stylusShadowMaterial;
        private Microsoft.DirectX.Direct3D.Material stylusDepressedMaterial;

        private System.Drawing.Color stylusContinuousColor = System.Drawing.Color.Yellow;
        private System.Drawing.Color stylusDepressedColor = System.Drawing.Color.White;

        /// <summary>
        /// Cylinder color. The color depends on the state (non-selected first, then selected).
        /// </summary>
        private System.Drawing.Color cygColor = System.Drawing.Color.Yellow;
        private System.Drawing.Color cygSelectedColor = System.Drawing.Color.Black;

        private bool drawOnlySelectedCygs = false;
        private bool blinkSelectedCyg = false;
        private bool drawCygs = false;
        private Microsoft.DirectX.Direct3D.Mesh cygMesh;
        private Microsoft.DirectX.Direct3D.Material cygMaterial;
        private Microsoft.DirectX.Direct3D.Material cygSelectedMaterial;
        private Microsoft.DirectX.Direct3D.Texture cygTexture;
        private Microsoft.DirectX.Direct3D.Texture cygSelectedTexture;


        private System.Drawing.Color groundColor = System.Drawing.Color.White;
        private System.Drawing.Color skyColor = System.Drawing.Color.LightBlue;
        private bool drawGround = false;
        private bool drawSky = false;
        private Microsoft.DirectX.Direct3D.Mesh groundMesh;
        private Microsoft.DirectX.Direct3D.Material groundMaterial;
        private Microsoft.DirectX.Direct3D.Material skyMaterial;

        // Axis materials and dependencies
        private Microsoft.DirectX.Direct3D.Material axisMaterial;
        private bool drawAxis = false;
        private Microsoft.DirectX.Direct3D.VertexBuffer drawAxisVertexBuffer;
        private bool drawAxisLabels = false;
        private const string axisLabelRX = "+rX";
        private const string axisLabelRY = "+rY";
        private const string axisLabelRZ = "+rZ";
        /// <summary>
        /// Lumpiness is the largest allowed deviation when glyph curves are flattened, where
        /// smaller gives smoother outlines. A near-zero thickness makes the labels flat.
        /// </summary>
        private const float axisFontLumpiness = 0.001f;
        private const float axisFontThickness = 0.000001f;
        private Microsoft.DirectX.Direct3D.Mesh axisFontMeshRX;
        private Microsoft.DirectX.Direct3D.Mesh axisFontMeshRY;
        private Microsoft.DirectX.Direct3D.Mesh axisFontMeshRZ;
        private System.Drawing.Font axisFont;
        private bool drawAltimeter = false;

        // Boundign Cylinder materials and dependencies
        private System.Drawing.Color cylinderColor = System.Drawing.Color.Tan;
        private bool drawBoundingCylinder = false;
        private Microsoft.DirectX.Direct3D.Mesh boundingCylinderMesh;
        private Microsoft.DirectX.Direct3D.Material boundingCylinderMaterial;
        private Microsoft.DirectX.Direct3D.Texture boundingCylinderTexture;
        private const float boundingCylinderRadius = 0.5f; // a unitless number, can be used for percentages
        private const int renderBlinkRate = 20;// frames
        /// <summary>
        /// Input coordinates are multiplied by this to place them in the scene, so 150 becomes 1.5.
        /// The unit ground square spans 100 input units and the 3-high axes 300.
        /// </summary>
        private const float drawingScale = 0.01f;
        #endregion

        #region Sprites created on the fly
        /// <summary>
        /// Render last known stylus position as a sprite.
        /// </summary>
        private bool drawStylusContinuousPositionSprite = false;
        /// <summary>
        /// Render stylus depressed position as a sprite.
        /// </summary>
        private bool drawStylusDepressedPositionSprite = false;
        private System.Drawing.Font positionFont2d;
        private Microsoft.DirectX.Direct3D.Font positionD3dFont2d;
        #endregion

        #region Rendering UI Parameters
        /// <summary>
        /// <see cref="TorvoZa.CurrentYearGrowth"/> index that should be emphasized.
        /// </summary>
        private int cygIdx = 0;

        /// <summary>
        /// Currently rendered plant patch
        /// </summary>
        private TorvoZa.PlantPatch plantPatch;

        //* Obreria base station properties
        /// <summary>
        /// Obreria base station color.
        /// </summary>
        private System.Drawing.Color obreriaBaseStationColor = System.Drawing.Color.Gray;
        /// <summary>
        /// Obreria base station size in distance units.
        /// </summary>
        private float obreriaBaseStationSize = 1.2f;
        /// <summary>
        /// Draws a black line around the base station model.
        /// </summary>
        private Microsoft.DirectX.Direct3D.VertexBuffer drawObreriaBaseStationVertexBuffer;
        /// <summary>
        /// Draws a box around the obreria base station with a solid color.
        /// </summary>
        private bool drawObreriaBaseStation;
        private Microsoft.DirectX.Direct3D.Mesh obreriaBaseStationMesh;
        private Microsoft.DirectX.Direct3D.Material obreriaBaseStationMaterial;

        public bool RenderPaused
        {
            set { renderPaused = value; }
            get { return renderPaused; }
        }

        #region Render mode variables
        /// <summary>
        /// Changes camera angle.
        /// Values outside of the camera range select the default camera.
        /// </summary>
        public int CameraPositionIndex
        {
            set { 
                // Valid indexes are 0..4, so the eye and look-at arrays need at least five
                // entries. Any other value selects camera 4.
                if (value < 0 || 4 < value) {
                    cameraIndex = defaultCameraIndex;
                } else {
                    cameraIndex = value;
                }
            }
            get { return cameraIndex; }
        }

        #region Setting 3D positions (like a stylus)
        /// <summary>
        /// Sets the stylus' location so that it can be rendered in the 3d environment.
        /// </summary>
        public Microsoft.DirectX.Vector3 StylusContinuousPosition 
        {
            set {
                this.stylusContinuousPosition.X = value.X; 
                this.stylusContinuousPosition.Y = value.Y; 
                this.stylusContinuousPosition.Z = value.Z; 
            }
        }
        public Microsoft.DirectX.Vector3 StylusDepressedPosition 
        {
            set { 
                this.stylusDepressedPosition.X = value.X; 
                this.stylusDepressedPosition.Y = value.Y; 
                this.stylusDepressedPosition.Z = value.Z; 
            }
        }
        #endregion

        /// <summary>
        /// If true, will draw the stylus continuous position.
        /// </summary>
        public bool DrawStylusPosition
        {
            set { drawStylusContinuousLastPosition = value; }
            get { return drawStylusContinuousLastPosition; }
        }
        
        /// <summary>
        /// If true, will only draw the currently rendered cyg.
        /// </summary>
        public bool DrawOnlySelectedCygs
        {
            set { drawOnlySelectedCygs = value; }
            get { return drawOnlySelectedCygs; }
        }
        /// <summary>
        /// Blinks the currently rendered cyg.
        /// </summary>
        public bool BlinkSelectedCyg
        {
            set { blinkSelectedCyg = value; }
            get { return blinkSelectedCyg; }
        }
        /// <summary>
        /// If true, draws cigs.
        /// </summary>
        public bool DrawCygs
        {
            set { drawCygs = value; }
            get { return drawCygs; }
        }
        /// <summary>
        /// If true, draws a horizontal plane at the Z=0.
        /// </summary>
        public bool DrawGround
        {
            get
            {
                return drawGround;
            }
            set
            {
                drawGround = value;
            }
        }
        /// <summary>
        /// If true, draws two vertical side walls.
        /// </summary>
        public bool DrawSky
        {
            get
            {
                return drawSky;
            }
            set
            {
                drawSky = value;
            }
        }
        /// <summary>
        /// If true, draws an X, Y axis along Z=0, and a Z axis along X=0 and Y=0.
        /// </summary>
        public bool DrawAxis
        {
            get { return drawAxis; }
            set { drawAxis = value; }
        }
        /// <summary>
        /// If true, draws "+rX", "+rY", "+rZ" next to the axis (<see cref="DrawAxis"/>).
        /// </summary>
        public bool DrawAxisLabels
        {
            get { return drawAxisLabels; }
            set { drawAxisLabels = value; }
        }
        public bool DrawAltimeter
        {
            get { return drawAltimeter; }
            set { drawAltimeter = value; }
        }
        public bool DrawBoundingCylinder
        {
            get { return drawBoundingCylinder; }
            set { drawBoundingCylinder = value; }
        }
        public bool DrawStylusContinuousSprite
        {
            get { return drawStylusContinuousPositionSprite; }
            set { drawStylusContinuousPositionSprite = value; }
        }
        public bool DrawStylusDepressedSprite
        {
            get { return drawStylusDepressedPositionSprite; }
            set { drawStylusDepressedPositionSprite = value; }
        }
        
        /// <summary>
        /// <see cref="TorvoZa.CurrentYearGrowth"/> index that should be emphasized.
        /// </summary>
        public int CygIndex
        {
            // This is a position in the enumeration of PlantPatch.Cygs, with no range check here.
            set { cygIdx = value; }
            get { return cygIdx; }
        }
        /// <summary>
        /// Null is allowed and draws no segments. The patch is held by reference and its Cygs are
        /// enumerated every frame, so changes to the list show on the next Render.
        /// </summary>
        public TorvoZa.PlantPatch PlantPatch
        {
            set { plantPatch = value; }
        }
        #endregion

        //* Obreria base station properties
        /// <summary>
        /// If true it draws the box around the Obreria base station.
        /// </summary>
        public bool DrawObreriaBaseStation
        {
            set { 
                drawObreriaBaseStation = value; 
            }
            get
            {
                return drawObreriaBaseStation;
            }

        }

        #endregion
        #region Form contructor & deconstructors
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Sets what EndInit and the first device reset need. The cameras look at the scene the
        /// render methods draw: the ground square spans 0 to 1 in X and Y, and Z is up to 3.
        /// </summary>
        public PlantPatchRenderer()
        {
            InitializeComponent();

            presentParams = new PresentParameters();

            // 0 from +Y, 1 from +X, 2 from above, 3 low over the corner, 4 (default) high over it
            cameraEyePosition = new Vector3[] {
                new Vector3(0.5f, 5, 1.5f),
                new Vector3(5, 0.5f, 1.5f),
                new Vector3(1.5f, 1.5f, 8),
                new Vector3(4, 4, 1),
                new Vector3(4, 4, 4)};
            cameraLookAtPoint = new Vector3[] {
                new Vector3(0.5f, 0.5f, 1.5f),
                new Vector3(0.5f, 0.5f, 1.5f),
                new Vector3(0.5f, 0.5f, 0),
                new Vector3(0.5f, 0.5f, 1),
                new Vector3(0.5f, 0.5f, 1.5f)};
            cameraUp = new Vector3(0, 0, 1);

            axisFont = new System.Drawing.Font("Arial", 12);
            positionFont2d = new System.Drawing.Font("Arial", 10);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
                // The device's resources go as on a lost device, then the device and the fonts.
                if (d3dDevice != null)
                {
                    d3dDevice_DeviceLost(d3dDevice, null);
                    d3dDevice.Dispose();
                }
                axisFont.Dispose();
                positionFont2d.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(components);
            this.toolTip.AutoPopDelay = 15000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;

            this.Name = "PlantPatchRenderer";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(PlantPatchRenderer_KeyPress);
            this.Click += new System.EventHandler(PlantPatchRenderer_Click);
        }
        #region Initializer helper methods
        /// <summary>
        /// Empty because all device work waits for EndInit, so properties set between the two calls
        /// are already in place.
        /// </summary>
        public void BeginInit()
        {
        }
        public void EndInit()
        {
            // Skipped at design time so the designer never creates a device. InitializeDirect3D
            // reports DirectXException itself and returns false; rendering then stays paused.
            if (!this.DesignMode)
            {
                try
                {
                    if (!InitializeDirect3D())
                    {
                        renderPaused = true;
                    }
                }
                catch (Direct3DXException ex) 
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion
        #region Callback functions for handling renderer events
        private int renderFrameCount = 0;
        private ToolTip toolTip;

        private void PlantPatchRenderer_KeyPress(object sender, KeyPressEventArgs e)
        {
            char key = e.KeyChar;
            switch(key)
            {
                // Digits map one below themselves: '1'-'3' pick cameras 0-2, and both '0' and '4'
                // pick camera 3. Camera 4 is reached only by clicking or as the fallback, and
                // other keys are ignored.
                case '1':
                    this.CameraPositionIndex = 0;
                    break;
                case '2':
                    this.CameraPositionIndex = 1;
                    break;
                case '3':
                    this.CameraPositionIndex = 2;
                    break;
                case '0':
                case '4':
                    this.CameraPositionIndex = 3;
                    break;
            }
        }
        private void PlantPatchRenderer_Click(object sender, System.EventArgs e)
        {
            // A click steps through every camera and wraps, so with five cameras index 4 goes back
            // to 0. It writes the field directly, without the range check in CameraPositionIndex.
            cameraIndex = (cameraIndex + 1) % cameraEyePosition.Length;
        }
        #endregion
        #region Direct 3D Event handling
        /// <summary>
        /// Creates the Direct3D device and hooks its events.
        /// </summary>
        /// <returns>True if successful, false if not.</returns>
        private bool InitializeDirect3D()
        {
            try
            {
                // Windowed mode with no back-buffer width lets Direct3D take the width from the
                // control's client area. The height is copied from the control at this moment.
                presentParams.DeviceWindow = this;
                presentParams.Windowed = true;
                // Give us the fastest flip (none if possible)
                presentParams.PresentationInterval = PresentInterval.Immediate;
                // Discard lets the driver drop the back buffer's contents after Present, so every
                // frame must be drawn in full; Render clears and redraws everything each time.
                presentParams.SwapEffect = SwapEffect.Discard;
                presentParams.PresentFlag = PresentFlag.DiscardDepthStencil;
                presentParams.EnableAutoDepthStencil = true;
                // use default depth buffer bit depth (also stencil bit depth)
                presentParams.AutoDepthStencilFormat = DepthFormat.D16;
                presentParams.BackBufferHeight = this.Height;
                presentParams.BackBufferFormat = Format.Unknown;

                // Get the capabilities of the default adapter
                Caps currentCaps = Manager.GetDeviceCaps(Manager.Adapters.Default.Adapter, 
                    DeviceType.Hardware);

                // Software vertex processing always supported if all else fails
                CreateFlags devFlags = CreateFlags.SoftwareVertexProcessing;

                // Use hardware T&L if available
                if (currentCaps.DeviceCaps.SupportsHardwareTransformAndLight)
                    devFlags = CreateFlags.HardwareVertexProcessing;

                // Create the device
                d3dDevice = new Device(0, 
                    DeviceType.Hardware, this.Handle, devFlags, presentParams);

                // Hook the device resizing event
                d3dDevice.DeviceResizing += d3dDevice_CancelResize;

                // Hook the device reset event so we can set it up initially and when it
                // is reset in case of alt-tab or other event that requires a reset of the device.
                d3dDevice.DeviceLost += new EventHandler(this.d3dDevice_DeviceLost);
                // The reset handler is run once by hand right after hooking, so first setup and
                // every later reset go through the same code.
                d3dDevice.DeviceReset += new EventHandler(this.d3dDevice_DeviceReset);

                // Call to our setup functions so that we can setup the device the first time.
                d3dDevice_DeviceReset(d3dDevice, null);

                // Updates frame
                renderPaused = false;

                return true;
            }
            catch(DirectXException ex)
            {
                MessageBox.Show("Error initializing the Direct3D device. You should exit the application.\n"+ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Sets up any vertex buffers in use.  This is called from d3dDevice_DeviceReset, after
        /// the device has been reset and the initial setup of the device has taken place.
        /// </summary>
        private void SetupVertexBuffers()
        {
            //* Draw the rulers
            drawAxisVertexBuffer = new VertexBuffer(
                typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored),
                6*3, // number of verticies
                d3dDevice,
                Usage.WriteOnly|Usage.Dynamic,
                Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format,
                Pool.Default
                );
            // The 18 vertices are read as pairs. Vertices 0-5 are the unit X, Y and Z lines from
            // the origin, and 6-17 are unit X and Y ticks at z = 1, 2 and 3. Other draws pick
            // sub-ranges by start vertex: 0 with count 2 gives the X and Y lines, and 4 with count
            // 1 gives the Z line. Reordering the first six vertices changes what those callers
            // draw.
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] axisLines = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[6*3];
            int i = 0;
            axisLines[i++].Position = new Vector3(0, 0, 0);
            axisLines[i++].Position = new Vector3(1, 0, 0);
            axisLines[i++].Position = new Vector3(0, 0, 0);
            axisLines[i++].Position = new Vector3(0, 1, 0);
            axisLines[i++].Position = new Vector3(0, 0, 0);
            axisLines[i++].Position = new Vector3(0, 0, 1);

            axisLines[i++].Position = new Vector3(0, 0, 1);
            axisLines[i++].Position = new Vector3(1, 0, 1);

            axisLines[i++].Position = new Vector3(0, 0, 1);
            axisLines[i++].Position = new Vector3(0, 1, 1);

            axisLines[i++].Position = new Vector3(0, 0, 2);
            axisLines[i++].Position = new Vector3(1, 0, 2);

            axisLines[i++].Position = new Vector3(0, 0, 2);
            axisLines[i++].Position = new Vector3(0, 1, 2);
            
            axisLines[i++].Position = new Vector3(0, 0, 3);
            axisLines[i++].Position = new Vector3(1, 0, 3);

            axisLines[i++].Position = new Vector3(0, 0, 3);
            axisLines[i++].Position = new Vector3(0, 1, 3);

            // Fill in color
            int j;
            for (j = 0; j < axisLines.Length; j++ )
                axisLines[j].Color = System.Drawing.Color.Black.ToArgb();
            // Copy to buffer
            drawAxisVertexBuffer.SetData(axisLines, 0, LockFlags.None);

            //* Draw the obreria base station box
            drawObreriaBaseStationVertexBuffer = new VertexBuffer(
                typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored),
                24, // number of verticies
                d3dDevice,
                Usage.WriteOnly|Usage.Dynamic,
                Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format,
                Pool.Default
                );

            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] obreriaBaseLines = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[24];
            i = 0;
            // Bottom sqaure
            obreriaBaseLines[i++].Position = new Vector3(0, 0, 0);
            obreriaBaseLines[i++].Position = new Vector3(1, 0, 0);
            obreriaBaseLines[i++].Position = new Vector3(0, 0, 0);
            obreriaBaseLines[i++].Position = new Vector3(0, 1, 0);
            obreriaBaseLines[i++].Position = new Vector3(0, 1, 0);
            obreriaBaseLines[i++].Position = new Vector3(1, 1, 0);
            obreriaBaseLines[i++].Position = new Vector3(1, 0, 0);
            obreriaBaseLines[i++].Position = new Vector3(1, 1, 0);
            // Front-left edge
            obreriaBaseLines[i++].Position = new Vector3(0, 0, 0);
            obreriaBaseLines[i++].Position = new Vector3(0, 0, 1);
            // Back-left edge
            obreriaBaseLines[i++].Position = new Vector3(0, 1, 0);
            obreriaBaseLines[i++].Position = new Vector3(0, 1, 1);
            // Back-right edge
            obreriaBaseLines[i++].Position = new Vector3(1, 1, 0);
            obreriaBaseLines[i++].Position = new Vector3(1, 1, 1);
            // Front-right edge
            obreriaBaseLines[i++].Position = new Vector3(1, 0, 0);
            obreriaBaseLines[i++].Position = new Vector3(1, 0, 1);
            // Top square
            obreriaBaseLines[i++].Position = new Vector3(0, 0, 1);
            obreriaBaseLines[i++].Position = new Vector3(1, 0, 1);
            
            obreriaBaseLines[i++].Position = new Vector3(0, 0, 1);
            obreriaBaseLines[i++].Position = new Vector3(0, 1, 1);
            
            obreriaBaseLines[i++].Position = new Vector3(0, 1, 1);
            obreriaBaseLines[i++].Position = new Vector3(1, 1, 1);

            obreriaBaseLines[i++].Position = new Vector3(1, 0, 1);
            obreriaBaseLines[i++].Position = new Vector3(1, 1, 1);
            
            // Fill in color
            for (j = 0; j < obreriaBaseLines.Length; j++ )
                obreriaBaseLines[j].Color = System.Drawing.Color.Black.ToArgb();
            // Copy to buffer
            drawObreriaBaseStationVertexBuffer.SetData(obreriaBaseLines, 0, LockFlags.None);
        }
        /// <summary>
        /// Sets up meshes used in the scene.
        /// </summary>
        private void SetupMeshes()
        {
            // Create our free-floating mesh
            stylusMesh = Mesh.Sphere(d3dDevice, dotRadius, 15, 15);
            // intensity of light that stylus reflects
            stylusContinuousMaterial.Ambient = System.Drawing.Color.Black;
            stylusContinuousMaterial.Diffuse = stylusContinuousColor;

            stylusDepressedMaterial.Ambient = System.Drawing.Color.Black;
            stylusDepressedMaterial.Diffuse = stylusDepressedColor;

            // A cylinder 1e-11 long is a flat disc of the dot's radius, used as a ground shadow.
            stylusShadowMesh = Mesh.Cylinder(d3dDevice, dotRadius, dotRadius, 0.00000000001f, 15, 1);
            stylusShadowMaterial.Ambient = System.Drawing.Color.Black;
            stylusShadowMaterial.Diffuse = System.Drawing.Color.Black;

            // Create the Axes labels
            GlyphMetricsFloat[] gmfs;
            // axisFont must be assigned before the first device reset, which runs from EndInit.
            axisFontMeshRX   = Mesh.TextFromFont(d3dDevice, axisFont, axisLabelRX, axisFontLumpiness, axisFontThickness, out gmfs );
            GlyphMetricsFloat[] gmfs2;
            axisFontMeshRY   = Mesh.TextFromFont(d3dDevice, axisFont, axisLabelRY, axisFontLumpiness, axisFontThickness, out gmfs2 );
            GlyphMetricsFloat[] gmfs3;
            axisFontMeshRZ   = Mesh.TextFromFont(d3dDevice, axisFont, axisLabelRZ, axisFontLumpiness, axisFontThickness, out gmfs3 );
            axisMaterial.Ambient = System.Drawing.Color.LightGray;
            axisMaterial.Diffuse = System.Drawing.Color.LightGray;

            // Light post (csg)
            cygMesh = Mesh.Cylinder(d3dDevice, boundingCylinderRadius, 0.3f, 1, 30, 30);
            cygMaterial.Ambient = System.Drawing.Color.Black;
            cygMaterial.Diffuse = cygColor;
            cygSelectedMaterial.Ambient = System.Drawing.Color.Black;
            cygSelectedMaterial.Diffuse = cygSelectedColor;

            // Ground
            groundMesh = Mesh.Polygon(d3dDevice, 1.0f, 4);
            
            groundMaterial.Ambient = groundColor;
            groundMaterial.Diffuse = groundColor;
            
            // Obreria base station mesh
            obreriaBaseStationMesh = Mesh.Box(d3dDevice, obreriaBaseStationSize, obreriaBaseStationSize, obreriaBaseStationSize);
           
            obreriaBaseStationMaterial.Ambient = System.Drawing.Color.Gray;
            obreriaBaseStationMaterial.Diffuse = System.Drawing.Color.Gray;
            
            skyMaterial.Ambient = skyColor;
            skyMaterial.Diffuse = skyColor;

            // Boundign cylinder
            Assembly myAssembly;
            System.IO.Stream stream;
            myAssembly = Assembly.GetExecutingAssembly();
            // The name must match the embedded resource exactly. GetManifestResourceStream returns
            // null when it is missing.
            stream = myAssembly.GetManifestResourceStream("ValrovoApplication.black_a10.tga");
            boundingCylinderTexture = TextureLoader.FromStream(d3dDevice, stream);
            stream.Close();
            // A length of 0.00001 makes this cylinder a flat disc.
            boundingCylinderMesh = Mesh.Cylinder(d3dDevice, boundingCylinderRadius, boundingCylinderRadius, 0.00001f, 30, 1);
            boundingCylinderMaterial.Ambient = cylinderColor;
            boundingCylinderMaterial.Diffuse = cylinderColor;
        }
        /// <summary>
        /// Sets up the view and projection matrices, 3d environment, lights.
        /// This is called from d3dDevice_DeviceReset, after
        /// the device has been reset and the initial setup of the device has taken place.
        /// </summary>
        private void SetupMatrices()
        {
            // Setup the world, view, and projection matrices
            d3dDevice.Transform.View = Matrix.LookAtLH(
                cameraEyePosition[defaultCameraIndex],
                cameraLookAtPoint[defaultCameraIndex],
                cameraUp
                );

            // This sets a 45° vertical field of view and a fixed aspect ratio of 0.35 (width over
            // height), not taken from the control. Near is 0.1 and far is 600 scene units, which
            // is 60,000 input units at drawingScale.
            d3dDevice.Transform.Projection = Matrix.PerspectiveFovLH(
                (float)Math.PI / 4 /*45 degrees*/,
                0.35f,
                0.1f,
                600.0f // 600 units is the max distance away from the camera
                );
        }
        /// <summary>
        /// Allows the rendering of "upright text" in 3D, meaning that it's 
        /// readable from the point of view of a normal camera, as opposed to
        /// horizontal text, seen when looking down the Z from above.
        /// 
        /// This was found for a mailing list / ng re: 3D text in DirectX.
        /// </summary>
        private Microsoft.DirectX.Matrix OrientText()
        {
            // Text meshes are built lying in the XY plane. The 90° turn about X stands them up
            // with Z as up.
            Matrix scaleMat = Matrix.Identity;
            Matrix rotateX  = Matrix.Identity, rotateZ        = Matrix.Identity;

            scaleMat.Scale(0.2f, 0.2f, 0.2f);  // ... make the words smaller ...
            rotateX.RotateX(Geometry.DegreeToRadian(90.0f));    // ... flip it around ...
            rotateZ.RotateZ(Geometry.DegreeToRadian(-30.0f));    // ... rotate it around the axis at an slight angle ...

            // With row vectors the scale acts first, then the turn about X, then the turn about Z.
            return scaleMat * rotateX * rotateZ;    // ... do it in this order ...
        }
        /// <summary>
        /// Call this from a timer or Idle kind of event handler
        /// Updates and renders the scene using Direct 3D.
        /// </summary>
        public void Render()
        {
            try 
            {
                // This throws DeviceLostException or DeviceNotResetException before anything is
                // drawn when the device is unusable, and each catch below handles one of them.
                d3dDevice.TestCooperativeLevel();
                // Calculate our matrices
                d3dDevice.Transform.View = Matrix.LookAtLH(cameraEyePosition[cameraIndex], cameraLookAtPoint[cameraIndex], cameraUp);

                // Depth is cleared to 1.0, the far plane, so the first thing drawn at a pixel
                // always passes LessEqual.
                d3dDevice.Clear(
                    Microsoft.DirectX.Direct3D.ClearFlags.Target | Microsoft.DirectX.Direct3D.ClearFlags.ZBuffer, 
                    baseClearColor, 1.0f, 0);
                d3dDevice.BeginScene();

                if (drawSky)
                    RenderSky();

                if (drawGround)
                    RenderGround();

                if (drawAxis)
                    RenderAxis();
                
                if (drawObreriaBaseStation)
                    RenderObreriaBaseStation();

                if (drawAltimeter)
                    RenderStylusContinuousAltimeter();
                
                if (drawStylusContinuousLastPosition)
                    RenderStylusContinuousMesh();

                // This renders both stylus sprites
                if(drawStylusContinuousPositionSprite || drawStylusDepressedPositionSprite)
                    RenderStylusTextSprites();

                if (drawCygs)
                    RenderCygs();

                // This is drawn after everything else. With the blending set on reset, any
                // translucent texels show what is already in the frame behind them.
                if (drawBoundingCylinder)
                    RenderBoundingCylinder();

                d3dDevice.EndScene();
                d3dDevice.Present();

                // Only frames that reach Present are counted; the blink cycle reads this count.
                renderFrameCount++;
            }
            catch (DeviceLostException)
            {
                int result;
                // While the device reports the code below, this polls every 250 ms and blocks the
                // calling thread. The frame is skipped, and a later Render tries again.
                d3dDevice.CheckCooperativeLevel(out result);
                while(result == -2005530520)
                {
                    Thread.Sleep(250);
                    d3dDevice.CheckCooperativeLevel(out result);
                }
            }
            catch (DeviceNotResetException)
            {
                // Device has been lost and can now be recovered, so let's do it
                // Reset: Parameters: direct3D device, a reference to our presentation parameters.
                d3dDevice.Reset(new PresentParameters[]{ presentParams });
            }
        }
        /// <summary>
        /// Draws the axis lines and, if enabled, their labels.
        /// </summary>
        private void RenderAxis()
        {
            // Always render the ruler at origin
            d3dDevice.Material = axisMaterial;
            d3dDevice.Transform.World = Microsoft.DirectX.Matrix.Identity;

            d3dDevice.SetStreamSource(0, drawAxisVertexBuffer, 0);
            // A LineList count is the number of vertex pairs, so 18 vertices make 9 lines, which
            // is the whole buffer.
            d3dDevice.DrawPrimitives(PrimitiveType.LineList, 0, 9 /* size of axisLines - 1 */);

            // Draw the second Z axis at x = 0 and y = 0
            Matrix scaleMatrix = Matrix.Identity;
            scaleMatrix.Scale(1, 1, 3);
            d3dDevice.Transform.World = Matrix.Identity * scaleMatrix;
            d3dDevice.SetStreamSource(0, drawAxisVertexBuffer, 0);
            // This starts at vertex 4, the Z unit line. Scaled by 3 in Z it reaches z = 3, the
            // height of the top ticks, the walls and the bounding-cylinder floors.
            d3dDevice.DrawPrimitives(PrimitiveType.LineList, 4, 1 /* size of axisLines - 1 */);

            if (drawAxisLabels) {
                Microsoft.DirectX.Matrix offsetMat = Matrix.Identity;

                d3dDevice.Transform.World = OrientText(); 
                offsetMat = Matrix.Identity;
                // Each label starts from OrientText's matrix and is then moved: +rX just past the
                // X axis end at x = 1, +rY near y = 1, and +rZ above the Z axis top at z = 3.
                offsetMat.Translate(1, 0, -0.2f);
                d3dDevice.Transform.World *= offsetMat;

                axisFontMeshRX.DrawSubset(0);
                // axisFontMeshY
                d3dDevice.Transform.World = OrientText(); // reset world state

                offsetMat = Matrix.Identity;
                offsetMat.Translate(-0.5f, 1, -0.3f);
                d3dDevice.Transform.World *= offsetMat;
                
                axisFontMeshRY.DrawSubset(0);

                // axisFontMeshZ
                d3dDevice.Transform.World = OrientText(); // reset world state

                offsetMat = Matrix.Identity;
                offsetMat.Translate(0, 0, 3.2f);
                d3dDevice.Transform.World *= offsetMat;

                axisFontMeshRZ.DrawSubset(0);
            }
        }
        private void RenderAxisAltimeter(Microsoft.DirectX.Vector3 vector,  System.Drawing.Color color)
        {
            Microsoft.DirectX.Matrix worldMat       = Matrix.Identity, 
                                     scaleMat       = Matrix.Identity, 
                                     translateMat   = Matrix.Identity,
                                     rotateMat      = Matrix.Identity;
            
            Microsoft.DirectX.Direct3D.Material lineMaterial = new Microsoft.DirectX.Direct3D.Material();
            lineMaterial.Ambient = color;
            lineMaterial.Diffuse = color;            
            d3dDevice.Material = lineMaterial;

            // Draw X axis lines
            scaleMat = Matrix.Identity; scaleMat.Scale(1, 1, 3);
            // The X marker is the Z line, 3 tall, standing on the X axis at x = X·0.01. Example: X
            // 150 puts it at x = 1.5.
            translateMat = Matrix.Identity; translateMat.Translate(vector.X*drawingScale, 0, 0);
            d3dDevice.Transform.World = Matrix.Identity * scaleMat * translateMat;
            d3dDevice.SetStreamSource(0, drawAxisVertexBuffer, 0);
            d3dDevice.DrawPrimitives(PrimitiveType.LineList, 4, 1 /* size of axisLines - 1 */);

            // Draw Y axis lines
            scaleMat = Matrix.Identity; scaleMat.Scale(1, 1, 3);
            // The Y marker is the same line standing on the Y axis at y = Y·0.01.
            translateMat = Matrix.Identity; translateMat.Translate(0, vector.Y*drawingScale, 0);
            d3dDevice.Transform.World = Matrix.Identity * scaleMat * translateMat;
            d3dDevice.SetStreamSource(0, drawAxisVertexBuffer, 0);
            d3dDevice.DrawPrimitives(PrimitiveType.LineList, 4, 1 /* size of axisLines - 1 */);

            // Draw a small cross at the Z height
            translateMat = Matrix.Identity;
            scaleMat = Matrix.Identity; scaleMat.Scale(0.1f, 0.1f, 0.1f);
            rotateMat = Matrix.Identity;
            worldMat = Matrix.Identity; worldMat.Translate(0, 0, vector.Z*drawingScale);
            d3dDevice.Transform.World = Matrix.Identity * translateMat * scaleMat * rotateMat * worldMat;
            d3dDevice.SetStreamSource(0, drawAxisVertexBuffer, 0);
            // Vertices 0-3 are the X and Y unit lines. Scaled by 0.1, they form a 0.1-long cross
            // at x = y = 0 and z = Z·0.01. Example: Z 120 puts it at z = 1.2.
            d3dDevice.DrawPrimitives(PrimitiveType.LineList, 0, 2);
        }
        private void RenderStylusContinuousAltimeter()
        {
            RenderAxisAltimeter(stylusContinuousPosition, System.Drawing.Color.Black);
        }
        /// <summary>
        /// Renders a cylinder that represents the cyg.
        /// </summary>
        private void RenderCyg(TorvoZa.CurrentYearGrowth cyg)
        {
            // If we know everything about this cyg, render a light post (csg)
            if (cyg.BasePointIsSet && cyg.TipPointIsSet && cyg.BaseDiameterIsSet)
            {
                // Full data draws a tapered cylinder, wide at BasePoint. No material is set here;
                // the caller sets it before each call.
                Microsoft.DirectX.Matrix scaleMat       = Matrix.Identity,
                                         movetoOriginMat= Matrix.Identity,
                                         rotateMat      = Matrix.Identity,
                                         translateMat   = Matrix.Identity;

                // Example: BaseDiameter 2 and Length 50 give a scale of (0.04, 0.04, 0.5). The
                // mesh radii 0.5 and 0.3 become 0.02 and 0.012, and the segment stands 0.5 scene
                // units long.
                scaleMat.Scale(cyg.BaseDiameter*drawingScale*2, cyg.BaseDiameter*drawingScale*2, cyg.Length*drawingScale);
                // Mesh.Cylinder is built centred on the origin along Z, from −0.5 to +0.5, with
                // radius1 at the −Z end. After scaling it spans −Length/2 to +Length/2, and this
                // shift puts the wide end at z = 0, where the rotation pivots. Example: Length 50
                // gives a shift of 0.25.
                movetoOriginMat.Translate(0, 0, (cyg.Length/2)*drawingScale);
                // ... steps from http://www.gamedev.net/community/forums/viewreply.asp?ID=969898
                Microsoft.DirectX.Vector3 v1_unit = new Microsoft.DirectX.Vector3(0.0f, 0.0f, 1.0f);
                Microsoft.DirectX.Vector3 v2_unit = cyg.Vector;
                Microsoft.DirectX.Vector3 v3_cross = Microsoft.DirectX.Vector3.Cross(v1_unit, v2_unit);
                float v4_crossMag = v3_cross.Length();
                v3_cross.Normalize(); // Normalize the axis, obviously
                // Atan2 of |cross| and dot gives the angle between +Z and Vector whatever the
                // length of Vector, because both terms carry the same factor |Vector|. Vector
                // therefore need not be a unit vector. Example: Vector (0, 3, 3) gives |cross| 3
                // and dot 3, an angle of 45°.
                float v5_angle = (float) Math.Atan2(v4_crossMag, Microsoft.DirectX.Vector3.Dot(v1_unit, v2_unit));
                // ... create a matrix to rotate it ...
                rotateMat.RotateAxis(v3_cross, v5_angle);
                translateMat.Translate(cyg.BasePoint*drawingScale);
                
                // DirectX matrices act on row vectors, so the leftmost factor applies first. The
                // cylinder is scaled, slid so its wide end sits at the origin, turned about that
                // end, then moved to BasePoint. Swapping any two of these distorts or misplaces
                // the segment.
                d3dDevice.Transform.World = Matrix.Identity * scaleMat * movetoOriginMat * rotateMat * translateMat;
                cygMesh.DrawSubset(0); // draw a slightly weird cylinder
                
            }
            // If we have base and tip, we can show the cyg axis
            else if (cyg.BasePointIsSet && cyg.TipPointIsSet)
            {
                Microsoft.DirectX.Matrix scaleMat       = Matrix.Identity,
                                         rotateMat      = Matrix.Identity,
                                         translateMat   = Matrix.Identity;

                // Only the Z unit line is drawn below, so scaling Z alone stretches it to the
                // segment length. X and Y scale do not affect a line along Z.
                scaleMat.Scale(1, 1, cyg.Length*drawingScale);

                // ... steps from http://www.gamedev.net/community/forums/viewreply.asp?ID=969898
                Microsoft.DirectX.Vector3 v1_unit = new Microsoft.DirectX.Vector3(0.0f, 0.0f, 1.0f);
                Microsoft.DirectX.Vector3 v2_unit = cyg.Vector;
                Microsoft.DirectX.Vector3 v3_cross = Microsoft.DirectX.Vector3.Cross(v1_unit, v2_unit);
                float v4_crossMag = v3_cross.Length();
                v3_cross.Normalize(); // Normalize the axis, obviously
                float v5_angle = (float) Math.Atan2(v4_crossMag, Microsoft.DirectX.Vector3.Dot(v1_unit, v2_unit));
                // ... create a matrix to rotate it ...
                rotateMat.RotateAxis(v3_cross, v5_angle);
                translateMat.Translate(cyg.BasePoint*drawingScale);
                
                d3dDevice.Transform.World = Matrix.Identity * scaleMat * rotateMat * translateMat;
                
                d3dDevice.SetStreamSource(0, drawAxisVertexBuffer, 0);
                // Start vertex 4 with one primitive draws only the Z unit line, (0,0,0) to
                // (0,0,1).
                d3dDevice.DrawPrimitives(PrimitiveType.LineList, 4, 1 /* size of axisLines - 1 */);
            }
            else if (cyg.BasePointIsSet)
            {
                // With only the base known, a stylus-sized dot marks it. Without BasePoint nothing
                // is drawn for this segment.
                d3dDevice.Transform.World = Microsoft.DirectX.Matrix.Translation(cyg.BasePoint*drawingScale);
                stylusMesh.DrawSubset(0);
            }
        }
        private void RenderCygShadow(TorvoZa.CurrentYearGrowth cyg)
        {
            Microsoft.DirectX.Matrix scaleMat       = Matrix.Identity,
                                         movetoOriginMat= Matrix.Identity,
                                         rotateMat      = Matrix.Identity,
                                         translateMat   = Matrix.Identity;

            scaleMat.Scale(cyg.BaseDiameter, cyg.BaseDiameter, cyg.Length);
            movetoOriginMat.Translate(0, 0, cyg.Length/2);
            // ... steps from http://www.gamedev.net/community/forums/viewreply.asp?ID=969898
            Microsoft.DirectX.Vector3 v1_unit = new Microsoft.DirectX.Vector3(0.0f, 0.0f, 1.0f);
            Microsoft.DirectX.Vector3 v2_unit = cyg.Vector;
            Microsoft.DirectX.Vector3 v3_cross = Microsoft.DirectX.Vector3.Cross(v1_unit, v2_unit);
            float v4_crossMag = v3_cross.Length();
            v3_cross.Normalize(); // Normalize the axis, obviously
            float v5_angle = (float) Math.Atan2(v4_crossMag, Microsoft.DirectX.Vector3.Dot(v1_unit, v2_unit));
            // ... create a matrix to rotate it ...
            rotateMat.RotateAxis(v3_cross, v5_angle);
            translateMat.Translate(cyg.BasePoint);

            // Scales X and Y to the scene and flattens Z, so the shadow lies on the ground below
            // the segment.
            Microsoft.DirectX.Matrix shrinkMat = Matrix.Identity;
            shrinkMat.M11 = drawingScale;
            shrinkMat.M22 = drawingScale;
            shrinkMat.M33 = 0;

            d3dDevice.Transform.World = Matrix.Identity * scaleMat * movetoOriginMat * rotateMat * translateMat * shrinkMat;
            
            cygMesh.DrawSubset(0);
        }
        /// <summary>
        /// Draws a plane using the floor mesh.
        /// </summary>
        private void RenderGround()
        {
            d3dDevice.Transform.World = Microsoft.DirectX.Matrix.Identity;
            Microsoft.DirectX.Matrix rotMat = Microsoft.DirectX.Matrix.Identity;
            rotMat.RotateZ(Geometry.DegreeToRadian(45));
            d3dDevice.Transform.World *= rotMat;

            Microsoft.DirectX.Matrix transMat = Microsoft.DirectX.Matrix.Identity;
            // With the 45° turn and the 0.5 shift, the 1-unit square covers x and y from 0 to 1,
            // the span of the X and Y axes. Lowering it 0.001 below z = 0 keeps shadows, axis
            // lines and marks drawn at or just above z = 0 in front of it in the depth test.
            transMat.Translate(0.5f, 0.5f, -0.001f);
            d3dDevice.Transform.World *= transMat;

            d3dDevice.Material = groundMaterial;
            groundMesh.DrawSubset(0);
        }
        /// <summary>
        /// Draws the obreria magnetic field generator box.  The measurements are a indeterminate.
        /// The box is raised 1.5 units above the ground and outlined in black.
        /// </summary>
        private void RenderObreriaBaseStation()
        {
            Microsoft.DirectX.Direct3D.Material lineMat1;
            Microsoft.DirectX.Matrix worldMat = Matrix.Identity, offsetMat = Matrix.Identity;
            // ... create base solid cube (clear to the base?)
            worldMat = Matrix.Identity; // reset world state
            // Mesh.Box is centred on the origin, so shifting by half the size (0.6) puts its
            // corner at x = y = 0. Its centre sits at z = 1.5, so the box spans z from 0.9 to 2.1.
            offsetMat = Matrix.Identity; offsetMat.Translate(obreriaBaseStationSize/2, obreriaBaseStationSize/2, 1.5f);
            worldMat *= offsetMat;
            
            d3dDevice.Transform.World = worldMat;
            d3dDevice.Material = obreriaBaseStationMaterial;
            // The solid is drawn with Less and the outline with LessEqual. Edge lines at exactly
            // the depth of the faces still pass the test and show on top.
            d3dDevice.RenderState.ZBufferFunction = Compare.Less;
            obreriaBaseStationMesh.DrawSubset(0);

            lineMat1 = new Material(); lineMat1.Ambient = System.Drawing.Color.Black; lineMat1.Diffuse  = System.Drawing.Color.Black;
            d3dDevice.Material = lineMat1;

            worldMat = Matrix.Identity; d3dDevice.Transform.World = worldMat;
            // The outline buffer is a unit cube from (0,0,0) to (1,1,1). It is centred on the
            // origin, scaled by the box size, then given the same shift as the solid, so the 12
            // edges land on the box faces.
            offsetMat = Matrix.Identity; offsetMat.Translate(-0.5f, -0.5f, -0.5f);
            d3dDevice.Transform.World *= offsetMat;
            // ... reset the scale up (this affects the stylus dot too?) ...
            offsetMat = Matrix.Identity; offsetMat.Scale(obreriaBaseStationSize, obreriaBaseStationSize, obreriaBaseStationSize);
            d3dDevice.Transform.World *= offsetMat;
            
            // ... return to obreria alignment ...
            offsetMat = Matrix.Identity; offsetMat.Translate(obreriaBaseStationSize/2, obreriaBaseStationSize/2, 1.5f);
            d3dDevice.Transform.World *= offsetMat;
            
            // ... reset the z-buffer function ...
            d3dDevice.RenderState.ZBufferFunction = Compare.LessEqual;
            d3dDevice.SetStreamSource(0, drawObreriaBaseStationVertexBuffer, 0);
            // The 24 vertices make the cube's 12 edge lines.
            d3dDevice.DrawPrimitives(PrimitiveType.LineList, 0, 12 /* size of obreriaBaseLines - 1 */);
        }
        private void RenderSky()
        {
            d3dDevice.Transform.World = Microsoft.DirectX.Matrix.Identity;
            
            // ... bend the floor plane so that it's the page side of the board ...
            Microsoft.DirectX.Matrix rotMat = Matrix.Identity;
            rotMat.RotateZ(Geometry.DegreeToRadian(45));
            d3dDevice.Transform.World *= rotMat;
            
            Microsoft.DirectX.Matrix transMat = Microsoft.DirectX.Matrix.Identity;
            transMat.Translate(-0.5f, 0.5f, 0);
            d3dDevice.Transform.World *= transMat;

            // ... draw ruler side wall ...
            Microsoft.DirectX.Matrix yRot90Mat = Microsoft.DirectX.Matrix.Identity;
            yRot90Mat.RotateY(Geometry.DegreeToRadian(90));
            d3dDevice.Transform.World *= yRot90Mat;
            Microsoft.DirectX.Matrix scaleMat90 = Matrix.Identity;
            // Each wall reuses the ground square, stood on edge and stretched ×3 along Z so it
            // reaches z = 3.
            scaleMat90.Scale(1, 1, 3);
            d3dDevice.Transform.World *= scaleMat90;
            Microsoft.DirectX.Matrix ruleSideTransMat = Matrix.Identity;
            // The final −0.01 shift in X and Y is applied in world space. It moves the wall off
            // the plane of the axis lines, so those lines do not share its depth.
            ruleSideTransMat.Translate(-0.01f, -0.01f, 0f);
            d3dDevice.Transform.World *= ruleSideTransMat;
            d3dDevice.Material = skyMaterial;
            groundMesh.DrawSubset(0);

            // ... draw rodent side wall ...
            d3dDevice.Transform.World = Matrix.Identity; // reset world
            rotMat = Matrix.Identity;
            rotMat.RotateZ(Geometry.DegreeToRadian(45));
            d3dDevice.Transform.World *= rotMat;
            
            // slide it into place with "Translate"
            transMat = Matrix.Identity;
            transMat.Translate(0.5f, -0.5f, 0);
            d3dDevice.Transform.World *= transMat;
            
            Microsoft.DirectX.Matrix xRot90Mat = Microsoft.DirectX.Matrix.Identity;
            xRot90Mat.RotateX(Geometry.DegreeToRadian(-90));
            d3dDevice.Transform.World *= xRot90Mat;
            Microsoft.DirectX.Matrix scaleMat90_2 = Matrix.Identity;
            scaleMat90_2.Scale(1, 1, 3);
            d3dDevice.Transform.World *= scaleMat90_2;
            Microsoft.DirectX.Matrix rodentSideTransMat = Matrix.Identity;
            rodentSideTransMat.Translate(-0.01f, -0.01f, 0f);
            d3dDevice.Transform.World *= rodentSideTransMat;
            d3dDevice.Material = skyMaterial;
            groundMesh.DrawSubset(0);
        }
        /// <summary>
        /// Part of the rendering list.
        /// Uses the 2D font to render text overlayed on the screen during the Render method.
        /// Only renders 2D so far.
        /// </summary>
        private void RenderStylusTextSprites()
        {
            StringBuilder builder = new StringBuilder();
            if (drawStylusContinuousPositionSprite)
            {
                builder.Append("Realtime ");
                // The format "000000.00" pads to six integer digits and two decimals: 12.5 prints
                // as 000012.50, and −3 as -000003.00.
                builder.Append( stylusContinuousPosition.X.ToString("000000.00") );
                builder.Append( ", " );
                builder.Append( stylusContinuousPosition.Y.ToString("000000.00") );
                builder.Append( ", " );
                builder.Append( stylusContinuousPosition.Z.ToString("000000.00") );
                builder.Append("\n");
            }

            if (drawStylusDepressedPositionSprite)
            {
                builder.Append("Stylusbtn ");
                builder.Append( stylusDepressedPosition.X.ToString("000000.00") );
                builder.Append( ", " );
                builder.Append( stylusDepressedPosition.Y.ToString("000000.00") );
                builder.Append( ", " );
                builder.Append( stylusDepressedPosition.Z.ToString("000000.00") );
            }
            // Both readouts go into one string drawn at pixel (10, 10); the newline puts the
            // stylus-button line under the realtime line.
            positionD3dFont2d.DrawText(null, builder.ToString(), 10, 10, System.Drawing.Color.Black);
        }
        private void RenderStylusDepressedLastPosition()
        {
            Microsoft.DirectX.Matrix translateMat   = Matrix.Identity;
            
            d3dDevice.Transform.World = Matrix.Identity;
            // Move the dot right
            translateMat = Matrix.Identity; translateMat.Translate(drawingScale, drawingScale, drawingScale);
            d3dDevice.Transform.World *= translateMat;
            
            translateMat = Matrix.Identity; translateMat.Translate(stylusDepressedPosition*drawingScale);
            d3dDevice.Transform.World *= translateMat;
            d3dDevice.Material = stylusDepressedMaterial;
            stylusMesh.DrawSubset(0);
        }
        /// <summary>
        /// Renders a dot with a black shadow at the cyg's reference point.
        /// </summary>
        private void RenderCygReferencePoint(TorvoZa.CurrentYearGrowth cyg)
        {
            Microsoft.DirectX.Matrix scaleMat       = Matrix.Identity, 
                                     translateMat   = Matrix.Identity;
            
            d3dDevice.Transform.World = Matrix.Identity;
            // The dot is drawn 0.01 off the reference point on every axis, which is one input unit
            // after scaling.
            translateMat = Matrix.Identity; translateMat.Translate(drawingScale, drawingScale, drawingScale);
            d3dDevice.Transform.World *= translateMat;
            
            translateMat = Matrix.Identity; translateMat.Translate(cyg.ReferencePoint*drawingScale);
            d3dDevice.Transform.World *= translateMat;

            stylusMesh.DrawSubset(0);
            
            d3dDevice.Transform.World = Matrix.Identity;
            translateMat = Matrix.Identity; translateMat.Translate(drawingScale, drawingScale, 0);
            d3dDevice.Transform.World *= translateMat;
            // A Z scale of 0 flattens the disc. The 0.0001 lift that follows keeps it above z = 0
            // lines and the ground at −0.001.
            scaleMat = Matrix.Identity; scaleMat.Scale(1.2f, 1.2f, 0.0f);
            d3dDevice.Transform.World *= scaleMat;
            translateMat = Matrix.Identity; translateMat.Translate(cyg.ReferencePoint.X*drawingScale, cyg.ReferencePoint.Y*drawingScale, 0.0001f);
            d3dDevice.Transform.World *= translateMat;
            d3dDevice.Material = stylusShadowMaterial;
            stylusShadowMesh.DrawSubset(0);
        }
        private void RenderBoundingCylinder()
        {
            Microsoft.DirectX.Matrix translateMat   = Matrix.Identity;
            
            d3dDevice.Transform.World = Matrix.Identity;
            d3dDevice.Material = boundingCylinderMaterial;

            // The texture is bound only for these discs and unbound after them, so later draws are
            // not textured with it.
            d3dDevice.SetTexture(0, boundingCylinderTexture);
            // ... create 3 floors (like 3 stories)...
            for (int j = 0; j < 3; j++)
            {
                // Each floor is a near-flat disc of radius 0.5 centred at (0.5, 0.5). It covers
                // the same 0..1 square as the ground, at heights 0, 1 and 2.
                translateMat = Matrix.Identity; translateMat.Translate(boundingCylinderRadius, boundingCylinderRadius, j);
                d3dDevice.Transform.World = Matrix.Identity * translateMat;

                boundingCylinderMesh.DrawSubset(0);
            }
            d3dDevice.SetTexture(0, null);
        }
        /// <summary>
        /// Part of the rendering list.  Renders any cygs that have been made.
        /// If never set, simply doesn't render any of these.
        /// 
        /// In short, renders a cylinder that represents the cyg.
        /// </summary>
        private void RenderCygs()
        {
            // Culling is off so both faces of the cylinders and flat discs show from any camera.
            // It is restored to counter-clockwise at the end, also when nothing was drawn.
            d3dDevice.RenderState.CullMode = Cull.None;
            // A null PlantPatch or an empty list draws nothing.
            if (plantPatch != null && plantPatch.Cygs.Count > 0)
            {
                int idx = 0;
                foreach (TorvoZa.CurrentYearGrowth cyg in plantPatch.Cygs)
                {
                    // Selection is by position in the enumeration of Cygs, not by any id. A
                    // CygIndex outside 0..Count−1 matches nothing, and no segment is highlighted.
                    if (cygIdx != idx) // not the (selected) cyg
                    {
                        if (!drawOnlySelectedCygs)
                        {
                            // RenderCyg sets no material, so it is chosen here before each call.
                            d3dDevice.Material = cygMaterial;
                            RenderCyg(cyg);
                        }
                    }
                    else // yes, this cyg is selected
                    {
                        d3dDevice.Material = cygSelectedMaterial;

                        // With a 20-frame cycle, the selected segment is drawn on frames 0-14 and
                        // hidden on 15-19, so it is on about three quarters of the time. The cycle
                        // counts rendered frames, not time, so the blink speed follows the frame
                        // rate.
                        if (!blinkSelectedCyg || (renderFrameCount%renderBlinkRate) < 15 )
                        {
                            RenderCyg(cyg);
                            RenderCygShadow(cyg);
                            RenderCygReferencePoint(cyg);
                        }

                        // ... red altimeter lines at the reference point ...
                        if (drawAltimeter)
                        {
                            // The altimeter is drawn outside the blink test, so the red markers
                            // stay visible while the segment is hidden.
                            RenderAxisAltimeter(cyg.ReferencePoint, System.Drawing.Color.Red);
                        }
                    }
                    idx++;
                }
            }
            d3dDevice.SetTexture(0, null);
            d3dDevice.RenderState.CullMode = Cull.CounterClockwise; // (reset to CCW)
        }
        private void RenderShadowVolume()
        {
            // (for building the shadow)
            d3dDevice.RenderState.ZBufferEnable = false;

            // [http://msdn.microsoft.com/archive/en-us/directx9_c/directx/graphics/reference/d3d/enums/d3drenderstatetype.asp] ...
            d3dDevice.RenderState.ShadeMode            = Microsoft.DirectX.Direct3D.ShadeMode.Flat; // Flat shader render mode -- Flat shading uses a lighting equation to compute a single color for each primitive and is used to produce objects that appear to be made of flat plane segments. The vertex colors of the first vertex in a primitive are used by the lighting equation to generate a single color. 
            d3dDevice.RenderState.StencilFunction      = Microsoft.DirectX.Direct3D.Compare.Always;     // Determines how a stencil buffer entry is chosen.
            d3dDevice.RenderState.StencilZBufferFail   = Microsoft.DirectX.Direct3D.StencilOperation.Keep; // Keeps the value inside the stencil buffer.
            d3dDevice.RenderState.StencilFail          = Microsoft.DirectX.Direct3D.StencilOperation.Keep; // Keeps the value inside the stencil buffer.
            d3dDevice.RenderState.StencilPass          = Microsoft.DirectX.Direct3D.StencilOperation.Increment; // Increments the value in the stencil buffer.
            d3dDevice.RenderState.AlphaBlendEnable     = true;
            d3dDevice.RenderState.SourceBlend          = Microsoft.DirectX.Direct3D.Blend.Zero;          // Blend factor is (0, 0, 0, 0). This factor might not be supported for some blending operations.
            d3dDevice.RenderState.DestinationBlend     = Microsoft.DirectX.Direct3D.Blend.One;           // Blend factor is (1, 1, 1, 1).
            d3dDevice.RenderState.ShadeMode            = Microsoft.DirectX.Direct3D.ShadeMode.Gouraud; // Gouraud shade being used to render triangles. (For shadow-receiving objects )
            d3dDevice.RenderState.CullMode             = Microsoft.DirectX.Direct3D.Cull.CounterClockwise;
            d3dDevice.RenderState.ZBufferEnable        = true;
        }
        #region stylus rendering
        /// <summary>
        /// Renders the stylus continuous position as a dot with a shadow on the ground.
        /// </summary>
        private void RenderStylusContinuousMesh()
        {
            Microsoft.DirectX.Matrix translateMat   = Matrix.Identity;
            
            d3dDevice.Transform.World = Matrix.Identity;
            
            translateMat = Matrix.Identity; translateMat.Translate(stylusContinuousPosition*drawingScale);
            d3dDevice.Transform.World *= translateMat;
            d3dDevice.Material = stylusContinuousMaterial;
            stylusMesh.DrawSubset(0);
            
            // And, while not going through the stylus,
            // render a shadow, too.  Shadow should be at 
            // z=0.
            d3dDevice.Transform.World = Matrix.Identity; // reset world
            // The shadow uses the same X and Y as the dot but z = 0, so the black disc sits
            // straight below it, 0.001 above the ground square.
            translateMat = Matrix.Identity; translateMat.Translate(stylusContinuousPosition.X*drawingScale, stylusContinuousPosition.Y*drawingScale, 0);
            d3dDevice.Transform.World *= translateMat;
            d3dDevice.Material = stylusShadowMaterial;
            stylusShadowMesh.DrawSubset(0);
        }
        #endregion
        #endregion
        #region Event handling wrappers
        /// <summary>
        /// Managed DirectX resets the device itself when the window resizes. Cancelling keeps the
        /// back buffer at its first size, and Present stretches it over the control; resets then
        /// come only through the lost-device path in Render.
        /// </summary>
        protected void d3dDevice_CancelResize(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancel all device reseting until the deviceLost and deviceReset events are triggered.
            e.Cancel = true; 
        }
        /// <summary>
        /// Called when our device is lost and cannot be recovered.
        /// We need to dispose of any device-based objects here.
        /// Anything like textures, vertex buffers and meshes that
        /// do not destroy themselves on reset (or, more likely,
        /// reset themselves in a horalbe way.
        /// </summary>
        private void d3dDevice_DeviceLost(object sender, EventArgs e)
        {
            // Everything disposed here is created again by the reset handler.
            this.RenderPaused = true;

            // Destroy all the direct x stuff that doesn't renormalize

            // Vertex buffer
            drawAxisVertexBuffer.Dispose();
            // Vertex buffers in Pool.Default must be released before a device Reset can succeed.
            drawObreriaBaseStationVertexBuffer.Dispose();

            // Meshes of the box's various pieces
            cygMesh.Dispose();
            stylusMesh.Dispose();
            stylusShadowMesh.Dispose();
            groundMesh.Dispose();
            axisFontMeshRX.Dispose();
            axisFontMeshRY.Dispose();
            axisFontMeshRZ.Dispose();
            obreriaBaseStationMesh.Dispose();
            boundingCylinderMesh.Dispose();
            boundingCylinderTexture.Dispose();
            positionD3dFont2d.Dispose();
        }
        /// <summary>
        /// Called when the device has been reset.  This happens on alt-tabs, etc..  We need to reinitialize
        /// any objects that have been freed in the d3dDevice_DeviceLost event.
        /// </summary>
        private void d3dDevice_DeviceReset(object sender, EventArgs e)
        {
            // A reset wipes device state, so every render state and light is set again here. The
            // vertex format matches the PositionColored buffers drawn as line lists.
            Device device = (Device)sender;

            // Turn on the ZBuffer, lights, and vertex coloring
            device.VertexFormat = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.Format;

            device.RenderState.Lighting = true;
            // Enable the ZBuffer - aka, depthbuffer
            device.RenderState.ZBufferEnable = true;
            // '... ZBuffering compares the distance to pixels that are occupying the same
            // screen position and uses the closest one. Any pixels that are behind the
            // nearest are rejected ...'
            device.RenderState.ZBufferFunction = Microsoft.DirectX.Direct3D.Compare.LessEqual;

            // [http://msdn.microsoft.com/archive/default.asp?url=/archive/en-us/directx9_c/directx/graphics/programmingguide/fulldirectx/tutorial7/multipageheaddermssitelandingpage.asp]
            device.RenderState.StencilEnable     = true;

            device.RenderState.Ambient           = System.Drawing.Color.Black; // Color that gives scenes global light.

            device.RenderState.ShadeMode         = Microsoft.DirectX.Direct3D.ShadeMode.Gouraud; // Gouraud shade being used to render triangles. (For shadow-receiving objects )
            // Get the caps for hardware acceleration so we can set some common options for blending
            Microsoft.DirectX.Direct3D.Caps d3dCaps = Microsoft.DirectX.Direct3D.Manager.GetDeviceCaps(
                Microsoft.DirectX.Direct3D.Manager.Adapters.Default.Adapter,
                Microsoft.DirectX.Direct3D.DeviceType.Hardware);

            // Turn on anti-aliased lines if supported
            if (d3dCaps.LineCaps.SupportsAntiAlias)
                device.RenderState.AntiAliasedLineEnable = true;
            
            // Enable alpha blending if supported
            if (d3dCaps.SourceBlendCaps.SupportsSourceAlpha)
            {
                // Blending is turned on only when both caps are present.
                if (d3dCaps.DestinationBlendCaps.SupportsDestinationAlpha)
                {
                    device.RenderState.AlphaBlendEnable = true;
                    device.RenderState.SourceBlend = Microsoft.DirectX.Direct3D.Blend.SourceAlpha;
                    device.RenderState.DestinationBlend = Microsoft.DirectX.Direct3D.Blend.InvSourceAlpha;
                    device.RenderState.BlendOperation = Microsoft.DirectX.Direct3D.BlendOperation.Add;
                }
            }

            // Set lightin on device
            device.Lights[0].Type = Microsoft.DirectX.Direct3D.LightType.Directional; 
            // ... the literal .NET math used to calculate the light in the virtual environment ...
            float lightScalar = 1.1f, lightScalar2 = 1.5f;
            // Directional lights ignore Position and Range; only Direction counts.
            device.Lights[0].Position = new Microsoft.DirectX.Vector3(lightScalar, lightScalar, lightScalar2);
            Microsoft.DirectX.Vector3 lightDirection = new Microsoft.DirectX.Vector3(-lightScalar, -lightScalar, 0);
            // (−1.1, −1.1, 0) normalizes to about (−0.707, −0.707, 0), so the light travels
            // horizontally toward −X and −Y with no vertical part.
            device.Lights[0].Direction = Microsoft.DirectX.Vector3.Normalize(lightDirection);
            device.Lights[0].Range = lightScalar2*4;
            // Render ambient is black, so only this light's white ambient fills the unlit sides.
            // It does so only for materials with a non-black Ambient: ground, walls, axis labels,
            // base station and bounding cylinder. Stylus and segment materials have black ambient
            // and go dark away from the light.
            device.Lights[0].Ambient = System.Drawing.Color.White;
            device.Lights[0].Diffuse = System.Drawing.Color.White;
            device.Lights[0].Enabled = true;

            // positionFont2d must be assigned before EndInit. A new Direct3D font is made on every
            // reset.
            positionD3dFont2d = new Microsoft.DirectX.Direct3D.Font(d3dDevice, positionFont2d);

            // SetupVertexBuffers and SetupMeshes rebuild what DeviceLost disposed.
            SetupMatrices();
            SetupVertexBuffers();
            SetupMeshes();

            // DeviceLost paused rendering; the rebuilt device can draw again.
            this.RenderPaused = false;
        }
        #endregion
    }
}
