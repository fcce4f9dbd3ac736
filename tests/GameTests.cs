/*
 * Runs the whole game one frame at a time and checks what reaches the back buffer. The shipped
 * timeline must draw a lit red block over the clear colour, and a timeline written by the test
 * must appear and vanish on the expected frames. Centre indexes the middle pixel as (height / 2) ×
 * width + width / 2.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace AudioStreamingTest
{
    public class GameTests
    {
        static Color[] Frame(Game1 game)
        {
            Color[] pixels = new Color[game.GraphicsDevice.PresentationParameters.BackBufferWidth * game.GraphicsDevice.PresentationParameters.BackBufferHeight];
            game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels;
        }

        static Color Centre(Game1 game, Color[] pixels)
        {
            int width = game.GraphicsDevice.PresentationParameters.BackBufferWidth;
            return pixels[game.GraphicsDevice.PresentationParameters.BackBufferHeight / 2 * width + width / 2];
        }

        [Fact]
        public void ShippedShow_DrawsALitBlockOnTheClearColour()
        {
            using (Game1 game = new Game1())
            {
                for (int i = 0; i < 5; i++)
                    game.RunOneFrame();
                Color[] pixels = Frame(game);
                Color centre = Centre(game, pixels);
                // The shipped dumb red block stands at the origin, where the camera looks.
                Assert.True(centre.R > centre.G && centre.R > centre.B, "centre " + centre);
                Assert.Equal(Color.CornflowerBlue, pixels[0]);
                // Counts pure red shades, where green equals blue. Lighting gives the visible
                // faces different brightness, so at least two shades must appear.
                int shades = pixels.Where(p => p.R > p.G && p.R > p.B && p.G == p.B).Distinct().Count();
                Assert.True(shades >= 2, "lit faces shade apart: " + shades);
            }
        }

        static string Entry(int startFrame, int endFrame)
        {
            return "<BlockEntry><start_scale><X>5</X><Y>5</Y><Z>5</Z></start_scale>" +
                "<start_color><X>1</X><Y>0</Y><Z>0</Z></start_color><dumb>true</dumb>" +
                "<startFrame>" + startFrame + "</startFrame><endFrame>" + endFrame + "</endFrame></BlockEntry>";
        }

        [Fact]
        public void Timeline_HandsEachEntryOnOnceBetweenItsFrames()
        {
            Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "TimelineTest"));
            // A block from frame 2 to 5, and one whose endFrame is not after its startFrame.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "TimelineTest", "blocks.xml"),
                "<ArrayOfBlockEntry>" + Entry(2, 5) + Entry(6, 6) + "</ArrayOfBlockEntry>");
            using (Game1 game = new Game1())
            {
                // The content root is pointed at the test's own timeline before the first
                // RunOneFrame, which is when LoadContent reads it.
                game.Content.RootDirectory = "TimelineTest";
                game.IsFixedTimeStep = false;
                for (int frame = 0; frame < 9; frame++)
                {
                    game.RunOneFrame();
                    Assert.Equal(frame + 1, game.frame);
                    // The 2-to-5 block joins at index 2 and the 6-to-6 block at index 6, and
                    // neither leaves the list.
                    Assert.Equal((frame >= 2 ? 1 : 0) + (frame >= 6 ? 1 : 0), game.blocks.Count);
                    bool drawn = Centre(game, Frame(game)) != Color.CornflowerBlue;
                    // The expected drawing covers only indices 2 to 4. The first block is expected
                    // to go inactive when updated with frame 5, and the 6-to-6 block on the very
                    // update that creates it.
                    Assert.True(drawn == (frame >= 2 && frame < 5), "frame " + frame + " drawn " + drawn);
                }
            }
        }
    }
}
