/*
 * Unit tests that drive a single Block by hand, passing explicit frame numbers to Update instead
 * of running the game loop. They check its tweening, easing, speed, hold and deactivation, and the
 * triangle mesh it builds. Each test runs inside Run, which supplies a fresh Game1 for the block
 * and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

// One Game per process at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AudioStreamingTest
{
    public class BlockTests
    {
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
        }

        static void Run(Action<Block> test)
        {
            using (Game1 game = new Game1())
            {
                Block block = new Block(game);
                block.active = true;
                // An endFrame of 1000 lies beyond every frame these tests pass, so only the test
                // that lowers it can see a deactivation.
                block.endFrame = 1000;
                test(block);
            }
        }

        [Fact]
        public void Update_TweensFromStartToEndAndClamps()
        {
            Run(block =>
            {
                block.Update(new GameTime(), 0);
                Near(block.start_scale, block.scale);
                Near(block.start_position, block.position);
                Near(block.start_color, block.color);
                // The end rotation changes after the first update so that the rotation tween has a
                // non-zero target. Frames 1 to 60 are then expected to land every value on its
                // end, and frames 61 to 199 must not overshoot it.
                block.end_rotation = new Vector3(1, 2, 3);
                for (int frame = 1; frame <= 60; frame++)
                    block.Update(new GameTime(), frame);
                Near(block.end_scale, block.scale);
                Near(block.end_position, block.position);
                Near(block.end_color, block.color);
                Near(block.end_rotation, block.rotation);
                for (int frame = 61; frame < 200; frame++)
                    block.Update(new GameTime(), frame);
                Near(block.end_position, block.position);
                Near(block.end_rotation, block.rotation);
            });
        }

        [Fact]
        public void Update_WarpEasesAndSpeedScalesTheStep()
        {
            Run(block =>
            {
                block.start_position = Vector3.Zero;
                block.end_position = new Vector3(10, 0, 0);
                block.warp = 0;
                // Phase is set directly here. With warp 0, a phase of 0.5 is expected to give the
                // straight midpoint from 0 to 10, which is X = 5.
                block.phase = 0.5f;
                block.Update(new GameTime(), 0);
                Near(new Vector3(5, 0, 0), block.position);
                block.warp = 1;
                block.phase = 0.5f;
                block.Update(new GameTime(), 1);
                // With warp 1 the same phase must give less than 2, well short of the linear 5.
                Assert.True(block.position.X < 2, "warp 1 at the midpoint: " + block.position.X);
                block.speed = 2;
                block.phase = 0;
                // Starting from phase 0 at speed 2, frames 0 to 30 must reach the end, about half
                // the sixty updates the first test used without setting a speed.
                for (int frame = 0; frame <= 30; frame++)
                    block.Update(new GameTime(), frame);
                Near(block.end_position, block.position);
            });
        }

        [Fact]
        public void Update_DumbBlockHoldsAndEndFrameDeactivates()
        {
            Run(block =>
            {
                block.dumb = true;
                block.endFrame = 10;
                block.position = new Vector3(3, 4, 5);
                for (int frame = 0; frame < 10; frame++)
                    block.Update(new GameTime(), frame);
                Assert.True(block.active);
                // This is exact equality, because a dumb block is expected not to move at all. The
                // update at frame 10, equal to endFrame, is the first one that must deactivate it.
                Assert.Equal(new Vector3(3, 4, 5), block.position);
                block.Update(new GameTime(), 10);
                Assert.False(block.active);
            });
        }

        [Fact]
        public void Model_BuildsAClosedBoxOfOutwardFacingTriangles()
        {
            Run(block =>
            {
                Func<string, object> field = name => typeof(Block).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(block);
                VertexPositionNormalColor[] verts = (VertexPositionNormalColor[])field("vertList");
                short[] faces = (short[])field("faceList");
                Assert.Equal(12, (int)field("numFaces"));
                HashSet<Tuple<Vector3, Vector3>> edges = new HashSet<Tuple<Vector3, Vector3>>();
                for (int f = 0; f < 12; f++)
                {
                    Vector3[] p = new Vector3[3];
                    for (int k = 0; k < 3; k++)
                        p[k] = verts[faces[f * 3 + k]].position;
                    Vector3 normal = verts[faces[f * 3]].normal;
                    // Summing the three positions gives three times the centroid, so a positive
                    // dot product means the normal points away from the origin that the box
                    // surrounds.
                    Assert.True(Vector3.Dot(normal, p[0] + p[1] + p[2]) > 0, "outward normal");
                    // Clockwise seen from outside: XNA's front face.
                    Assert.True(Vector3.Dot(Vector3.Cross(p[1] - p[0], p[2] - p[0]), normal) < 0, "winding");
                    // Each directed edge may occur only once, and the check after the loop
                    // requires its reverse as well. Together these mean all 36 directed edges pair
                    // into 18 shared edges, so the box has no holes or flipped triangles.
                    for (int k = 0; k < 3; k++)
                        Assert.True(edges.Add(Tuple.Create(p[k], p[(k + 1) % 3])), "edge used twice one way");
                }
                foreach (Tuple<Vector3, Vector3> edge in edges)
                    Assert.Contains(Tuple.Create(edge.Item2, edge.Item1), edges);
            });
        }
    }
}
