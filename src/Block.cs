/*
 * Builds a small flat-shaded triangle mesh in CPU arrays and animates it between a start state and
 * an end state. The constructor allocates fixed arrays and calls Initialize, which sets default
 * start and end values and builds a cube through model_begin, model_scaling, model_color,
 * add_block and model_end. Points are staged with add_vertex, then each add_face call turns
 * indexed points into three new output vertices with an outward-facing normal and appends their
 * indices. Update eases the current scale, position, color and rotation from start toward end as
 * phase grows, and Draw turns them into a world matrix and renders the mesh with a BasicEffect.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioStreamingTest
{
    public class Block
    {
        /// <summary>
        /// Owner whose GraphicsDevice Draw renders through.
        /// </summary>
        Game1 game;
        public Block(Game1 game)
        {
            this.game = game;
            // Fixed capacities: 256 staged points and uv pairs, 256 output vertices and 768
            // indices; each triangle emits three vertices, so at most 85 triangles fit, and
            // exceeding any array throws IndexOutOfRangeException.
            px = new Single[256];
            py = new Single[256];
            pz = new Single[256];
            mapu = new Single[256];
            mapv = new Single[256];
            faceList = new short[256 * 3];
            vertList = new VertexPositionNormalColor[256];
            // Initialize is virtual, so an override runs here before any subclass constructor
            // body.
            Initialize();
        }

        /// <summary>
        /// Cleared by Update once frame reaches endFrame; Update itself does not check it.
        /// </summary>
        public bool active;
        /// <summary>
        /// When set, Update still does the end-frame check but skips all interpolation, leaving the
        /// current values untouched.
        /// </summary>
        public bool dumb;
        public float ticks;
        /// <summary>
        /// Animation progress: 0 is the start state, and values at or above 1 clamp to the end
        /// state.
        /// </summary>
        public float phase;
        /// <summary>
        /// Blend weight between linear (0) and cosine-eased (1) interpolation.
        /// </summary>
        public float warp;
        public float speed;
        /// <summary>
        /// Current values written by Update and read by Draw; rotation holds radians per axis.
        /// </summary>
        public Vector3 scale;
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 color;
        public Quaternion orientation;
        /// <summary>
        /// Endpoints of the animation; Update moves each current value between its start_ and end_
        /// pair.
        /// </summary>
        public Vector3 start_scale;
        public Vector3 start_position;
        public Vector3 start_rotation;
        public Vector3 start_color;
        public Vector3 end_scale;
        public Vector3 end_position;
        public Vector3 end_rotation;
        public Vector3 end_color;
        public int startFrame, endFrame;
        VertexPositionNormalColor[] vertList;
        short[] faceList;
        int num_faces, num_points, num_uv;
        /// <summary>
        /// Scale applied at add_vertex time, and running sums of the staged points used to find
        /// their centroid.
        /// </summary>
        float scx, scy, scz, mx, my, mz;
        /// <summary>
        /// Staged point coordinates, already scaled, indexed by the shorts passed to add_face, plus
        /// uv pairs.
        /// </summary>
        float[] px, py, pz, mapu, mapv;
        /// <summary>
        /// Counts of emitted output vertices and triangles, kept across reset_vertex so several
        /// parts can share one mesh.
        /// </summary>
        int numVerts, numFaces;
        float colr, colg, colb;

        public void model_begin()
        {
            // Starts a fresh mesh: clears output and staged counts, resets scaling to identity and
            // color to white.
            numVerts = 0; numFaces = 0;
            num_faces = 0; num_points = 0;
            scx = scy = scz = 1; mx = my = mz = 0;
            colr = colg = colb = 1;
        }

        public void model_end()
        {
        }

        public void model_scaling(double x, double y, double z)
        {
            // Affects only vertices added afterwards, since add_vertex multiplies at insertion.
            scx = (float)x; scy = (float)y; scz = (float)z;
        }
        public void reset_vertex()
        {
            // Starts a new group of points for the next part, clearing its centroid sums but
            // keeping the triangles already emitted.
            num_points = 0;
            mx = my = mz = 0;
        }

        public void add_vertex(double x, double y, double z)
        {
            // Indices used in add_face are the order of these calls since the last reset_vertex,
            // starting at 0.
            px[num_points] = (float)x * scx;
            py[num_points] = (float)y * scy;
            pz[num_points] = (float)z * scz;
            mx += px[num_points];
            my += py[num_points];
            mz += pz[num_points];
            num_points++;
        }
        public void add_uv(double u, double v)
        {
            mapu[num_uv] = (float)u;
            mapv[num_uv] = (float)v;
            num_uv++;
        }
        public void model_color(int r, int g, int b)
        {
            // Converts 0-255 channels to 0-1 floats, e.g. 255 gives 1.0 and 128 about 0.502;
            // applies to faces added afterwards.
            colr = r / 255.0f;
            colg = g / 255.0f;
            colb = b / 255.0f;
        }
        /// <summary>
        /// Emits one triangle from staged points v1, v2, v3: the cross product of (v2-v1) and
        /// (v3-v1) gives the normal, and if it points toward the centroid of the staged points it
        /// is flipped and the winding reversed, so faces of a convex part face outward. For the
        /// cube face 0,1,2 at z=-1, edges (2,0,0) and (2,2,0) give (0,0,1), but v1 minus the
        /// centroid is (-1,-1,-1), the dot product is -1, so the normal becomes (0,0,-1).
        /// </summary>
        public void add_face(short v1, short v2, short v3, short v4)
        {
            float ax = px[v2] - px[v1];
            float ay = py[v2] - py[v1];
            float az = pz[v2] - pz[v1];
            float bx = px[v3] - px[v1];
            float by = py[v3] - py[v1];
            float bz = pz[v3] - pz[v1];
            float cx = ay * bz - az * by;
            float cy = az * bx - ax * bz;
            float cz = ax * by - ay * bx;
            float invLength = 1.0f / (float)Math.Sqrt((cx * cx) + (cy * cy) + (cz * cz));
            cx = cx * invLength; cy = cy * invLength; cz = cz * invLength;
            // Requires at least one add_vertex since the last reset_vertex, or the centroid
            // divides by zero.
            float mmx = mx / num_points;
            float mmy = my / num_points;
            float mmz = mz / num_points;
            float dx = px[v1] - mmx;
            float dy = py[v1] - mmy;
            float dz = pz[v1] - mmz;
            float dot = cx * dx + cy * dy + cz * dz;
            if (dot < 0.0)
            {
                cx = -cx;
                cy = -cy;
                cz = -cz;
                short t;
                t = v2; v2 = v3; v3 = t;
            }
            // Each triangle gets three new vertices sharing its flat normal, written v1, v3, v2 so
            // the winding matches the chosen normal; its indices are just the next three vertex
            // slots.
            vertList[numVerts++] = new VertexPositionNormalColor(new Vector3(px[v1], py[v1], pz[v1]), new Vector3(cx, cy, cz), new Vector3(colr, colg, colb));
            vertList[numVerts++] = new VertexPositionNormalColor(new Vector3(px[v3], py[v3], pz[v3]), new Vector3(cx, cy, cz), new Vector3(colr, colg, colb));
            vertList[numVerts++] = new VertexPositionNormalColor(new Vector3(px[v2], py[v2], pz[v2]), new Vector3(cx, cy, cz), new Vector3(colr, colg, colb));
            faceList[numFaces * 3 + 0] = (short)(numVerts - 3);
            faceList[numFaces * 3 + 1] = (short)(numVerts - 2);
            faceList[numFaces * 3 + 2] = (short)(numVerts - 1);
            numFaces++;
        }
        /// <summary>
        /// Splits the quad v1 to v4 into triangles (v1,v2,v3) and (v1,v3,v4), which share the
        /// diagonal v1-v3.
        /// </summary>
        public void add_face(short v1, short v2, short v3, short v4, short v5)
        {
            add_face(v1, v2, v3, -1);
            add_face(v1, v3, v4, -1);
        }
        /// <summary>
        /// Fans the pentagon v1 to v5 into three triangles around v1.
        /// </summary>
        public void add_face(short v1, short v2, short v3, short v4, short v5, short v6)
        {
            add_face(v1, v2, v3, -1);
            add_face(v1, v3, v4, -1);
            add_face(v1, v4, v5, -1);
        }
        /// <summary>
        /// Same normal and orientation logic as add_face, swapping uv2 and uv3 together with v2 and
        /// v3 when the winding is flipped.
        /// </summary>
        public void add_face3_uv(short v1, short v2, short v3, short uv1, short uv2, short uv3)
        {
            float ax = px[v2] - px[v1];
            float ay = py[v2] - py[v1];
            float az = pz[v2] - pz[v1];
            float bx = px[v3] - px[v1];
            float by = py[v3] - py[v1];
            float bz = pz[v3] - pz[v1];
            float cx = ay * bz - az * by;
            float cy = az * bx - ax * bz;
            float cz = ax * by - ay * bx;
            float invLength = 1.0f / (float)Math.Sqrt((cx * cx) + (cy * cy) + (cz * cz));
            cx = cx * invLength; cy = cy * invLength; cz = cz * invLength;
            float mmx = mx / num_points;
            float mmy = my / num_points;
            float mmz = mz / num_points;
            float dx = px[v1] - mmx;
            float dy = py[v1] - mmy;
            float dz = pz[v1] - mmz;
            float dot = cx * dx + cy * dy + cz * dz;
            if (dot < 0.0)
            {
                cx = -cx;
                cy = -cy;
                cz = -cz;
                short t;
                t = v2; v2 = v3; v3 = t;
                t = uv2; uv2 = uv3; uv3 = t;
            }
            vertList[numVerts++] = new VertexPositionNormalColor(new Vector3(px[v1], py[v1], pz[v1]), new Vector3(cx, cy, cz), new Vector3(colr, colg, colb));
            vertList[numVerts++] = new VertexPositionNormalColor(new Vector3(px[v3], py[v3], pz[v3]), new Vector3(cx, cy, cz), new Vector3(colr, colg, colb));
            vertList[numVerts++] = new VertexPositionNormalColor(new Vector3(px[v2], py[v2], pz[v2]), new Vector3(cx, cy, cz), new Vector3(colr, colg, colb));
            faceList[numFaces * 3 + 0] = (short)(numVerts - 3);
            faceList[numFaces * 3 + 1] = (short)(numVerts - 2);
            faceList[numFaces * 3 + 2] = (short)(numVerts - 1);
            numFaces++;
        }

        /// <summary>
        /// Stages the eight corners of an axis-aligned box, low z first then high z, and adds its
        /// six quads, giving 12 triangles and 36 vertices; the centroid is the box centre, which
        /// orients every normal outward.
        /// </summary>
        void add_block(float xmin, float ymin, float zmin, float xmax, float ymax, float zmax)
        {
            reset_vertex();
            add_vertex(xmin, ymin, zmin);
            add_vertex(xmax, ymin, zmin);
            add_vertex(xmax, ymax, zmin);
            add_vertex(xmin, ymax, zmin);
            add_vertex(xmin, ymin, zmax);
            add_vertex(xmax, ymin, zmax);
            add_vertex(xmax, ymax, zmax);
            add_vertex(xmin, ymax, zmax);
            add_face(0, 1, 2, 3, -1);
            add_face(4, 5, 6, 7, -1);
            add_face(0, 1, 5, 4, -1);
            add_face(2, 3, 7, 6, -1);
            add_face(0, 3, 7, 4, -1);
            add_face(1, 2, 6, 5, -1);
        }

        public virtual void Initialize()
        {
            // Defaults: a 20x10x20 yellow box (the unit cube scaled by 10,5,10) at the origin,
            // shrinking to 16x2x2 at (7,4,0) and turning red.
            start_color = Color.Yellow.ToVector3();
            start_scale = new Vector3(10, 5, 10);
            start_position = new Vector3(0, 0, 0);
            start_rotation = new Vector3(0, 0, 0);
            end_color = Color.Red.ToVector3();
            end_scale = new Vector3(8, 1, 1);
            end_position = new Vector3(7,4,0);
            end_rotation = new Vector3(0, 0, 0);
            // Current state begins at the start values; warp 1 gives fully eased motion, and speed
            // 1 reaches the end after 60 updates.
            color = start_color;
            scale = start_scale;
            position = start_position;
            rotation = start_rotation;
            ticks = 0;
            phase = 0;
            warp = 1;
            speed = 1;
            model_begin();
            model_scaling(1.0, 1.0, 1.0);
            model_color(255, 255, 255);
            // Cube from -1 to 1, so scale values act as half-extents.
            add_block(-1, -1, -1, 1, 1, 1);
            model_end();
        }

        public virtual void Update(GameTime gameTime, int frame)
        {
            // Deactivates once frame is at or past endFrame; the rest of the method still runs on
            // that call.
            if (frame > endFrame - 1)
            {
                active = false;
            }
            if (dumb)
                return;
            Vector3 delta_scale = end_scale - start_scale;
            Vector3 delta_position = end_position - start_position;
            Vector3 delta_color = end_color - start_color;
            Vector3 delta_rotation = end_rotation - start_rotation;
            // Clamping means phase may keep growing past 1 while the block stays at its end state.
            float factor = MathHelper.Clamp(phase, 0, 1);
            // Blends linear progress f with the ease (1 - cos(f²·π))/2 by warp; with warp 1 and
            // phase 0.5, f² is 0.25 and cos(π/4) is about 0.707, giving a factor of about 0.146,
            // while phase 1 gives exactly 1.
            factor = factor * (1-warp) + warp * (1 - (float)Math.Cos(factor*factor*MathHelper.Pi))/2.0f;
            scale = start_scale + factor * delta_scale;
            position = start_position + factor * delta_position;
            color = start_color + factor * delta_color;
            rotation = start_rotation + factor * delta_rotation;
            // A fixed step per call, independent of gameTime: speed 1 takes 60 calls to go from 0
            // to 1.
            phase = phase + speed * (1.0f / 60.0f);
        }

        public virtual void Draw(Matrix pworld, Matrix view, Matrix projection, BasicEffect effect)
        {
            // With XNA's row-vector matrices the box is scaled, then translated, then rotated
            // about the world origin, so rotation swings the translated position around the origin
            // rather than spinning the box in place.
            Matrix world = Matrix.CreateScale(scale) *
                Matrix.CreateTranslation(position) *
                Matrix.CreateRotationY(rotation.Y) *
                Matrix.CreateRotationX(rotation.X) *
                Matrix.CreateRotationZ(rotation.Z);

            effect.DiffuseColor = color;
            effect.World = world;
            effect.View = view;
            effect.Projection = projection;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Each pass draws numFaces triangles from numVerts vertices, using the 16-bit
                // indices built by add_face.
                game.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalColor>(PrimitiveType.TriangleList, vertList, 0, numVerts, faceList, 0, numFaces);
            }
        }
    }
}
