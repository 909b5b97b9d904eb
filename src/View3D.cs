/*
 * Hosts an XNA GraphicsDevice in a WinForms control and serves as its own IGraphicsDeviceService,
 * so the ContentManager built beside it can reach that device. Once the window handle exists it
 * creates the device, then Initialize loads the organ model, places a camera around it and sets up
 * the 2D cursor sprite. Each paint clears the device, draws the organ, then every point marker,
 * then the cursor, and presents. A left drag turns the camera, the wheel zooms it, and every mouse
 * move repaints. Subclasses fill the marker list through AddPoint and Clear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace dc3d {
    [DesignerCategory("code")]
    public class View3D : Control, IGraphicsDeviceService {
        protected BasicModel model;
        protected ContentManager contentManager;
        protected Camera cam;
        /// <summary>
        /// Drawn in insertion order on every paint, after the organ and with the same camera
        /// matrices.
        /// </summary>
        protected List<OrganPointModel> pointList = new List<OrganPointModel>();

        Cursor3D cursor;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Last mouse position seen, so each move measures its delta from the previous event.
        /// </summary>
        System.Drawing.Point lastMouse;

        // Declared by XNA's IGraphicsDeviceService; this device is never reset or disposed.
        public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;

        public GraphicsDevice GraphicsDevice { get; private set; }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // In the designer no device, content or camera is created; OnPaint checks for the
            // missing device and draws nothing.
            if (DesignMode)
                return;

            PresentationParameters parameters = new PresentationParameters();
            // The back buffer takes the client size at the moment the handle is created.
            parameters.BackBufferWidth = ClientSize.Width;
            parameters.BackBufferHeight = ClientSize.Height;
            parameters.DeviceWindowHandle = Handle;
            GraphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, GraphicsProfile.Reach, parameters);

            ServiceContainer services = new ServiceContainer();
            // The ContentManager finds the device through this registration when it loads graphics
            // content.
            services.AddService<IGraphicsDeviceService>(this);
            contentManager = new ContentManager(services, "Content");
            // Runs only now, because Initialize needs both the device and the content manager.
            Initialize();
        }

        protected virtual void Initialize() {
            model = new CustomEffectModel(contentManager);
            model.Load("3D\\Models\\organ");

            cam = new Camera(GraphicsDevice);
            // Both camera distances scale with the organ's bounding radius: a radius of 50 gives
            // 60 and 500.
            cam.Target = model.Center;
            cam.SetMaxMinDistance(model.Radius * 1.2f, model.Radius * 10);

            cursor = new Cursor3D(contentManager);
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected virtual void Draw() {
            // The cursor is drawn last so it lies over the 3D scene.
            GraphicsDevice.Clear(Color.White);

            model.Draw(cam.ViewMatrix, cam.ProjectionMatrix);
            foreach (OrganPointModel p in pointList)
                p.Draw(cam.ViewMatrix, cam.ProjectionMatrix);

            spriteBatch.Begin();
            spriteBatch.Draw(cursor.Texture, cursor.Position, Color.White);
            spriteBatch.End();
        }

        protected override void OnPaint(PaintEventArgs e) {
            if (GraphicsDevice == null)
                return;
            Draw();
            GraphicsDevice.Present();
        }

        protected void Clear() {
            pointList.Clear();
        }

        /// <summary>
        /// Each point gets its own OrganPointModel, built from its value; the ID is kept alongside
        /// the placement.
        /// </summary>
        protected void AddPoint(Guid id, Vector3 position, Vector3 direction, int value) {
            OrganPointModel p = new OrganPointModel(contentManager, value);
            p.ID = id;
            p.Position = position;
            p.Direction = direction;
            pointList.Add(p);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // The wheel goes to the control that has the focus.
            Focus();
            // Recorded here so the first move after a press measures from the press point.
            lastMouse = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            // Only a left-button drag turns the camera, by the pixel delta: a move from (10,10) to
            // (40,20) calls Rotate(30, 10, 0). lastMouse is updated on every move, so a drag never
            // jumps to an old position.
            if (e.Button == MouseButtons.Left)
                cam.Rotate(e.X - lastMouse.X, e.Y - lastMouse.Y, 0);
            lastMouse = e.Location;
            // The cursor sprite follows the mouse, and Invalidate repaints to show it.
            cursor.Position = new Vector2(e.X, e.Y);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            // One wheel notch (Delta 120) passes -12; turning the wheel towards the user passes
            // +12.
            cam.Rotate(0, 0, -e.Delta * 0.1f);
            Invalidate();
        }
    }
}
