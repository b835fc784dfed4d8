/*
 * A single shared holder decodes sprite images from text-encoded strings into public Bitmap
 * fields. Init runs BuildBitmap once per string field; BuildBitmap resets a shared read cursor
 * (_string, _index) and then pulls a size and one colour per pixel through NextInt and NextColor.
 * Because the cursor is instance state, each decode must finish before the next one starts. The
 * bitmap fields stay null until Init has run.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RhinoMocks
{
    public partial class GraphicsHolder
    {
        #region instance variables

        /// <summary>
        /// Created on first access to Instance and reused for every later access.
        /// </summary>
        private static GraphicsHolder _instance;
        /// <summary>
        /// The string being decoded by the current BuildBitmap call; NextColor and NextInt read
        /// from it.
        /// </summary>
        private string _string;
        /// <summary>
        /// Read position in _string. NextInt advances it by three, and a single-letter colour code
        /// advances it by one.
        /// </summary>
        private int _index;
        public Bitmap Star;
        public Bitmap Snip;
        public Bitmap Sheltoon;
        public Bitmap DealPlanning;
        public Bitmap ChunkMask1;
        public Bitmap ChunkMask2;
        public Bitmap ChunkMask3;
        public Bitmap BlackHoleParticle;
        public Bitmap Bubble;
        public Bitmap AcidBall;
        public Bitmap WhiteBuster;
        public Bitmap YellowBuster;
        public Bitmap BlueBuster;
        public Bitmap GreenBuster;
        public Bitmap RedBuster;
        public Bitmap BlackBuster;
        public Bitmap Rob;
        public Bitmap Brad;
        public Bitmap Dustin;
        public Bitmap Mitch;
        public Bitmap Sathya;
        public Bitmap Avin;
        public Bitmap DeveloperSelector;
        public Bitmap RedBug;
        public Bitmap BlackBug;
        public Bitmap BlueBug;
        public Bitmap GreenBug;
        public Bitmap WhiteBug;
        public Bitmap YellowBug;
        /// <summary>
        /// Encoded image strings. Each one starts with a three-digit width and a three-digit
        /// height, followed by one colour token per pixel.
        /// </summary>
        private string _imgStringStar;
        private string _imgStringSnip;
        private string _imgStringAcidBall;
        private string _imgStringSheltoon;
        private string _imgStringDealPlanning;
        private string _imgStringChunkMask1;
        private string _imgStringChunkMask2;
        private string _imgStringChunkMask3;
        private string _imgStringBlackHoleParticle;
        private string _imgStringBubble;
        private string _imgStringRob;
        private string _imgStringBrad;
        private string _imgStringDustin;
        private string _imgStringMitch;
        private string _imgStringSathya;
        private string _imgStringAvin;
        private string _imgStringDeveloperSelector;
        private string _imgStringBlueBuster;
        private string _imgStringBlackBuster;
        private string _imgStringGreenBuster;
        private string _imgStringRedBuster;
        private string _imgStringWhiteBuster;
        private string _imgStringYellowBuster;
        private string _imgStringRedBug;
        private string _imgStringBlackBug;
        private string _imgStringBlueBug;
        private string _imgStringGreenBug;
        private string _imgStringWhiteBug;
        private string _imgStringYellowBug;

        #endregion

        #region public methods

        /// <summary>
        /// Must be called before any bitmap field is read. The Instance getter does not call it.
        /// </summary>
        public void Init()
        {
            Star = BuildBitmap(_imgStringStar);
            Snip = BuildBitmap(_imgStringSnip);
            Sheltoon = BuildBitmap(_imgStringSheltoon);
            DealPlanning = BuildBitmap(_imgStringDealPlanning);
            ChunkMask1 = BuildBitmap(_imgStringChunkMask1);
            ChunkMask2 = BuildBitmap(_imgStringChunkMask2);
            ChunkMask3 = BuildBitmap(_imgStringChunkMask3);
            BlackHoleParticle = BuildBitmap(_imgStringBlackHoleParticle);
            Bubble = BuildBitmap(_imgStringBubble);
            AcidBall = BuildBitmap(_imgStringAcidBall);
            WhiteBuster = BuildBitmap(_imgStringWhiteBuster);
            YellowBuster = BuildBitmap(_imgStringYellowBuster);
            BlueBuster = BuildBitmap(_imgStringBlueBuster);
            GreenBuster = BuildBitmap(_imgStringGreenBuster);
            RedBuster = BuildBitmap(_imgStringRedBuster);
            BlackBuster = BuildBitmap(_imgStringBlackBuster);
            RedBug = BuildBitmap(_imgStringRedBug);
            BlackBug = BuildBitmap(_imgStringBlackBug);
            BlueBug = BuildBitmap(_imgStringBlueBug);
            GreenBug = BuildBitmap(_imgStringGreenBug);
            WhiteBug = BuildBitmap(_imgStringWhiteBug);
            YellowBug = BuildBitmap(_imgStringYellowBug);
            Rob = BuildBitmap(_imgStringRob);
            Brad = BuildBitmap(_imgStringBrad);
            Dustin = BuildBitmap(_imgStringDustin);
            Mitch = BuildBitmap(_imgStringMitch);
            Sathya = BuildBitmap(_imgStringSathya);
            Avin = BuildBitmap(_imgStringAvin);
            DeveloperSelector = BuildBitmap(_imgStringDeveloperSelector);
        }

        /// <summary>
        /// Each pixel is set one by one, so the cost grows with width times height.
        /// </summary>
        public Bitmap CreateEmptyBitmap(int width, int height)
        {
            Bitmap bm = new Bitmap(width, height);

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    bm.SetPixel(i, j, BBColors.Transparent);
                }
            }

            return bm;
        }

        #endregion

        #region instance properties

        /// <summary>
        /// The holder is built lazily on first read. Callers still need to call Init themselves to
        /// fill the bitmaps.
        /// </summary>
        public static GraphicsHolder Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GraphicsHolder();
                }

                return _instance;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Pixels are filled in row-major order. For example, with width 3 and height 2 ("003002"),
        /// i runs from 0 to 5; i = 4 gives newx = 4 % 3 = 1 and newy = (4 - 1) / 3 = 1.
        /// </summary>
        private Bitmap BuildBitmap(string s)
        {
            _string = s;
            // The cursor is reset so that each string is decoded from its own start.
            _index = 0;

            int width = NextInt();
            int height = NextInt();

            Bitmap bm = new Bitmap(width, height);
            
            for (int i = 0; i < (width * height); i++)
            {
                int newx = i % width;
                // Subtracting newx first makes the division exact; plain integer division would
                // give the same row.
                int newy = (i - newx) / width;

                bm.SetPixel(newx, newy, NextColor());
            }

            return bm;
        }

        /// <summary>
        /// Single-letter codes stand for fully transparent, opaque black or opaque white. Any other
        /// character starts four three-digit numbers, which are read as alpha, red, green and blue.
        /// </summary>
        private Color NextColor()
        {
            switch (_string[_index])
            {
                case 'T':
                    _index++;
                    return Color.FromArgb(0, 0, 0, 0);
                case 'B':
                    _index++;
                    return Color.FromArgb(255, 0, 0, 0);
                case 'W':
                    _index++;
                    return Color.FromArgb(255, 255, 255, 255);
                // The index is not advanced here because each NextInt call consumes its own three
                // characters. C# evaluates the arguments left to right, so alpha is read first.
                // Color.FromArgb throws ArgumentException for a value above 255, even though three
                // digits allow up to 999.
                default:
                    return Color.FromArgb(NextInt(), NextInt(), NextInt(), NextInt());
            }
        }

        /// <summary>
        /// Reads exactly three characters as a zero-padded decimal, so "007" gives 7. A non-digit
        /// character makes Convert.ToInt32 throw FormatException. Fewer than three remaining
        /// characters causes an index exception.
        /// </summary>
        private int NextInt()
        {
            string s = Convert.ToString(_string[_index]) + Convert.ToString(_string[_index + 1]) + Convert.ToString(_string[_index + 2]);
            _index += 3;
            return Convert.ToInt32(s);
        }

        #endregion
    }
}
