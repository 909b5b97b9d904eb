// Stands in for XNA Framework 4.0, which does not run here: only the members dc3d calls, with
// XNA's names and signatures. The matrix work is System.Numerics'; drawing and presenting draw
// nothing, and content is read from placeholder .obj and .png files instead of compiled .xnb.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using N = System.Numerics;

namespace Microsoft.Xna.Framework {
    public struct Vector2 {
        public float X, Y;

        public Vector2(float x, float y) {
            X = x;
            Y = y;
        }
    }

    public struct Vector3 {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }

        internal N.Vector3 ToNumerics() { return new N.Vector3(X, Y, Z); }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
    }

    public struct Matrix {
        internal N.Matrix4x4 M;

        Matrix(N.Matrix4x4 m) {
            M = m;
        }

        public static Matrix Identity { get { return new Matrix(N.Matrix4x4.Identity); } }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector) {
            return new Matrix(N.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance) {
            return new Matrix(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix CreateRotationX(float radians) { return new Matrix(N.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(N.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateScale(float scale) { return new Matrix(N.Matrix4x4.CreateScale(scale)); }

        public static Matrix CreateWorld(Vector3 position, Vector3 forward, Vector3 up) {
            return new Matrix(N.Matrix4x4.CreateWorld(position.ToNumerics(), forward.ToNumerics(), up.ToNumerics()));
        }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.M * b.M); }
    }

    public static class MathHelper {
        public static float ToRadians(float degrees) { return degrees * (float)Math.PI / 180; }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
    }

    public struct BoundingSphere {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) {
            Center = center;
            Radius = radius;
        }

        public BoundingSphere Transform(Matrix matrix) {
            N.Vector3 scale, translation;
            N.Quaternion rotation;
            N.Matrix4x4.Decompose(matrix.M, out scale, out rotation, out translation);
            return new BoundingSphere(Vector3.From(N.Vector3.Transform(Center.ToNumerics(), matrix.M)), Radius * Math.Max(scale.X, Math.Max(scale.Y, scale.Z)));
        }

        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional) {
            N.Vector3 offset = additional.Center.ToNumerics() - original.Center.ToNumerics();
            float distance = offset.Length();
            if (distance + additional.Radius <= original.Radius)
                return original;
            if (distance + original.Radius <= additional.Radius)
                return additional;
            float radius = (distance + original.Radius + additional.Radius) / 2;
            return new BoundingSphere(Vector3.From(original.Center.ToNumerics() + offset * ((radius - original.Radius) / distance)), radius);
        }
    }

    public struct Color {
        uint packedValue;

        public static Color White { get { return new Color { packedValue = uint.MaxValue }; } }
    }
}

namespace Microsoft.Xna.Framework.Input {
    public struct MouseState {
    }
}

namespace Microsoft.Xna.Framework.Graphics {
    public enum GraphicsProfile {
        Reach
    }

    public class GraphicsAdapter {
        public static GraphicsAdapter DefaultAdapter { get; } = new GraphicsAdapter();
    }

