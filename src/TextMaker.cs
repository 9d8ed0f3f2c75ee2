/*
 * Turns a list of points into plain text art by placing the characters of a string at those points
 * and padding with spaces to reach each position. One of two mappers first gives each character a
 * non-overlapping rectangle: the row mode keeps only points lying exactly on a text row, and the
 * distance mode walks the point path and spaces characters by path length. GetTranslateText then
 * sorts the rectangles by row and column and emits newlines and space runs measured with the same
 * font. Each GetText call disposes the font in its finally block, so an instance serves one
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace MoriMaker
{
    class TextMaker
    {
        private Font fnt;
        private int spaceWidth;
        private int offsetWidth;
        private int fullSpaceWidth;
        private int textHeight;
        private Dictionary<int,string> spaceWidthDic;

        public TextMaker()
        {
            fnt = new Font("ＭＳ Ｐゴシック", 12);
            // Two spaces minus one isolates a single space width without the fixed padding
            // TextRenderer adds; offsetWidth is that padding. A character follows the spaces, as
            // some renderers leave trailing spaces unmeasured.
            spaceWidth = TextRenderer.MeasureText("  a", fnt).Width - TextRenderer.MeasureText(" a", fnt).Width;
            offsetWidth = TextRenderer.MeasureText(" ", fnt).Width - spaceWidth;
            fullSpaceWidth = TextRenderer.MeasureText("　", fnt).Width - offsetWidth;
            textHeight = TextRenderer.MeasureText(" ", fnt).Height;
            spaceWidthDic = new Dictionary<int, string>();
        }

        /// <summary>
        /// Rounds to the nearest multiple with halves going up: RoundInt(17, 10) is 20,
        /// RoundInt(14, 10) is 10. Negative inputs do not round symmetrically.
        /// </summary>
        private static int RoundInt(int value,int unit)
        {
            if ((value % unit) >= (unit/2))
            {
                return ((value / unit) * unit) + unit;
            }
            else
            {
                return (value / unit) * unit;
            }
        }

        private static double GetDistance(Point p1, Point p2)
        {
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Sums segment lengths from idx1 up to idx2; the caller passes consecutive indices, giving
        /// one segment.
        /// </summary>
        private static double GetRouteLength(Point[] p,int idx1,int idx2)
        {
            double ret = 0;
            for (int i = idx1; i < idx2 && i < p.Length; i++)
            {
                ret += GetDistance(p[i], p[i + 1]);
            }
            return ret;
        }

        /// <summary>
        /// Returns the first index at or after idx whose point lies within distance of pt, or -1 if
        /// none does.
        /// </summary>
        private static int GetNextIndex(Point[] p, int distance, Point pt, int idx)
        {
            for (int i = idx; i < p.Length; i++)
            {
                if (distance >= GetDistance(pt, p[i])) return i;
            }
            return -1;
        }

        private string GetString(string value,int num)
        {
            return string.Join( "", Enumerable.Range(1, num).Select( x => value).ToArray());
        }

        private static string GetSpace(int space,int fullSpace,int width)
        {
            // Fills with full-width spaces, then one extra space chosen from the remainder
            // measured in half-space units. For example with fullSpace 12, space 6 and width 29: two
            // full-width spaces, remainder 5, no half-space, doubled remainder 10 is at least 6,
            // so one half-width space is added.
            int fullNum = width / fullSpace;
            string fullStr = "".PadLeft(fullNum, '　');
            int remainder = width % fullSpace;
            int spaceNum = remainder / space;
            int doubledRemainder = (remainder - (spaceNum * space)) * 2;
            if(doubledRemainder < space && spaceNum == 0) return fullStr;
            if (spaceNum == 1 && doubledRemainder < space || spaceNum == 0 && doubledRemainder >= space) return fullStr + " ";
            return fullStr + "　";
        }

        public string GetText(Graphics g,Point[] allPoints, string baseText)
        {
            // Drops '\n' characters so the text is consumed as one stream; if nothing remains, no
            // map is built and an empty string is returned.
            baseText = baseText.Replace("\n", "");
            baseText = baseText.Replace(Environment.NewLine, "");
            if (baseText == "") return "";
            try
            {
                Dictionary<Rectangle, char> charMap = GetMapFitRow(allPoints, baseText);
                return GetTranslateText(charMap);
            }
            finally
            {
                fnt.Dispose();
            }
        }

        public string GetText(Graphics g, Point[] allPoints, string baseText,int separate)
        {
            baseText = baseText.Replace("\n", "");
            baseText = baseText.Replace(Environment.NewLine, "");
            if (baseText == "") return "";
            try
            {
                Dictionary<Rectangle, char> charMap = GetMapDistance(allPoints, baseText, separate);
                return GetTranslateText(charMap);
            }
            finally
            {
                fnt.Dispose();
            }
        }

        private string GetTranslateText(Dictionary<Rectangle, char> charMap)
        {
            // Sorting by Y then X makes rows come out top to bottom and left to right within a
            // row.
            IEnumerable<KeyValuePair<Rectangle, char>> sortedCharMap = charMap.Keys.OrderBy(x => x.Y).ThenBy(x => x.X).Select(x => new KeyValuePair<Rectangle, char>(x, charMap[x]));
            int currentHeight = 0;
            int currentWidth = 0;
            StringBuilder sb = new StringBuilder();
            foreach (var item in sortedCharMap)
            {
                if (item.Key.Y != currentHeight)
                {
                    if (item.Key.Y > currentHeight)
                    {
                        // Newlines equal to the row gap in text heights; with textHeight 12,
                        // moving from Y 0 to Y 24 appends two. Newlines before the first row are
                        // trimmed at the end, so output starts at the topmost used row.
                        int num = (item.Key.Y - currentHeight) / textHeight;
                        sb.Append("".PadLeft(num, '\n'));
                        currentHeight = item.Key.Y;
                        currentWidth = 0;
                    }
                    else
                    {
                        throw new Exception("ソートに失敗しています。");
                    }
                }

                // The gap between the current column and this rectangle's X becomes spaces, then
                // the character; the column advances by the measured width without TextRenderer's
                // padding, so later gaps include the rounding left by GetSpace.
                string value = GetSpace(spaceWidth, fullSpaceWidth, item.Key.X - currentWidth) + item.Value.ToString();
                sb.Append(value);
                currentWidth += TextRenderer.MeasureText(value, fnt).Width - offsetWidth;
            }
            return sb.ToString().TrimStart(new char[] { '\n' });
        }

        private Dictionary<Rectangle, char> GetMapFitRow(Point[] allPoints,string baseText)
        {
            Dictionary<Rectangle, char> ret = new Dictionary<Rectangle, char>();
            int bIdx = 0;
            for (int idx = 0; idx < allPoints.Length; idx++)
            {
                // Each point is measured against the next unplaced character, which is consumed
                // only when its rectangle is added.
                Size textSize = TextRenderer.MeasureText(baseText[bIdx].ToString(), fnt);
                // Only points whose Y is an exact multiple of the row height are used; with
                // textHeight 12, Y 24 qualifies and Y 25 is skipped.
                if (allPoints[idx].Y % textHeight == 0)
                {
                    Rectangle rc = new Rectangle(allPoints[idx].X, allPoints[idx].Y, textSize.Width, textSize.Height);
                    // An overlapping rectangle is skipped without consuming a character, so the
                    // same character is tried at the next point.
                    if (!ret.Keys.Any(x => x.IntersectsWith(rc)))
                    {
                        ret.Add(rc, baseText[bIdx]);
                        bIdx++;
                    }
                }
                if (bIdx >= baseText.Length) break;
            }
            return ret;
        }

        private Dictionary<Rectangle, char> GetMapDistance(Point[] allPoints, string baseText,int separate)
        {
            Dictionary<Rectangle, char> ret = new Dictionary<Rectangle, char>();
            int bIdx = 0;
            int idx = 0;
            while (idx < allPoints.Length)
            {
                Size textSize = TextRenderer.MeasureText(baseText[bIdx].ToString(), fnt);
                textSize.Width -= offsetWidth;
                Rectangle rec = Rectangle.Empty;
                double length = 0;
                // Advances idx while the walked path is shorter than separate; idx 0 fails the
                // guard, so the first character goes on the first point. With points 5 apart and
                // separate 20, after placing at index 3, idx is 4, and four segments bring the
                // length to 20 and idx to 8.
                for(;length < separate && (0 < idx && idx < allPoints.Length -1) ;length += GetRouteLength(allPoints,idx,idx +1),idx++){}
                if (idx >= allPoints.Length) break;
                do
                {
                    // Y snaps to the nearest row; with textHeight 12, Y 17 becomes 12 and Y 18
                    // becomes 24.
                    int y = RoundInt(allPoints[idx].Y, textHeight);
                    rec = new Rectangle(allPoints[idx].X, y, textSize.Width, textSize.Height);
                    idx++;
                } while (ret.Keys.Any(x => (x.IntersectsWith(rec))) && (idx < allPoints.Length));
                // Later points were tried until one gave a free rectangle; if even the last tried
                // point overlaps, mapping stops and the remaining characters are left out.
                if (ret.Keys.Any(x => (x.IntersectsWith(rec)))) break;
                ret.Add(rec, baseText[bIdx]);
                bIdx++;
                if (bIdx >= baseText.Length) break;
            }
            return ret;
        }
    }
}
