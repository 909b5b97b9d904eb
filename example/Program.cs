/*
 * Shows a window with a View3D_Diagnose filling it above a Scan button whose click calls StartScan
 * on it; the view is added first, so docking fits it into the space the button leaves.
 */
using System;
using System.Windows.Forms;

namespace dc3d {
    static class Program {
        [STAThread]
        static void Main() {
            View3D_Diagnose view = new View3D_Diagnose();
            view.Dock = DockStyle.Fill;

            Button scan = new Button();
            scan.Text = "Scan";
            scan.Dock = DockStyle.Bottom;
            scan.Click += delegate { view.StartScan(); };

            Form form = new Form();
            form.Text = "dc3d";
            form.Controls.Add(view);
            form.Controls.Add(scan);
            Application.Run(form);
        }
    }
}
