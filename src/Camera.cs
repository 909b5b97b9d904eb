/*
 * Keeps an orbit-style camera: Rotate accumulates yaw, pitch and distance, clamps them and
 * rebuilds the view matrix, while the projection is built from the device viewport's aspect ratio.
 * ViewMatrix keeps its default value until Rotate or SetMaxMinDistance first runs. Reset changes
 * only the stored angles and distance, which take effect on the next Rotate call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace dc3d {
    public class Camera {
        #region fields
        const float CameraRotateSpeed = 0.1f;
        const float CameraZoomSpeed = 0.01f;
        const float CameraDefaultArc = 0.0f;
        const float CameraDefaultRotation = 0f;
        const float CameraDefaultDistance = 100;

        GraphicsDevice graphicDevice;

        Matrix viewMatrix;
        Matrix projectionMatrix;

        Vector3 cameraTarget;

        float cameraMaxDistance = 1000;
        float cameraMinDistance = 1.2f;

        float cameraArc = CameraDefaultArc;
        float cameraRotation = CameraDefaultRotation;
        float cameraDistance = CameraDefaultDistance;
        #endregion

        #region constructor
        public Camera(GraphicsDevice grDevice) {
            graphicDevice = grDevice;
            cameraTarget = Vector3.Zero;
            UpdateProjectionMatrix();
        }
        #endregion

        #region methods
        public void UpdateProjectionMatrix() {
            UpdateProjectionMatrix(graphicDevice.Viewport.AspectRatio);
        }

        public void UpdateProjectionMatrix(float aspect) {
            // The projection uses a 45-degree field of view, a near plane of 0.01 and a far plane
            // of 1000. Call this again after the viewport is resized so the aspect ratio still
            // matches.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), aspect, CameraZoomSpeed, 1000);
        }
        #endregion

        #region properties
        public Vector3 Target {
            get {
                return cameraTarget;
            }
            set {
                cameraTarget = value;
            }
        }

        public Matrix ViewMatrix {
            get { return viewMatrix; }
        }

        public Matrix ProjectionMatrix {
            get { return projectionMatrix; }
        }
        #endregion

        #region set parameters
        public void Reset() {
            cameraArc = CameraDefaultArc;
            cameraDistance = CameraDefaultDistance;
            cameraRotation = CameraDefaultRotation;
        }

        public void SetClippingRange(float near, float far) {
            try {
                // XNA throws ArgumentOutOfRangeException when near or far is not positive or near
                // is not less than far.
                projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), graphicDevice.Viewport.AspectRatio, near, far);
            }
            catch (Exception exc) {
                throw exc;
            }
        }

        public void SetMaxMinDistance(float min, float max) {
            cameraMinDistance = min;
            cameraMaxDistance = max;
            // Zero deltas re-clamp the distance to the new limits and rebuild the view. For
            // example, a distance of 100 with max set to 50 becomes 50.
            Rotate(0, 0, 0);
        }
        #endregion

        public void Rotate(float rotationDelta, float arcDelta, float distanceDelta) {
            cameraRotation += rotationDelta;
            cameraArc += arcDelta;
            cameraDistance += distanceDelta;

            // Arc is in degrees and stays between straight below and straight above, so 85 plus 10
            // gives 90.
            cameraArc = MathHelper.Clamp(cameraArc, -90, 90);
            cameraDistance = MathHelper.Clamp(cameraDistance, cameraMinDistance, cameraMaxDistance);

            Matrix lookAt = Matrix.CreateLookAt(new Vector3(0, 0, -cameraDistance), cameraTarget, Vector3.Up);
            // Vertices are turned by yaw, then by arc, then viewed from the fixed eye at
            // (0,0,-distance). The scene therefore rotates about the world origin, not about the
            // target.
            viewMatrix = Matrix.CreateRotationY(MathHelper.ToRadians(cameraRotation)) * Matrix.CreateRotationX(MathHelper.ToRadians(cameraArc)) * lookAt;
        }
    }
}
