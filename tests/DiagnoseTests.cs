/*
 * Runs View3D_Diagnose end to end inside a Form. Each test builds a fresh mivolor.db from two SQL
 * scripts in the output directory, shows the form so that the view creates its device and loads,
 * and then inspects the view through Probe. Probe is a subclass that exposes the protected point
 * list, organ model and camera and sends mouse events. Pump keeps the message loop running for a
 * set time, so timers and painting can fire between asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Thread = System.Threading.Thread;
using System.Windows.Forms;
using dc3d;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mono.Data.Sqlite;
using Xunit;

// A View3D_Diagnose in a Form, as the example joins it, over a mivolor.db made from db/plist.sql
// and example/points.sql.
public class DiagnoseTests : IDisposable {
    class Probe : View3D_Diagnose {
        public List<OrganPointModel> Points { get { return pointList; } }
        public BasicModel Organ { get { return model; } }
        public Camera Cam { get { return cam; } }

        public void Drag(MouseButtons button, int dx, int dy) {
            // A press at (10,10) and one move with the same button, so the whole delta arrives in
            // a single move event; with MouseButtons.None only the cursor moves.
            OnMouseDown(new MouseEventArgs(button, 1, 10, 10, 0));
            OnMouseMove(new MouseEventArgs(button, 0, 10 + dx, 10 + dy, 0));
        }

        public void Wheel(int delta) {
            OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta));
        }
    }

    Form form = new Form();
    Probe view = new Probe();

    public DiagnoseTests() {
        // The database and scripts are named relative to the working directory, where the
        // SqlConnection stub looks for <catalog>.db.
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        // Removes the previous test's database, so each test starts from the scripts alone.
        File.Delete("mivolor.db");
        using (SqliteConnection cn = new SqliteConnection("Data Source=mivolor.db")) {
            cn.Open();
            // Both scripts run as one batch of statements on one connection.
            new SqliteCommand(File.ReadAllText("plist.sql") + File.ReadAllText("points.sql"), cn).ExecuteNonQuery();
        }
        view.Dock = DockStyle.Fill;
        form.Controls.Add(view);
    }

    public void Dispose() {
        // Disposing the form also disposes the view it contains.
        form.Dispose();
    }

    void Open() {
        form.Show();
        // 100 ms lets the shown form create its handle, load and paint before any assert.
        Pump(100);
    }

    static void Pump(int milliseconds) {
        // Application.DoEvents runs queued messages, including WinForms timer ticks, and the short
        // sleep keeps the loop from spinning.
        DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end) {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    OrganPointModel PointAt(float y) {
        // Single throws unless exactly one point has that Y; the scripts place the points at Y
        // -20, -5, 5 and 20.
        return view.Points.Single(p => p.Position.Y == y);
    }

    static BasicEffect EffectOf(BasicModel m) {
        return (BasicEffect)m.RawModel.Meshes[0].MeshParts[0].Effect;
    }

    [Fact]
    public void OpensTheExaminationAndScansIt() {
        Open();
        // After opening, the test expects four unscanned points, each with value -1 and a 0.5
        // marker.
        Assert.Equal(new float[] { -20, -5, 5, 20 }, view.Points.Select(p => p.Position.Y).OrderBy(y => y));
        // value_00's marker has radius 0.5, value_0N's 0.5 + N / 4.
        Assert.All(view.Points, p => { Assert.Equal(-1, p.Value); Assert.Equal(0.5f, p.Radius); });

        view.StartScan();
        Pump(2500);
        // Within 2.5 s the scan is expected to reach the point at Y 20 but not yet the one at -20.
        Assert.InRange(PointAt(20).Value, 1, 6);
        Assert.Equal(-1, PointAt(-20).Value);

        Pump(3000);
        // By about 5.5 s every point should hold a value from 1 to 6 with radius 0.5 + value / 4;
        // value 6 gives 2.0.
        Assert.All(view.Points, p => { Assert.InRange(p.Value, 1, 6); Assert.Equal(0.5f + p.Value / 4f, p.Radius); });
    }

    [Fact]
    public void WithoutTheDatabaseTheErrorIsShownAndTheViewStillScans() {
        // Without the file, the stub's FailIfMissing makes the connection fail to open.
        File.Delete("mivolor.db");
        int boxes = 0;
        Timer closer = new Timer { Interval = 100 };
        // Every 100 ms, closes and counts any open form other than the test's own; it runs while
        // Open pumps messages.
        closer.Tick += delegate {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) {
                boxes++;
                box.Close();
            }
        };
        closer.Start();
        Open();
        closer.Stop();

        // Exactly one box is expected, no points are loaded, and StartScan must still run without
        // them.
        Assert.Equal(1, boxes);
        Assert.Empty(view.Points);
        view.StartScan();
        Pump(100);
    }

    [Fact]
    public void AValueLoadsItsMarkerAndColourOnce() {
        Open();
        OrganPointModel point = view.Points[0];
        point.Value = 2;
        Model marker = point.RawModel;
        // Value 2 gives radius 0.5 + 2 / 4 = 1.
        Assert.Equal(1f, point.Radius);
        Assert.Equal(new Vector3(0.99f, 0.92f, 0.34f), EffectOf(point).DiffuseColor);

        point.Value = 2;
        // The stub ContentManager never returns a cached instance, so getting the same model back
        // shows the point did not load it again.
        Assert.Same(marker, point.RawModel);
    }

    [Fact]
    public void TheOrganIsDrawnLitAndThePointsAsTheyAre() {
        Open();
        // Refresh paints at once, so the effects hold the matrices from this Draw.
        view.Refresh();
        BasicEffect organ = EffectOf(view.Organ), point = EffectOf(view.Points[0]);
        Assert.True(organ.LightingEnabled);
        Assert.False(point.LightingEnabled);
        Assert.Equal(view.Cam.ViewMatrix, organ.View);
        Assert.Equal(view.Cam.ProjectionMatrix, organ.Projection);
        Assert.Equal(view.Cam.ViewMatrix, point.View);
        // Expects the marker's World to be CreateWorld alone, which holds when its Scale is 1 and
        // its bone transform is the identity.
        Assert.Equal(Matrix.CreateWorld(view.Points[0].Position, view.Points[0].Direction, Vector3.Up), point.World);
    }

    [Fact]
    public void ALeftDragTurnsTheCameraAndTheWheelZoomsWithinRange() {
        Open();
        Matrix start = view.Cam.ViewMatrix;
        // A drag with no button must leave the camera unchanged.
        view.Drag(MouseButtons.None, 30, 10);
        Assert.Equal(start, view.Cam.ViewMatrix);
        view.Drag(MouseButtons.Left, 30, 10);
        Assert.NotEqual(start, view.Cam.ViewMatrix);

        // -120000 passes +12000 to Rotate, far past the range, so the camera sits at a limit;
        // another -120 must not move it, while +120 moves it back.
        view.Wheel(-120000);
        Matrix farthest = view.Cam.ViewMatrix;
        view.Wheel(-120);
        Assert.Equal(farthest, view.Cam.ViewMatrix);
        view.Wheel(120);
        Assert.NotEqual(farthest, view.Cam.ViewMatrix);
    }
}
