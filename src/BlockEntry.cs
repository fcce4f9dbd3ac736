/*
 * Holds one block's animation settings: start and end scale, position, rotation and color, plus
 * easing warp, speed, frame range and flags. The fields share their names with Block's public
 * fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioStreamingTest
{
    public class BlockEntry
    {
        public Vector3 start_scale;
        public Vector3 start_position;
        public Vector3 start_rotation;
        public Vector3 start_color;
        public Vector3 end_scale;
        public Vector3 end_position;
        public Vector3 end_rotation;
        public Vector3 end_color;
        public float warp;
        public float speed;
        public int startFrame, endFrame;
        public bool used;
        public bool dumb;
    }
}
