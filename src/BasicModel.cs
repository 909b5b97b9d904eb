/*
 * Pairs a loaded XNA Model with a placement (position, facing direction, uniform scale) and a
 * bounding sphere. Load fetches the asset through the ContentManager and measures it at once,
 * which also stores the absolute bone transforms that Draw reuses. Draw returns without drawing
 * until a model is loaded, and otherwise gives every effect the bone transform times the world
 * matrix together with the caller's view and projection.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace dc3d {
    public class BasicModel {
        public ContentManager ContentManager;
        protected Model model;
        protected Matrix[] boneTransforms;

        public Vector3 Position;
        public Vector3 Direction = Vector3.Forward;
        public float Scale = 1;
        public Vector3 Center;
        public float Radius;

        public BasicModel(ContentManager cManager) {
            ContentManager = cManager;
        }

        public BasicModel(ContentManager cManager, string assetName)
            : this(cManager) {
            Load(assetName);
        }

        public Model RawModel {
            get { return model; }
        }

        public void Load(string assetName) {
            model = ContentManager.Load<Model>(assetName);
            MeasureModel();
        }

        /// <summary>
        /// Center and Radius bound every mesh as its bone places it, before the world transform.
        /// </summary>
        protected void MeasureModel() {
            // One slot per bone, indexed by ModelBone.Index, which is what each mesh's ParentBone
            // refers to in both this method and Draw.
            boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            // The first mesh seeds the merge, so a model with no meshes fails here with an index
            // error; that mesh is merged again with itself in the loop, which leaves the sphere as
            // it is.
            BoundingSphere bounds = model.Meshes[0].BoundingSphere.Transform(boneTransforms[model.Meshes[0].ParentBone.Index]);
            foreach (ModelMesh mesh in model.Meshes)
                bounds = BoundingSphere.CreateMerged(bounds, mesh.BoundingSphere.Transform(boneTransforms[mesh.ParentBone.Index]));
            Center = bounds.Center;
            Radius = bounds.Radius;
        }

        /// <summary>
        /// Leaves the effects' lighting as it is, so a model can be drawn unlit.
        /// </summary>
        public virtual void Draw(Matrix view, Matrix projection) {
            if (model == null)
                return;

            // Scale is applied before CreateWorld turns the model to face Direction and moves it
            // to Position. With Scale 2, Direction Forward and Position (0,0,5), the local point
            // (1,0,0) becomes (2,0,0) and then (2,0,5). Direction must be non-zero and not
            // parallel to Vector3.Up, since CreateWorld builds its axes from their cross product.
            Matrix world = Matrix.CreateScale(Scale) * Matrix.CreateWorld(Position, Direction, Vector3.Up);

            foreach (ModelMesh mesh in model.Meshes) {
                // The typed foreach casts each effect, so an effect that is not a BasicEffect
                // throws InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects) {
                    // Row-vector order: the vertex goes through its bone first, then the model's
                    // world placement.
                    effect.World = boneTransforms[mesh.ParentBone.Index] * world;
                    effect.View = view;
                    effect.Projection = projection;
                }
                mesh.Draw();
            }
        }
    }
}
