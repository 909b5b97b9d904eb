/*
 * Holds the cursor sprite loaded through the content pipeline and a public screen position for
 * drawing it.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace dc3d {
    class Cursor3D {
        public Texture2D Texture;
        public Vector2 Position;
        MouseState State;

        public Cursor3D(ContentManager cManager) {
            Texture = cManager.Load<Texture2D>("3D\\Cursor\\pointer");
        }
    }
}
