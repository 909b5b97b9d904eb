/*
 * Draws a BasicModel with XNA's default three-light setup, placed by its scale, position and
 * facing direction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace dc3d {
    public class CustomEffectModel : BasicModel {
        public CustomEffectModel(ContentManager cManager)
            : base(cManager) {
        }

        public override void Draw(Matrix view, Matrix projection) {
            if (model == null)
                return;

            // Scale is applied first, then the world matrix orients the model along Direction at
            // Position, with Up as up.
            Matrix world = Matrix.CreateScale(Scale) * Matrix.CreateWorld(Position, Direction, Vector3.Up);

            foreach (ModelMesh mesh in model.Meshes) {
                foreach (BasicEffect effect in mesh.Effects) {
                    effect.EnableDefaultLighting();
                    // Each mesh's bone transform comes before the world matrix, so sub-meshes keep
                    // their offsets within the model.
                    effect.World = boneTransforms[mesh.ParentBone.Index] * world;
                    effect.View = view;
                    effect.Projection = projection;
                }
                mesh.Draw();
            }
        }
    }
}
