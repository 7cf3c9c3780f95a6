/*
 * Checks that an IdeasOrganiserButton shows its up, over, down and disabled images as the real
 * pointer moves and presses over it: xdotool drives the pointer, and Look renders the button
 * offscreen and samples one pixel, which is compared with each image's flat colour.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

public class IdeasOrganiserButtonTests
{
    /// <summary>
    /// Each image is one solid colour, so any single pixel shows which image the button drew.
    /// </summary>
    static Bitmap Flat(Color colour)
    {
        var bitmap = new Bitmap(40, 20);
        using (var graphics = Graphics.FromImage(bitmap))
            graphics.Clear(colour);
        return bitmap;
    }

    // The pointer and its buttons are the X server's own, driven as a user would.
    static void Xdotool(string arguments)
    {
        using (var process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            process.WaitForExit();
    }

    static int Look(Control button)
    {
        IdeasOrganiserTests.Pump(150);
        using (var shot = new Bitmap(button.Width, button.Height))
        {
            button.DrawToBitmap(shot, new Rectangle(Point.Empty, button.Size));
            // (10, 10) lies inside both the 40x20 button and its images.
            return shot.GetPixel(10, 10).ToArgb();
        }
    }

    [Fact]
    public void Looks_UpOverDownAndDisabled_FromThePointerAndTheLeftButtonAlone()
    {
        using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100) })
        {
            var button = new IdeasOrganiserButton.IdeasOrganiserButton
            {
                Size = new Size(40, 20),
                upImage = Flat(Color.Red),
                overImage = Flat(Color.Green),
                downImage = Flat(Color.Blue),
                disabledImage = Flat(Color.Gray),
            };
            form.Controls.Add(button);
            form.Show();
            // The button's centre in screen coordinates, which is what xdotool takes.
            Point inside = button.PointToScreen(new Point(20, 10));

            Xdotool("mousemove 0 0");
            Assert.Equal(Color.Red.ToArgb(), Look(button));
            Xdotool("mousemove " + inside.X + " " + inside.Y);
            Assert.Equal(Color.Green.ToArgb(), Look(button));
            Xdotool("mousedown 1");
            Assert.Equal(Color.Blue.ToArgb(), Look(button));
            // With the left button still held, also pressing the right one is expected to give the
            // over image, not the down one.
            Xdotool("mousedown 3");
            Assert.Equal(Color.Green.ToArgb(), Look(button));
            Xdotool("mouseup 3 mouseup 1");
            // Without an over image, a pointer still inside is expected to show the up image.
            button.overImage = null;
            Assert.Equal(Color.Red.ToArgb(), Look(button));
            button.Enabled = false;
            Assert.Equal(Color.Gray.ToArgb(), Look(button));
        }
    }
}
