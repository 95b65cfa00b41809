/*
 * Lays styled text runs out into lines no wider than MaxWidth, then gives each run a drawing
 * position and marks the lines that start below MaxHeight as not drawn. Callers feed runs in order
 * through AddString, which appends to the last RtfLine in RtfLines. A new line starts on a "\n"
 * run, on a change of alignment, or when the last line rejects the run. When a rejected run
 * continues an alphanumeric word in the same font and color, the previous run moves down with it.
 * SetRtfStringsLocation is meant to run after all text is added, walking the lines top to bottom.
 */
namespace taltedex.Editor.Biz
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Windows.Forms;
    using System.Drawing;
    
    internal class RtfLineList
    {
        /// <summary>
        /// MaxWidth is handed to every RtfLine.AddString call and used for alignment offsets;
        /// MaxHeight is the y limit for drawing.
        /// </summary>
        int MaxWidth;
        int MaxHeight;

        /// <summary>
        /// 打印机的DPI
        /// </summary>
        int dpi;
        
        /// <summary>
        /// 生成的行对象数组
        /// </summary>
        public ArrayList RtfLines = new ArrayList();
        /// <summary>
        /// 卸片按指定宽度分成行
        /// </summary>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        public RtfLineList(int maxWidth, int maxHeight,int m_dpi)
        {
            MaxWidth = maxWidth;
            MaxHeight = maxHeight;
            dpi = m_dpi;
        }
        /// <summary>
        /// 按指定宽度将字符串放入行中
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="foreColor"></param>
        /// <param name="alignment"></param>
        public void AddString(string text, Font font, Color foreColor, HorizontalAlignment alignment)
        {
            // Set when this call opens a line; the check near the end uses it to avoid starting a
            // fresh line with a space.
            bool newline = false;
            if (RtfLines.Count == 0)
            {
                RtfLines.Add(new RtfLine(alignment, dpi));
                newline = true;
            }
            // A "\n" run adds no text, only a line; on an empty list this leaves two lines, the
            // first one empty.
            if (text == "\n")
            {
                RtfLines.Add(new RtfLine(alignment,dpi));
                return;
            }
            // Each line holds a single alignment, so a change of alignment always opens a line.
            if (alignment != ((RtfLine)RtfLines[RtfLines.Count - 1]).Alignment)
            {
                RtfLines.Add(new RtfLine(alignment, dpi));
                newline = true;
            }
            // A false result means the last line rejected the run.
            if (((RtfLine)RtfLines[RtfLines.Count - 1]).AddString(text, font, foreColor, MaxWidth) == false)
            {
                // A rejected space, or a line with at most one run, just moves on to a new line
                // with nothing carried over.
                if (text == " " || ((RtfLine)RtfLines[RtfLines.Count - 1]).RtfStrings.Count <= 1)
                {
                    RtfLines.Add(new RtfLine(alignment,dpi));
                    newline = true;
                }
                else
                {
                    ArrayList tmpArray = ((RtfLine)RtfLines[RtfLines.Count - 1]).RtfStrings;
                    RtfString lastrtfstring = tmpArray[tmpArray.Count - 1] as RtfString;
                    // If the text continues the last run's word, that run is moved to the new line
                    // so the word is not split. ReNewSize recomputes the old line after the
                    // removal.
                    if (lastrtfstring.Text != " " && chartypecompare(text, font, foreColor, lastrtfstring))
                    {
                        tmpArray.Remove(lastrtfstring);
                        ((RtfLine)RtfLines[RtfLines.Count - 1]).ReNewSize();

                        RtfLines.Add(new RtfLine(alignment,dpi));
                        ((RtfLine)RtfLines[RtfLines.Count - 1]).AddRtfString(lastrtfstring);
                    }
                    else
                    {
                        RtfLines.Add(new RtfLine(alignment,dpi));
                        newline = true;
                    }
                }
                // A space is dropped when it would open a fresh line. Otherwise the text is
                // retried, and if the carried run plus the text still do not fit, it goes onto yet
                // another line.
                if (!newline || text != " ")
                {
                    if (((RtfLine)RtfLines[RtfLines.Count - 1]).AddString(text, font, foreColor, MaxWidth) == false)
                    {
                        RtfLines.Add(new RtfLine(alignment,dpi));
                        ((RtfLine)RtfLines[RtfLines.Count - 1]).AddString(text, font, foreColor, MaxWidth);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when font strings and ARGB colors match, text is all ASCII letters or
        /// digits, and the last run ends in one. For example, "hel" then "lo" gives true, while
        /// "hel" then "," gives false.
        /// </summary>
        private bool chartypecompare(string text, Font font, Color foreColor, RtfString lastrtfstring)
        {
            bool result = false;
            if (lastrtfstring.Font.ToString().Equals(font.ToString()))
            {
                if (lastrtfstring.ForeColor.ToArgb().Equals(foreColor.ToArgb()))
                {
                    string lastcharacter = lastrtfstring.Text.Substring(lastrtfstring.Text.Length - 1);
                    if (System.Text.RegularExpressions.Regex.IsMatch(text, @"^[A-Za-z0-9]+$") && System.Text.RegularExpressions.Regex.IsMatch(lastcharacter, @"^[A-Za-z0-9]+$"))
                    {
                        result = true;
                    }
                }

            }
            return result;

        }




        /// <summary>
        /// 设计控制输出区域
        /// </summary>
        public void SetRtfStringsLocation()
        {
            // x is reset on each line from its alignment; y accumulates line heights.
            float x = 0;
            float y = 0;
            bool isdraw = true;

            for (int i = 0; i < RtfLines.Count; i++)
            {
                // The test runs before this line's height is added, so a line that starts within
                // MaxHeight is drawn even if it runs past it. Every line after the first one past
                // the limit is marked as not drawn.
                if (y > MaxHeight)
                {
                    isdraw = false;
                }
                ((RtfLine)RtfLines[i]).IsDrawed = isdraw;
                if (((RtfLine)RtfLines[i]).Alignment == HorizontalAlignment.Left) //左对齐
                {
                    x = 0;
                }
                else if (((RtfLine)RtfLines[i]).Alignment == HorizontalAlignment.Center) //居中
                {
                    // For example, MaxWidth 600 and Length 200 give x = 200.
                    x = (MaxWidth - ((RtfLine)RtfLines[i]).Length)/2;
                }
                else if (((RtfLine)RtfLines[i]).Alignment == HorizontalAlignment.Right)//右对齐
                {
                    // Keeps a 3-unit right margin when there is room: 600 - 500 = 100 becomes 97.
                    x = MaxWidth - ((RtfLine)RtfLines[i]).Length;
                    if (x > 3)
                    {
                        x -= 3;
                    }
                }
                // A zero-height line, such as one from "\n", places no runs. It inherits the
                // previous line's height, while the first line only advances y by the next line's
                // height. A lone line adds nothing.
                if (((RtfLine)RtfLines[i]).LineHeight == 0)
                {
                    if (RtfLines.Count > 1)
                    {
                        if (i == 0)
                        {
                            y += ((RtfLine)RtfLines[i + 1]).LineHeight;
                        }
                        else
                        {
                            ((RtfLine)RtfLines[i]).LineHeight = ((RtfLine)RtfLines[i - 1]).LineHeight;
                            y += ((RtfLine)RtfLines[i]).LineHeight;
                        }
                    }
                }
                else
                {
                    // Runs sit left to right at the line's top y, each advancing x by its measured
                    // width.
                    for (int j = 0; j < ((RtfLine)RtfLines[i]).RtfStrings.Count; j++)
                    {
                        ((RtfString)((RtfLine)RtfLines[i]).RtfStrings[j]).Location.X = x;
                        ((RtfString)((RtfLine)RtfLines[i]).RtfStrings[j]).Location.Y = y;
                        x += ((RtfString)((RtfLine)RtfLines[i]).RtfStrings[j]).SizeF.Width;
                    }
                    y += ((RtfLine)RtfLines[i]).LineHeight;
                }
            }
        }
    }
}
