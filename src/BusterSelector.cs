/*
 * Keeps five buster choices on a flattened ring around the point (CENTER_X, CENTER_Y), with the
 * selected one at the front. Each option holds a current angle on an ellipse and a target angle.
 * Scrolling or setting SelectedBuster only shifts every target by the same multiple of 2π/5, and
 * Update then walks each angle toward its target by a fixed step per call. Draw sorts the options
 * by screen Y and paints them back to front, shrinking those nearer the top so the ring looks
 * tilted. Selection requests are ignored while the ring is still turning.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RhinoMocks
{
    class BusterSelector
    {
        public static int NUM_BUSTER_TYPES = 5;
        public static int CENTER_X = 890;
        public static int CENTER_Y = 40;
        public static int MAJOR_AXIS = 55;
        public static int MINOR_AXIS = 15;
        public static double SCROLL_SPEED = 0.38;

        /// <summary>
        /// One ring slot: its buster type, its current and target angle on the ellipse, and the
        /// whole-pixel screen position derived from the current angle.
        /// </summary>
        private class BusterOption
        {
            private BusterTypes _busterType;
            private int _x;
            private int _y;
            private double _angle;
            private double _targetAngle;
            
            public int X
            {
                get
                {
                    return _x;
                }
            }

            public int Y
            {
                get
                {
                    return _y;
                }
            }

            public double TargetAngle
            {
                get
                {
                    return _targetAngle;
                }
                set
                {
                    _targetAngle = value;
                }
            }

            /// <summary>
            /// Setting Angle moves both the current and the target angle, so the option jumps there
            /// without scrolling. Only a change to TargetAngle alone starts a scroll.
            /// </summary>
            public double Angle
            {
                get
                {
                    return _angle;
                }
                set
                {
                    _angle = value;
                    _targetAngle = value;
                }
            }

            /// <summary>
            /// True while Update still has steps to take. Exact inequality works because Update
            /// clamps the angle onto the target on the final step.
            /// </summary>
            public bool IsScrolling
            {
                get
                {
                    return _targetAngle != _angle;
                }
            }

            public BusterOption(BusterTypes busterType)
            {
                _busterType = busterType;
                // Type i starts at π/2 + i·2π/5. At π/2 the sine is 1, so type 0 sits at y =
                // CENTER_Y + MINOR_AXIS = 55. That is the lowest, frontmost point, and it matches
                // the default selection of index 0.
                Angle = Math.PI / 2 + ((int)busterType * (2 * Math.PI / (NUM_BUSTER_TYPES)));
                SetPos();
            }

            /// <summary>
            /// Moves the angle SCROLL_SPEED radians toward the target and clamps it so it never
            /// overshoots. One 2π/5 slot (about 1.257 rad) takes four calls: 0.38, 0.76, 1.14, then
            /// clamped onto the target.
            /// </summary>
            public void Update()
            {
                if (_angle < _targetAngle)
                {
                    _angle += SCROLL_SPEED;
                    if (_angle > _targetAngle)
                        _angle = _targetAngle;
                }
                else if (_angle > _targetAngle)
                {
                    _angle -= SCROLL_SPEED;
                    if (_angle < _targetAngle)
                        _angle = _targetAngle;
                }
                SetPos();
            }


            public void Draw(Graphics g)
            {
                Bitmap buster = null;

                switch (_busterType)
                {
                    case BusterTypes.Star:
                        buster = GraphicsHolder.Instance.YellowBuster;
                        break;
                    case BusterTypes.Snip:
                        buster = GraphicsHolder.Instance.RedBuster;
                        break;
                    case BusterTypes.Bubble:
                        buster = GraphicsHolder.Instance.BlueBuster;
                        break;
                    case BusterTypes.Acid:
                        buster = GraphicsHolder.Instance.GreenBuster;
                        break;
                    case BusterTypes.BlackHole:
                        buster = GraphicsHolder.Instance.BlackBuster;
                        break;
                    default:
                        // Only the five listed types have artwork; any other value stops drawing
                        // with an exception.
                        throw new Exception("Invalid BusterType in BusterOption.Draw()");
                }

                int diameter = MINOR_AXIS * 2;
                // Scale runs linearly from 1.0 at the front (_y = 55, y_offset 0) to 0.6 at the
                // back (_y = 25, y_offset equal to the diameter of 30). For example, _y = 40 gives
                // 0.8. The bitmap is then centred on the option's position.
                int y_offset = CENTER_Y + MINOR_AXIS - _y;
                
                double scale = 0.6 + (0.4 * ((double)(diameter - y_offset) / diameter));
                int width = Convert.ToInt32(buster.Width * scale);
                int height = Convert.ToInt32(buster.Height * scale);
                g.DrawImage(buster, _x - width / 2, _y - height / 2, width, height);
            }

            /// <summary>
            /// Projects the angle onto the ellipse, MAJOR_AXIS horizontally and MINOR_AXIS
            /// vertically, rounded to whole pixels. Angles are never wrapped into one turn, which
            /// cos and sin accept.
            /// </summary>
            private void SetPos()
            {
                _x = CENTER_X + Convert.ToInt32(MAJOR_AXIS * Math.Cos(_angle));
                _y = CENTER_Y + Convert.ToInt32(MINOR_AXIS * Math.Sin(_angle));
            }
        }

        private BusterTypes _selectedBuster;
        private List<BusterOption> _busterOptions = new List<BusterOption>();

        public BusterSelector()
        {
            for (int i = 0; i < NUM_BUSTER_TYPES; i++)
            {
                 _busterOptions.Add(new BusterOption((BusterTypes)i));
            }
        }

        public BusterTypes SelectedBuster
        {
            get
            {
                return _selectedBuster;
            }
            set
            {
                // Only the first option is checked, because every option gets the same target
                // change and step size and so they all scroll in lockstep.
                if (_busterOptions[0].IsScrolling)
                    return;

                int i = (int)value;
                // Values of NUM_BUSTER_TYPES or more wrap to index 0.
                if (i >= NUM_BUSTER_TYPES)
                    i = 0;
                int diff = i - (int)_selectedBuster;
                if (diff == 0)
                    return;

                _selectedBuster = (BusterTypes)i;

                foreach (BusterOption busterOption in _busterOptions)
                {
                    // Rotates by diff slots in one move. Going from index 1 to 4 (diff 3) turns
                    // the ring three slots the same way rather than two slots the other way.
                    busterOption.TargetAngle -= 2 * Math.PI * diff / (NUM_BUSTER_TYPES);
                }
            }
        }

        /// <summary>
        /// Selects the next index, with 4 wrapping to 0. Lowering every target by one slot brings
        /// the next type's angle down to π/2, the front position.
        /// </summary>
        public void ScrollRight()
        {
            if (_busterOptions[0].IsScrolling)
                return;
            int i = (int)_selectedBuster;
            i++;
            if (i >= NUM_BUSTER_TYPES)
                i = 0;

            _selectedBuster = (BusterTypes)i;

            foreach (BusterOption busterOption in _busterOptions)
            {
                busterOption.TargetAngle -= 2 * Math.PI / (NUM_BUSTER_TYPES);
            }
        }

        /// <summary>
        /// Mirror of ScrollRight: selects the previous index, with 0 wrapping to 4, and raises
        /// every target by one slot.
        /// </summary>
        public void ScrollLeft()
        {
            if (_busterOptions[0].IsScrolling)
                return;
            int i = (int)_selectedBuster;
            i--;
            if (i < 0)
                i = (NUM_BUSTER_TYPES - 1);

            _selectedBuster = (BusterTypes)i;

            foreach (BusterOption busterOption in _busterOptions)
            {
                busterOption.TargetAngle += 2 * Math.PI / (NUM_BUSTER_TYPES);
            }
        }

        public void Update()
        {
           foreach(BusterOption busterOption in _busterOptions)
           {
               busterOption.Update();
           }
        }

        public void Draw(Graphics g)
        {
            // Sorting by Y each frame draws the back of the ring first, so the front options
            // overlap it. The sort reorders _busterOptions itself, so index 0 is not a fixed type.
            _busterOptions.Sort(new Comparison<BusterOption>(CompareBusterOptions));
            foreach (BusterOption busterOption in _busterOptions)
            {
                busterOption.Draw(g);
            }
        }

        private int CompareBusterOptions(BusterOption o1, BusterOption o2)
        {
            return o1.Y - o2.Y;
        }
    }
}
