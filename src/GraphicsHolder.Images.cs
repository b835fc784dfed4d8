/*
 * Fills every image-string field of GraphicsHolder with a solid block built by Block. The
 * constructor is private, so only the class itself can make an instance. Each string is laid out
 * as the width in three digits, the height in three digits, then one pixel code repeated once per
 * pixel. Codes shared by several images are named constants; the rest are written inline and
 * passed through unchanged.
 */
using System;
using System.Linq;

namespace RhinoMocks
{
    /// <summary>
    /// The art: blank placeholders, each image one plain block of colour in GraphicsHolder's image
    /// string format. Things the player must tell apart have the colour of their names.
    /// </summary>
    public partial class GraphicsHolder
    {
        private const string Red = "255220020020";
        private const string Yellow = "255230190000";
        private const string Blue = "255030060220";
        private const string Green = "255020170040";
        private const string Grey = "255150150150";

        private GraphicsHolder()
        {
            _imgStringStar = Block(16, 16, Yellow);
            _imgStringSnip = Block(32, 32, Red);
            _imgStringAcidBall = Block(24, 24, Green);
            _imgStringSheltoon = Block(40, 30, "255160040220");
            _imgStringDealPlanning = Block(110, 440, "255215230250");
            _imgStringChunkMask1 = Block(10, 10, "B");
            _imgStringChunkMask2 = Block(10, 10, "B");
            _imgStringChunkMask3 = Block(10, 10, "B");
            _imgStringBlackHoleParticle = Block(4, 4, "B");
            _imgStringBubble = Block(32, 32, "110030060220");
            _imgStringRob = Block(8, 8, Grey);
            _imgStringBrad = Block(8, 8, Grey);
            _imgStringDustin = Block(8, 8, Grey);
            _imgStringMitch = Block(8, 8, Grey);
            _imgStringSathya = Block(8, 8, Grey);
            _imgStringAvin = Block(8, 8, Grey);
            _imgStringDeveloperSelector = Block(8, 8, Grey);
            _imgStringBlueBuster = Block(24, 24, Blue);
            _imgStringBlackBuster = Block(24, 24, "B");
            _imgStringGreenBuster = Block(24, 24, Green);
            _imgStringRedBuster = Block(24, 24, Red);
            _imgStringWhiteBuster = Block(24, 24, "W");
            _imgStringYellowBuster = Block(24, 24, Yellow);
            _imgStringRedBug = Block(30, 20, Red);
            _imgStringBlackBug = Block(30, 20, "B");
            _imgStringBlueBug = Block(30, 20, Blue);
            _imgStringGreenBug = Block(30, 20, Green);
            _imgStringWhiteBug = Block(30, 20, "W");
            _imgStringYellowBug = Block(30, 20, Yellow);
        }

        private static string Block(int width, int height, string pixel)
        {
            // Example: Block(10, 10, pixel) gives "010010" followed by 100 copies of pixel. Sizes
            // must stay below 1000, since the "000" format writes a fourth digit for 1000 and
            // would shift every later character.
            return width.ToString("000") + height.ToString("000") + String.Concat(Enumerable.Repeat(pixel, width * height));
        }
    }
}
