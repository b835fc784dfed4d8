/*
 * Shows short-lived floating text, such as score numbers, over the game. SpawnText creates an
 * entry whose font and motion depend on its TextType. Update moves every entry and drops those
 * older than 800 ms or off screen, and Draw paints the rest in black.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RhinoMocks
{
    public class TextDisplayer
    {
        private class Text {
            public long TimeCreated;
            public Font Font;
            public double Alpha;
            public string String;
            public double X;
            public double Y;
            public double Dx;
            public double Dy;
            public double Ax;
            public double Ay;
        }

        private BBlast _bblast;
        private List<Text> _texts = new List<Text>();
        
        private static Font ScoreFont = new Font("Segoe UI", 12, FontStyle.Regular, GraphicsUnit.Pixel);
        private static Font SheltoonFont = new Font("Segoe UI", 18, FontStyle.Regular, GraphicsUnit.Pixel);
        
        public TextDisplayer(BBlast blast)
        {
            _bblast = blast;
        }

        /// <summary>
        /// Number text gets a random sideways speed, an upward speed of 6 and a downward pull of 1
        /// per update. It climbs 5, 4, 3, 2, 1 pixels and peaks after six updates before falling.
        /// Sheltoon text keeps zero speed and stays in place.
        /// </summary>
        public void SpawnText(string s, double x, double y, TextType textType)
        {
            Text text = new Text();
            text.String = s;
            text.X = x;
            text.Y = y;
            text.Alpha = 255;
            text.Ax = 0;
            text.TimeCreated = BBUtils.CurTime();

            if (textType == TextType.Number)
            {
                text.Font = ScoreFont;
                text.Dx = BBUtils.RandomInt(-3, 3);
                text.Dy = -6;
                text.Ay = 1;
            }
            else if (textType == TextType.Sheltoon)
            {
                text.Font = SheltoonFont;
            }
            _texts.Add(text);
        }

        public void Update()
        {
            // Removals are collected first, because removing from _texts inside its own foreach
            // would throw.
            List<Text> textsToDelete = new List<Text>();
            foreach (Text text in _texts)
            {
                text.Dx += text.Ax;
                text.Dy += text.Ay;
                text.X += text.Dx;
                text.Y += text.Dy;
                text.Alpha -= 3;

                // Entries may drift 10 px past the top and left edges and 30 px past the right and
                // bottom edges before being dropped.
                if (BBUtils.CurTime() - text.TimeCreated > 800 || 
                    text.X < -10 || 
                    text.X > _bblast.Width + 30 || 
                    text.Y < -10 || 
                    text.Y > _bblast.Height + 30)
                    textsToDelete.Add(text);
            }
            foreach (Text deleteMe in textsToDelete)
            {
                _texts.Remove(deleteMe);
            }
        }

        public void Draw(Graphics g)
        {
            foreach (Text text in _texts)
            {
                g.DrawString(text.String, text.Font, Brushes.Black, (int)text.X, (int)text.Y);
            }
        }
    }
}
