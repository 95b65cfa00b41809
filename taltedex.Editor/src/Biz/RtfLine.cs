/*
 * Keeps one line of rich text as a list of RtfString segments, along with the line's total width
 * (Length) and its tallest segment height (LineHeight). AddString is the way in. It builds a
 * candidate copy of the line with the new text either merged into the last segment or added as a
 * new one. The candidate replaces the current state only if it fits within maxWidth. Otherwise the
 * line stays as it was and the caller gets false.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace taltedex.Editor.Biz
{
    class RtfLine
    {
        private int dpi;
        public ArrayList RtfStrings = new ArrayList(); 
        public HorizontalAlignment Alignment;
        public bool IsDrawed = true;
        /// <summary>
        /// Sum of every segment's SizeF.Width, kept up to date by AddRtfString and ReNewSize, and
        /// compared against maxWidth in AddString.
        /// </summary>
        public float Length;
        public float LineHeight;

        public RtfLine(HorizontalAlignment alignment,int m_dpi)
        {
            this.Alignment = alignment;
            this.dpi = m_dpi;
        }


        /// <summary>
        /// Returns true when the text was accepted. The first text on an empty line is always
        /// accepted, even if it is wider than maxWidth, so every line holds at least one segment.
        /// </summary>
        public bool AddString(string text, Font font, Color foreColor,int maxWidth)
        {
            if (this.RtfStrings.Count == 0)
            {
                AddRtfString(new RtfString(text, font, foreColor, this.dpi));
                
                return true;
            }

            // All changes go to a clone, so a rejected addition leaves this line's segments,
            // Length and LineHeight untouched.
            RtfLine newLine = this.Clone();
            RtfString finalRtfString = newLine.GetFinalRtfString();

            
            if (!finalRtfString.CompareFont(font,foreColor))
            {
                newLine.AddRtfString(new RtfString(text, font, foreColor, this.dpi));
            }
            else
            {

                // Text is merged only when it is not a lone space and the last segment contains no
                // space.
                if (text != " " && !(RtfStrings[RtfStrings.Count - 1] as RtfString).Text.Contains(" "))
                {
                    // Exactly one side being purely alphanumeric starts a new segment. For
                    // example, "ab" after "," gives 1+0=1 and becomes a new segment, while "b"
                    // after "a" gives 2 and is merged.
                    if(regABC123(text)+regABC123((RtfStrings[RtfStrings.Count - 1] as RtfString).Text)==1){
                        newLine.AddRtfString(new RtfString(text, font, foreColor, this.dpi));
                    }else{
                        newLine.DelFinalRtfString();
                        finalRtfString.AddText(text);
                        newLine.AddRtfString(finalRtfString);
                    }
                }
                else
                {
                    newLine.AddRtfString(new RtfString(text, font, foreColor, this.dpi));
                }
            }
            

            // Example: with maxWidth 100, a line of Length 80 and a new segment of width 30, the
            // candidate's Length is 110, so the line is left as it was and false is returned.
            if (newLine.Length <= maxWidth)
            {
                this.Alignment = newLine.Alignment;
                this.IsDrawed = newLine.IsDrawed;
                this.Length = newLine.Length;
                this.LineHeight = newLine.LineHeight;
                this.RtfStrings = new ArrayList();
                for (int i = 0; i < newLine.RtfStrings.Count; i++)
                {
                    this.RtfStrings.Add(((RtfString)newLine.RtfStrings[i]).Clone());
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 1 only when the whole string is ASCII letters or digits; an empty string returns
        /// 0.
        /// </summary>
        byte regABC123(string text)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(text, "^[A-Za-z0-9]+$"))
            {
                return 0;
            }
            return 1;
        }


        public RtfString GetFinalRtfString()
        {
            if (this.RtfStrings.Count == 0)
            {
                return null;
            }
            return (RtfString)this.RtfStrings[this.RtfStrings.Count - 1];
        }

        public void DelFinalRtfString()
        {
            if (this.RtfStrings.Count > 0) { 
                this.RtfStrings.RemoveAt(this.RtfStrings.Count - 1);
                // Removing a segment can lower the tallest height, so both totals are recomputed
                // rather than adjusted.
                this.ReNewSize();
            }
        }

        /// <summary>
        /// Each segment in the copy is the result of that segment's own Clone(), not the same
        /// reference.
        /// </summary>
        private RtfLine Clone()
        {
            RtfLine line = new RtfLine(this.Alignment, this.dpi);
            line.IsDrawed = this.IsDrawed;
            line.Length = this.Length;
            line.LineHeight = this.LineHeight;
            line.RtfStrings = new ArrayList();
            for (int i = 0; i < this.RtfStrings.Count; i++)
            {
                line.RtfStrings.Add(((RtfString)this.RtfStrings[i]).Clone());
            }
            return line;
        }


        public void AddRtfString(RtfString rtfString)
        {
            this.RtfStrings.Add(rtfString);
            this.Length += rtfString.SizeF.Width;
            if (this.LineHeight < rtfString.SizeF.Height)
            {
                this.LineHeight = rtfString.SizeF.Height;
            }
        }

        /// <summary>
        /// Rebuilds Length as the sum of widths and LineHeight as the largest height. An empty list
        /// yields 0 for both.
        /// </summary>
        public void ReNewSize()
        {
            this.Length = 0;
            this.LineHeight = 0;
            for (int i = 0; i < this.RtfStrings.Count; i++)
            {
                RtfString rtfString = (RtfString)this.RtfStrings[i];
                this.Length += rtfString.SizeF.Width;
                if (this.LineHeight < rtfString.SizeF.Height)
                {
                    this.LineHeight = rtfString.SizeF.Height;
                }
            }
        }




    }
}
