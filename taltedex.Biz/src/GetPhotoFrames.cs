using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using taltedex.Model;

namespace taltedex.Biz
{
    /// <summary>
    /// Finds the photo frames of a layout image: the see-through holes, each a connected area of
    /// pixels whose alpha is below the value given. A frame is the box around its hole. Its flag
    /// is the hole's shape, which PhotoFrame colours and the glow follows: 0 a rectangle (the hole
    /// fills its box), 1 an ellipse (it fills about a quarter of pi of it), 2 any other shape.
    /// </summary>
    public class GetPhotoFrames
    {
        private string path;
        private int alpha;

        public GetPhotoFrames(string _path, int _alpha)
        {
            path = _path;
            alpha = _alpha;
        }

        /// <summary>
        /// The frames as RectDist items, top to bottom and then left to right; endX and endY lie
        /// one past the hole.
        /// </summary>
        public ArrayList MainCourse()
        {
            ArrayList frames = new ArrayList();
            using (Bitmap bmp = new Bitmap(path))
            {
                int w = bmp.Width, h = bmp.Height;
                bool[] hole = new bool[w * h];
                BitmapData d = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                unsafe
                {
                    for (int y = 0; y < h; y++)
                    {
                        byte* p = (byte*)d.Scan0 + y * d.Stride;
                        for (int x = 0; x < w; x++)
                        {
                            hole[y * w + x] = p[x * 4 + 3] < alpha;
                        }
                    }
                }
                bmp.UnlockBits(d);

                int[] stack = new int[w * h];
                for (int start = 0; start < hole.Length; start++)
                {
                    if (!hole[start])
                    {
                        continue;
                    }
                    int minX = w, minY = h, maxX = -1, maxY = -1, count = 0, top = 0;
                    stack[top++] = start;
                    hole[start] = false;
                    while (top > 0)
                    {
                        int i = stack[--top];
                        int x = i % w, y = i / w;
                        count++;
                        minX = Math.Min(minX, x);
                        maxX = Math.Max(maxX, x);
                        minY = Math.Min(minY, y);
                        maxY = Math.Max(maxY, y);
                        if (x > 0 && hole[i - 1]) { hole[i - 1] = false; stack[top++] = i - 1; }
                        if (x < w - 1 && hole[i + 1]) { hole[i + 1] = false; stack[top++] = i + 1; }
                        if (y > 0 && hole[i - w]) { hole[i - w] = false; stack[top++] = i - w; }
                        if (y < h - 1 && hole[i + w]) { hole[i + w] = false; stack[top++] = i + w; }
                    }
                    RectDist rd = new RectDist();
                    rd.startX = minX;
                    rd.startY = minY;
                    rd.endX = maxX + 1;
                    rd.endY = maxY + 1;
                    double fill = (double)count / ((maxX - minX + 1) * (maxY - minY + 1));
                    rd.flag = (byte)(fill > 0.95 ? 0 : Math.Abs(fill - Math.PI / 4) < 0.05 ? 1 : 2);
                    frames.Add(rd);
                }
            }
            return frames;
        }
    }
}
