/*
 * Checks Camera through its ViewMatrix alone on an 800 by 600 device, comparing a camera pushed
 * past its limits with one moved exactly to them.
 */
using dc3d;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

public class CameraTests {
    static Camera NewCamera() {
        PresentationParameters parameters = new PresentationParameters { BackBufferWidth = 800, BackBufferHeight = 600 };
        return new Camera(new GraphicsDevice(GraphicsAdapter.DefaultAdapter, GraphicsProfile.Reach, parameters));
    }

    [Fact]
    public void RotateClampsTheArcAndTheDistance() {
        Camera clamped = NewCamera(), inRange = NewCamera();
        clamped.SetMaxMinDistance(10, 500);
        inRange.SetMaxMinDistance(10, 500);

        // With limits 10 and 500, the over-large steps are expected to stop where steps of 90 and
        // 400 end.
        clamped.Rotate(30, 200, 1000);
        inRange.Rotate(30, 90, 400);
        Assert.Equal(inRange.ViewMatrix, clamped.ViewMatrix);

        // From that shared state, steps of -300 and -1000 are expected to stop where -180 and -490
        // end, at the opposite limits.
        clamped.Rotate(0, -300, -1000);
        inRange.Rotate(0, -180, -490);
        Assert.Equal(inRange.ViewMatrix, clamped.ViewMatrix);

        // A step inside the range must change the view, so the equalities above do not hold merely
        // because the view ignores input.
        inRange.Rotate(0, 1, 0);
        Assert.NotEqual(inRange.ViewMatrix, clamped.ViewMatrix);
    }

    [Fact]
    public void SetMaxMinDistanceClampsTheViewAndResetRestoresTheDefaults() {
        Camera ranged = NewCamera(), expected = NewCamera();
        ranged.SetMaxMinDistance(10, 50);
        // Setting the range alone is expected to give the view that a distance step of -50 gives.
        expected.Rotate(0, 0, -50);
        Assert.Equal(expected.ViewMatrix, ranged.ViewMatrix);

        Camera moved = NewCamera(), fresh = NewCamera();
        moved.Rotate(45, 30, 200);
        moved.Reset();
        // Both cameras take the same zero step, so their views are computed the same way before
        // being compared.
        moved.Rotate(0, 0, 0);
        fresh.Rotate(0, 0, 0);
        Assert.Equal(fresh.ViewMatrix, moved.ViewMatrix);
    }
}
