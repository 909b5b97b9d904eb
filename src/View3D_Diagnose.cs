/*
 * Adds an animated scan to the 3D view: a half-transparent yellow plane sweeps down through the
 * model over scanTimeTotal milliseconds. Each point the plane passes gets a random value from 1 to
 * 6. Initialize places the plane, builds the timer and calls LoadPointList, which fills the point
 * list from an SQL Server table with every value at -1. StartScan restarts the sweep, and each
 * timer tick moves the plane, updates the points and repaints. StartScan needs Initialize to have
 * created the timer first.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Data.SqlClient;

namespace dc3d
{
    [System.ComponentModel.DesignerCategory("code")]
    public class View3D_Diagnose : View3D
    {
        BasicModel scanPlane;
        Vector3 startScanPosition;
        Vector3 endScanPosition;
        Vector3 currentScanPosition;
        Vector3 scanSpeed;
        Timer scanTimer;
        DateTime scanStart;
        /// <summary>
        /// This is the length of one sweep in milliseconds.
        /// </summary>
        float scanTimeTotal = 5000;
        Random random;

        protected override void Initialize()
        {
            base.Initialize();

            try
            {
                random = new Random(DateTime.Now.Millisecond);
                // Start and end sit the model radius plus a thirtieth of it above and below the
                // center. For example, a radius of 30 gives offsets of 31.
                startScanPosition = model.Center + new Vector3(0, model.Radius + model.Radius/30f, 0);
                endScanPosition = model.Center - new Vector3(0, model.Radius + model.Radius /30f, 0);
                currentScanPosition = startScanPosition;
                scanSpeed = new Vector3(0, model.Radius / scanTimeTotal / 1000, 0);

                scanTimer = new Timer();
                // A Windows Forms timer raises Tick on the UI thread, so the handler can change
                // the scene and call Invalidate directly.
                scanTimer.Interval = 10;
                scanTimer.Tick += new EventHandler(scanTimer_Tick);

                scanPlane = new BasicModel(contentManager, "3D\\Models\\scanplane");
                scanPlane.Position = startScanPosition;
                // Scales the plane so its bounding radius matches the model's.
                scanPlane.Scale = model.Radius / scanPlane.Radius;

                if (scanPlane != null)
                {
                    foreach (ModelMesh m in scanPlane.RawModel.Meshes)
                    {
                        foreach (ModelMeshPart p in m.MeshParts)
                        {
                            (p.Effect as BasicEffect).LightingEnabled = false;
                            (p.Effect as BasicEffect).Alpha = 0.5f;
                            (p.Effect as BasicEffect).DiffuseColor = new Vector3(1, 1, 0);
                            (p.Effect as BasicEffect).EmissiveColor = new Vector3(1, 1, 0);
                        }
                    }
                }

                // Loaded last, so a database error leaves the timer and the plane ready.
                LoadPointList();
            }
            catch (Exception e)
            {
                // Any failure in setup is shown to the user and swallowed.
                MessageBox.Show(e.Message);
            }
        }

        void LoadPointList()
        {
            Clear();

            SqlConnection cn = new SqlConnection(@"Server=.\SQLEXPRESS;Initial Catalog=mivolor;Integrated Security=SSPI");

            try
            {
                cn.Open();

                //загрузка списка справочника
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandText = "SELECT [ID], [pX], [pY], [pZ], [dX], [dY], [dZ] FROM [plist] WHERE [orgID] = @orgID";
                // Only points whose orgID equals Guid.Empty are loaded.
                cmd.Parameters.AddWithValue("@orgID", Guid.Empty);

                SqlDataReader r = cmd.ExecuteReader();

                while (r.Read())
                {
                    Guid id = r.GetGuid(0);

                    // GetFloat expects real columns and throws InvalidCastException for other SQL
                    // types.
                    Vector3 p = new Vector3(r.GetFloat(1), r.GetFloat(2), r.GetFloat(3));
                    Vector3 d = new Vector3(r.GetFloat(4), r.GetFloat(5), r.GetFloat(6));

                    // A value of -1 marks a point the scan has not reached yet.
                    AddPoint(id, p, d, -1);
                }
            }
            finally
            {
                // The connection closes even when the query fails, and the exception still reaches
                // Initialize's handler.
                cn.Close();
            }
        }

        void scanTimer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            float delta = (float)(now - scanStart).TotalMilliseconds;
            // Progress is linear in time. For example, 2500 ms of 5000, with start Y 31 and end Y
            // -31, gives a Y of 0.
            float percentage = delta / scanTimeTotal;

            float yDelta = startScanPosition.Y - endScanPosition.Y;
            float yDeltaPercent = yDelta * percentage;
            currentScanPosition.Y = startScanPosition.Y - yDeltaPercent;

            if (delta < scanTimeTotal)
                scanPlane.Position = currentScanPosition;
            else
            {
                // Once time is up, the plane snaps to the end and the timer stops.
                // currentScanPosition keeps its overshot Y, so the last update covers every
                // remaining point above it.
                scanPlane.Position = endScanPosition;
                scanTimer.Stop();
            }

            UpdatePointValues();

            Invalidate();
        }

        void UpdatePointValues()
        {
            int count = pointList.Count;

            for (int i = 0; i < count; ++i)
                if (pointList[i].Value == -1)
                {
                    Vector3 distance = pointList[i].Position - currentScanPosition;
                    // A positive Y difference means the plane has already moved below the point.
                    if (distance.Y > 0)
                    {
                        // Next's upper bound is exclusive, so values run from 1 to 6. Assigning
                        // reloads the point's model and tint, and the -1 check keeps each point
                        // from being rolled twice.
                        pointList[i].Value = random.Next(1, 7);
                    }
                }
        }

        public void StartScan()
        {
            currentScanPosition = startScanPosition;
            scanStart = DateTime.Now;
            scanTimer.Start();
            Invalidate();
        }

        protected override void Draw()
        {
            base.Draw();

            // The plane is drawn only while the sweep runs and disappears when the timer stops.
            if (scanPlane != null && scanTimer.Enabled)
                try
                {
                    scanPlane.Draw(cam.ViewMatrix, cam.ProjectionMatrix);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
        }
    }
}
