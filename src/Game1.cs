/*
 * Reads a timeline of block entries from blocks.xml under the content root. Each Update turns
 * every entry whose start frame has been reached into a Block, updates the active blocks with the
 * current frame number, and then advances that counter. Each Draw clears the screen and draws the
 * active blocks through one shared camera and effect. LoadContent must run before Update, because
 * Update walks the entries that LoadContent reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AudioStreamingTest
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        BasicEffect effect;
        Matrix view, projection;
        public BlockEntry[] entries;
        public List<Block> blocks = new List<Block>();
        /// <summary>
        /// Counts Update calls, starting at 0. An entry with startFrame 2 therefore gets its block
        /// on the third Update, and that same Update also updates the block with frame 2.
        /// </summary>
        public int frame;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Reads the timeline and makes the effect and the camera.
        /// </summary>
        protected override void LoadContent()
        {
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(Content.RootDirectory, "blocks.xml")))
            {
                entries = (BlockEntry[])new XmlSerializer(typeof(BlockEntry[])).Deserialize(stream);
            }
            effect = new BasicEffect(GraphicsDevice);
            effect.EnableDefaultLighting();
            // Puts the camera at z = 50, looking at the origin with Y up. The projection then
            // clips anything nearer than 1 or farther than 1000.
            view = Matrix.CreateLookAt(new Vector3(0, 0, 50), Vector3.Zero, Vector3.Up);
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, GraphicsDevice.Viewport.AspectRatio, 1, 1000);
        }

        /// <summary>
        /// Hands each entry whose start frame has come on to a new Block, once, then updates the active blocks.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            foreach (BlockEntry entry in entries)
            {
                if (entry.used || entry.startFrame > frame)
                    continue;
                Block block = new Block(this);
                // The start values seed both the fixed start fields and the current fields, so the
                // block holds its start state before any tween step runs.
                block.start_scale = block.scale = entry.start_scale;
                block.start_position = block.position = entry.start_position;
                block.start_rotation = block.rotation = entry.start_rotation;
                block.start_color = block.color = entry.start_color;
                block.end_scale = entry.end_scale;
                block.end_position = entry.end_position;
                block.end_rotation = entry.end_rotation;
                block.end_color = entry.end_color;
                block.warp = entry.warp;
                block.speed = entry.speed;
                block.startFrame = entry.startFrame;
                block.endFrame = entry.endFrame;
                block.dumb = entry.dumb;
                block.active = true;
                blocks.Add(block);
                // The used flag stays set, so later frames skip this entry even though its
                // startFrame stays below the counter.
                entry.used = true;
            }
            foreach (Block block in blocks)
            {
                if (block.active)
                    block.Update(gameTime, frame);
            }
            // The counter rises only after the blocks have been updated, so every block in one
            // Update sees the same frame number.
            frame++;
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            foreach (Block block in blocks)
            {
                if (block.active)
                    block.Draw(Matrix.Identity, view, projection, effect);
            }
            base.Draw(gameTime);
        }
    }
}
