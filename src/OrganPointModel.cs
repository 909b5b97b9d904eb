/*
 * Shows one organ point whose Value picks both the mesh asset and a tint. Values 1 to 6 load their
 * own model and anything else loads value_00. Values 0 to 6 index the seven colours, and -1 keeps
 * the material colours as loaded.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace dc3d {
    public class OrganPointModel : BasicModel {
        private int pVal = -1;
        public Guid ID;
        private static Vector3[] DiffuseColorArray = new Vector3[] { new Vector3(1, 1, 1), new Vector3(0.99f, 0.88f, 0.66f), new Vector3(0.99f, 0.92f, 0.34f), new Vector3(0.95f, 0.33f, 0.41f), new Vector3(0.95f, 0.33f, 0.41f), new Vector3(0.73f, 0.1f, 0.1f), new Vector3(0.1f, 0.1f, 0.1f) };

        public int Value {
            get { return pVal; }
            set {
                // The model reloads only when the value changes or no model is loaded yet, so
                // setting the same value again does nothing.
                if (pVal != value || model == null) {
                    pVal = value;

                    string f = "3D\\Models\\value_00";
                    switch (pVal) {
                        case 1: f = "3D\\Models\\value_01"; break;
                        case 2: f = "3D\\Models\\value_02"; break;
                        case 3: f = "3D\\Models\\value_03"; break;
                        case 4: f = "3D\\Models\\value_04"; break;
                        case 5: f = "3D\\Models\\value_05"; break;
                        case 6: f = "3D\\Models\\value_06"; break;
                    }

                    // ContentManager caches assets by name, so every point with this value shares
                    // this Model and its effects. The colours set below apply to all of them.
                    model = ContentManager.Load<Model>(f);
                    MeasureModel();

                    // Diffuse, emissive and specular all get the same colour, so the tint shows
                    // even where lighting is dim.
                    if (model != null && pVal >= 0)
                        foreach (ModelMesh m in model.Meshes)
                            foreach (ModelMeshPart p in m.MeshParts) {
                                (p.Effect as BasicEffect).DiffuseColor = DiffuseColorArray[pVal];
                                (p.Effect as BasicEffect).EmissiveColor = DiffuseColorArray[pVal];
                                (p.Effect as BasicEffect).SpecularColor = DiffuseColorArray[pVal];
                            }
                }
            }
        }

        public OrganPointModel(ContentManager cManager, int value)
            : base(cManager) {
            // Assigning through the setter loads the model during construction.
            Value = value;
        }
    }
}
