using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RhinoMocks;
using Xunit;

// GraphicsHolder parses one image string at a time, so forms are not made in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BBlastTests
{
    /// <summary>
    /// The game's form, past the first sprint banner, with the player's input and a few of the
    /// form's private parts reachable from tests.
    /// </summary>
    public class TestBlast : BBlast
    {
        private List<Flyer> _placed = new List<Flyer>();

        public TestBlast()
        {
            Step(3f);
        }

        public Project Project
        {
            get { return (Project)typeof(BBlast).GetField("_project", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
        }

        public void ClickAt(int x, int y)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public void Wheel(int delta)
        {
            OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));
        }

        public void Press(Keys key)
        {
            OnKeyDown(new KeyEventArgs(key));
        }

        public Flyer Place(BusterTypes type, double x, double y)
        {
            Bitmap image = type == BusterTypes.Sheltoon ? GraphicsHolder.Instance.Sheltoon : GraphicsHolder.Instance.RedBug;
            Flyer flyer = new Flyer(this, image, x, y, 0, 0, 0, 0, type);
            Flyers.Add(flyer);
            _placed.Add(flyer);
            return flyer;
        }

        /// <summary>
        /// Runs frames with only the placed flyers in play, so that the waves stay out of the way.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Step(0.03f);
                Flyers.RemoveAll(flyer => !_placed.Contains(flyer));
            }
        }
    }
}
