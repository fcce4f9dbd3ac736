/*
 * Defines a vertex that carries position, normal and color as three Vector3 values. Through
 * IVertexType it exposes a VertexDeclaration, so the graphics device can read arrays of it, as
 * Block does when drawing its mesh.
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
    public struct VertexPositionNormalColor : IVertexType
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector3 color;

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get
            {
                // A new declaration is built on every read from the shared element array.
                return new VertexDeclaration(VertexElements);
            }
        }

        public VertexPositionNormalColor(Vector3 pos, Vector3 normal, Vector3 color)
        {
            this.position = pos;
            this.normal = normal;
            this.color = color;
        }

        public static int SizeInBytes = 9 * 4;
        /// <summary>
        /// Offsets 0, 12 and 24 follow the field order, each Vector3 taking 12 bytes, which gives
        /// the 36-byte stride in SizeInBytes; reordering the fields requires changing these
        /// offsets.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new[] {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0 ), 
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0 ), 
            new VertexElement(24, VertexElementFormat.Vector3, VertexElementUsage.Color, 0 )
        };
    }
}