    public class PresentationParameters {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }
    }

    public struct Viewport {
        public int Width { get; set; }
        public int Height { get; set; }
        public float AspectRatio { get { return (float)Width / Height; } }
    }

    public class GraphicsDevice {
        /// <summary>
        /// Adapter, profile and window handle are ignored here, and only the back-buffer size is
        /// kept as the Viewport; XNA creates a real device bound to that window.
        /// </summary>
        public GraphicsDevice(GraphicsAdapter adapter, GraphicsProfile graphicsProfile, PresentationParameters presentationParameters) {
            Viewport = new Viewport { Width = presentationParameters.BackBufferWidth, Height = presentationParameters.BackBufferHeight };
        }

        public Viewport Viewport { get; set; }
        public void Clear(Color color) { }
        public void Present() { }
    }

    public interface IGraphicsDeviceService {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class Effect {
    }

    public class BasicEffect : Effect {
        /// <summary>
        /// XNA's BasicEffect starts with Alpha 1, a white DiffuseColor and identity World, View and
        /// Projection. This constructor ignores the device and leaves every property at its zero
        /// default, so Alpha is 0 and the matrices are all zeros until set.
        /// </summary>
        public BasicEffect(GraphicsDevice device) { }

        public bool LightingEnabled { get; set; }
        public float Alpha { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        /// <summary>
        /// XNA also sets up three directional lights and an ambient colour; here only the
        /// LightingEnabled flag changes.
        /// </summary>
        public void EnableDefaultLighting() { LightingEnabled = true; }
    }

    public class ModelBone {
        public int Index { get; set; }
    }

    public class ModelMeshPart {
        public Effect Effect { get; set; }
    }

    public class ModelMesh {
        public List<ModelMeshPart> MeshParts { get; } = new List<ModelMeshPart>();
        public List<Effect> Effects { get { return MeshParts.ConvertAll(p => p.Effect); } }
        public ModelBone ParentBone { get; set; }
        public BoundingSphere BoundingSphere { get; set; }
        public void Draw() { }
    }

    public class Model {
        public List<ModelMesh> Meshes { get; } = new List<ModelMesh>();
        public List<ModelBone> Bones { get; } = new List<ModelBone>();

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms) {
            // The placeholder bones have no transform of their own.
            foreach (ModelBone bone in Bones)
                destinationBoneTransforms[bone.Index] = Matrix.Identity;
        }
    }

    public class Texture2D {
    }

    public class SpriteBatch {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }
        public void Begin() { }
        public void Draw(Texture2D texture, Vector2 position, Color color) { }
        public void End() { }
    }
}

namespace Microsoft.Xna.Framework.Content {
    public class ContentManager {
        IServiceProvider serviceProvider;
        string rootDirectory;

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory) {
            this.serviceProvider = serviceProvider;
            this.rootDirectory = rootDirectory;
        }

        /// <summary>
        /// XNA's ContentManager keeps each loaded asset and returns the same instance when the same
        /// name is asked for again, but this builds a new object on every call. A missing asset
        /// gives FileNotFoundException here rather than XNA's ContentLoadException, and a .png is
        /// only checked to exist, never read.
        /// </summary>
        public T Load<T>(string assetName) {
            GraphicsDevice device = ((IGraphicsDeviceService)serviceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, rootDirectory, assetName.Replace('\\', Path.DirectorySeparatorChar));
            if (typeof(T) == typeof(Texture2D)) {
                if (!File.Exists(path + ".png"))
                    throw new FileNotFoundException("Content not found", path + ".png");
                return (T)(object)new Texture2D();
            }

            // A model of one bone, one mesh and one part, bounded by the file's vertex lines.
            List<N.Vector3> vertices = new List<N.Vector3>();
            foreach (string line in File.ReadAllLines(path + ".obj")) {
                string[] f = line.Split(' ');
                if (f[0] == "v")
                    vertices.Add(new N.Vector3(float.Parse(f[1], CultureInfo.InvariantCulture), float.Parse(f[2], CultureInfo.InvariantCulture), float.Parse(f[3], CultureInfo.InvariantCulture)));
            }
            N.Vector3 min = vertices[0], max = vertices[0];
            foreach (N.Vector3 v in vertices) {
                min = N.Vector3.Min(min, v);
                max = N.Vector3.Max(max, v);
            }
            N.Vector3 center = (min + max) / 2;
            float radius = 0;
            foreach (N.Vector3 v in vertices)
                radius = Math.Max(radius, N.Vector3.Distance(center, v));

            Model model = new Model();
            model.Bones.Add(new ModelBone());
            ModelMesh mesh = new ModelMesh { ParentBone = model.Bones[0], BoundingSphere = new BoundingSphere(Vector3.From(center), radius) };
            mesh.MeshParts.Add(new ModelMeshPart { Effect = new BasicEffect(device) });
            model.Meshes.Add(mesh);
            return (T)(object)model;
        }
    }
}
