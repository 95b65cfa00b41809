using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using taltedex.DAL;
using taltedex.Editor.BizCtrl;

namespace taltedex.Editor
{
    public partial class PhotoFrm : Form
    {
        /// <summary>
        /// The frame being edited; its settings seed the fields in the constructor, and FinishEdit
        /// writes the result back to it through setimage.
        /// </summary>
        private taltedex.Editor.BizCtrl.PhotoFrame mypf;
        /// <summary>
        /// Bit flags matching MirrorcomboBox: 0 none, 1 left-right, 2 up-down, 3 both.
        /// CurrentRectangle and ExecuteMirror rely on this encoding.
        /// </summary>
        private byte _Mirror;//当前图片的镜象状态
        private int _Bright;//当前图片的亮度
        /// <summary>
        /// Passed to ip.Gray only when non-zero; zero means ReCreateImage skips the grey step.
        /// </summary>
        private byte _Gray;//灰度
        /// <summary>
        /// Quarter-turn index matching RotatecomboBox (0, 90, 180, 270). Values 0 and 2 use slot 0
        /// of _ImageRectF and _Zoom; values 1 and 3 use slot 1.
        /// </summary>
        private byte _Rotate;//当前图片的旋转状态
        #region Effects
        private bool _Relief;//浮雕
        private bool _Soften;//柔化
        private bool _OldPhoto;//老照片
        /// <summary>
        /// True while the crop tool is on, that is while the mask overlay sits in pictureBox1 and
        /// drags on it draw a crop box. FinishEdit crops only when this is set and a box exists.
        /// </summary>
        private bool _IsSelectCutTool;
        /// <summary>
        /// Handed to ip.AdjustHsl on every rebuild; changed through ExecuteBaohe.
        /// </summary>
        private float _AutoFix;
        /// <summary>
        /// Red-eye regions in pixels of the unrotated, unmirrored working bitmap. ReCreateImage
        /// applies them before rotation, and ResumeRects converts them to file pixels for the
        /// frame.
        /// </summary>
        private ArrayList _RedeyesRects = new ArrayList();
        /// <summary>
        /// Same coordinate rules as _RedeyesRects, for the convex effect; the next list is the same
        /// for the concave effect.
        /// </summary>
        private ArrayList _ConvexRects = new ArrayList();
        private ArrayList _ConcaveRects = new ArrayList();
        /// <summary>
        /// Semi-transparent child of pictureBox1 laid over the shown image while the crop tool is
        /// on. It receives the drag that draws a new crop box, and its bounds limit every box.
        /// </summary>
        private PictureBox _MaskPicBox;
        /// <summary>
        /// Fully transparent child of pictureBox1 that lies exactly on the crop box. Dragging it
        /// moves the box and double-clicking it finishes the edit. saveCurrentRecord and FinishEdit
        /// read its bounds.
        /// </summary>
        private PictureBox _SelectPicBox;
        /// <summary>
        /// Crop box control; null means there is no box. CancelCutTool, DelSelectPanel and the
        /// mask's MouseUp handler dispose it before they clear or replace it.
        /// </summary>
        private taltedex.Editor.BizCtrl.SelectPanel _SelectPanel;

        #endregion
        /// <summary>
        /// Separate form shown over the main form for the life of this editor and closed in
        /// OnClosed. Its opacity and back colour also tint the panel1 background.
        /// </summary>
        private MaskFrm mf;
        /// <summary>
        /// Main form. It supplies the window region and is brought back to the front when this form
        /// closes.
        /// </summary>
        private MainFrm form1;
        /// <summary>
        /// Snapshot of all edit state kept in _Records for Undo and Redo. It is stored boxed in an
        /// ArrayList, so loadRecord's cast unboxes a separate copy.
        /// </summary>
        public struct Effects
        {
            public byte _Mirror;
            public int _Bright;
            public byte _Gray;
            public byte _Rotate;
            public bool _Relief;
            public bool _Soften;
            public bool _OldPhoto;
            public bool _IsSelectCutTool;
            public float _AutoFix;
            public Rectangle[] _RedeyeRects;
            public Rectangle[] _ConvexRects;
            public Rectangle[] _ConcaveRects;
            /// <summary>
            /// Bounds of _SelectPicBox in pictureBox1 client coordinates when the record was taken,
            /// or an empty rectangle when there was no crop box.
            /// </summary>
            public Rectangle _PanelRect;
            /// <summary>
            /// Copies the three lists into new arrays, so later changes to the form's live lists do
            /// not alter a stored record; Rectangle is a value type, so each element is copied as
            /// well. The lists must be non-null, which holds for the form's own fields because they
            /// are only ever assigned new lists.
            /// </summary>
            public Effects(byte mirror, int bright, byte gray, byte rotate, bool relief, bool soften, bool old,bool isselectcut,float autofix,
                System.Collections.ArrayList redal,
                  System.Collections.ArrayList convexal,
                    System.Collections.ArrayList concaveal,
                Rectangle selectrect)
            {
                this._Mirror = mirror;
                this._Bright = bright;
                this._Gray = gray;
                this._Rotate = rotate;
                this._Soften =soften;
                this._OldPhoto = old;
                this._IsSelectCutTool = isselectcut;
                this._AutoFix = autofix;
                this._PanelRect = selectrect;
                this._Relief = relief;

                int i = 0;
                this._RedeyeRects = null;
                // An empty list is stored as null rather than as a zero-length array; loadRecord
                // treats both cases alike.
                if (redal.Count > 0)
                {
                    this._RedeyeRects = new Rectangle[redal.Count];
                    for (; i != redal.Count; i++)
                        {
                            this._RedeyeRects[i] = (Rectangle)redal[i];
                        }
                }

                 i = 0;
                this._ConvexRects = null;
                if (convexal.Count > 0)
                {
                    this._ConvexRects = new Rectangle[convexal.Count];
                    for (; i != convexal.Count; i++)
                    {
                        this._ConvexRects[i] = (Rectangle)convexal[i];
                    }
                }

                 i = 0;
                this._ConcaveRects = null;
                if (concaveal.Count > 0)
                {
                    this._ConcaveRects =new Rectangle[concaveal.Count];
                    for (; i != concaveal.Count; i++)
                    {
                        this._ConcaveRects[i] = (Rectangle)concaveal[i];
                    }
                }
            }
        }//Effects end
        /// <summary>
        /// Takes the frame, the screen position for the form and the main form. Order matters:
        /// LoadImage must run before ChangeEditorRects, which scales by _Zoom[0]. The combo boxes
        /// also get their starting selections before LoadEvent hooks their handlers, so no handler
        /// fires during setup.
        /// </summary>
        public PhotoFrm(taltedex.Editor.BizCtrl.PhotoFrame m_mypf, Point p, MainFrm f)
        {

            InitializeComponent();
            this.form1 = f;
            // The window shape is taken from the main form for this form's size.
            this.Region = f.getRegion(this.Size);
            // The mask form is given the main form's bounds and shown before this form.
            mf = new MaskFrm();
            mf.StartPosition = FormStartPosition.Manual;
            mf.SetBounds(f.Location.X, f.Location.Y, f.Width, f.Height);
            mf.Show();
            

            // Alpha 90 out of 255 over an almost black colour lets the image show through,
            // darkened, while the crop tool is on.
            _MaskPicBox = new PictureBox();
            _MaskPicBox.BorderStyle = BorderStyle.None;
            _MaskPicBox.BackColor = Color.FromArgb(90,5,5,5);
            
            _SelectPicBox = new PictureBox();
            _SelectPicBox.BorderStyle = BorderStyle.None;
            // Alpha 0 makes this box invisible, so only the crop panel's drawing shows; the
            // SizeAll cursor marks it as draggable.
            _SelectPicBox.BackColor = Color.FromArgb(0,0,0,0);
            _SelectPicBox.Cursor = Cursors.SizeAll;

            // The form has no border, so p is also the screen position of its client origin; the
            // panel strip captured below depends on this.
            Location = p;
            mypf = m_mypf;
            _ImagePath = m_mypf.PicturePath;

            LoadImage();//载入图片
            _Mirror = m_mypf.Mirror;
            // The frame's effect rectangles are in file pixels, and ChangeEditorRects scales them
            // into working bitmap pixels. When the frame has none, the empty list from the field
            // initialiser stays.
            if (m_mypf.RedEyesRects != null)
            {
                _RedeyesRects = ChangeEditorRects(m_mypf.RedEyesRects);
            }
            _Bright = m_mypf.BrightRate;

            if (m_mypf.ConvexRects != null)
            {
                _ConvexRects = ChangeEditorRects(m_mypf.ConvexRects);
            }

            if (m_mypf.ConcaveRects != null)
            {
                _ConcaveRects = ChangeEditorRects(m_mypf.ConcaveRects);
            }

            _Gray = m_mypf.Gray;

            _AutoFix = m_mypf.AutoFix;
            _Rotate = m_mypf.RotateAngle;

            //effects
            _Relief = m_mypf.Relief;
            _Soften = m_mypf.Soften;
            _OldPhoto = m_mypf.Old;

            // Captures the 686 by 50 screen strip at the form's position plus 705 down, which is
            // panel1's offset in the designer, so panel1 can show it as a tinted background.
            Bitmap backimage = new Bitmap(686, 50);
            Graphics g = Graphics.FromImage(backimage);
            g.CopyFromScreen(new Point(p.X, p.Y + 705), new Point(0, 0), backimage.Size);
            g.Dispose();
            // The mask form's opacity and back colour drive the tint. The colour bytes are listed
            // blue, green, red because a 32bpp ARGB bitmap stores each pixel in that byte order in
            // memory.
            float alpha = (float)mf.Opacity;
            byte[] rgbADD = { mf.BackColor.B ,mf.BackColor.G ,mf.BackColor.R};
            BitmapData bmpdata = backimage.LockBits(new Rectangle(new Point(0, 0), backimage.Size), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Padding bytes after each row: stride minus four bytes per pixel. For 32bpp rows this
            // is normally zero, but the loop still skips it at the end of each row.
            int psize = bmpdata.Stride - backimage.Width * 4;
            unsafe
            {
                byte* ptr = (byte*)bmpdata.Scan0.ToPointer();
                for (int y = 0; y < backimage.Height; y++)
                {
                    for (int x = 0; x < backimage.Width; x++)
                    {
                        // Each channel becomes (captured value + mask channel) × opacity, capped
                        // at 255. For example, blue 100, mask blue 20 and opacity 0.5 give 60,
                        // while 200 + 120 at opacity 1 gives 320, which is capped. The alpha byte,
                        // ptr[3], keeps its captured value.
                        int b = (int)((ptr[0] + rgbADD[0]) * alpha);
                        int gr = (int)((ptr[1] + rgbADD[1]) * alpha);
                        int r = (int)((ptr[2] + rgbADD[2]) * alpha);
                        ptr[0] = (byte)(b > 255 ? 255 : b);
                        ptr[1] = (byte)(gr > 255 ? 255 : gr);
                        ptr[2] = (byte)(r > 255 ? 255 : r);

                        ptr += 4;
                    }
                    ptr += psize;
                }
                // The bits are unlocked before the bitmap is handed to panel1 as its background.
                backimage.UnlockBits(bmpdata);
                panel1.BackgroundImage = backimage;
                //--------载入按钮图片------------
                string path = Program.ImagePath + "mirror.png";
                if (File.Exists(path))
                    mirrorbutton.Image = Image.FromFile(path);
                path = Program.ImagePath + "relief.png";
                // _ReliefImages, _CutImages and _OldImages hold the off image in slot 0 and the on
                // image in slot 1; the toggles switch between the two slots.
                if (File.Exists(path))
                    _ReliefImages[0] = Image.FromFile(path);
                path = Program.ImagePath + "cancelrelief.png";
                if (File.Exists(path))
                    _ReliefImages[1] = Image.FromFile(path);
                path = Program.ImagePath + "rotate.png";
                if (File.Exists(path))
                    Rotatebutton.Image = Image.FromFile(path);
                path = Program.ImagePath + "cut.png";
                if (File.Exists(path))
                    _CutImages[0] = Image.FromFile(path);
                path = Program.ImagePath + "cancelcut.png";
                if (File.Exists(path))
                    _CutImages[1] = Image.FromFile(path);
                path = Program.ImagePath + "reset.png";
                if (File.Exists(path))
                    Resetbutton.Image = Image.FromFile(path);
                path = Program.ImagePath + "finish.png";
                if (File.Exists(path))
                    Finishbutton.Image = Image.FromFile(path);
                path = Program.ImagePath + "editorcancel.png";
                if (File.Exists(path))
                    cancelbutton.Image = Image.FromFile(path);
                path = Program.ImagePath + "Redeyes.png";
                if (File.Exists(path))
                    RedEyesBtn.Image = Image.FromFile(path);
                path = Program.ImagePath + "Old.png";
                if (File.Exists(path))
                    _OldImages[0] = Image.FromFile(path);
                path = Program.ImagePath + "CancelOld.png";
                if (File.Exists(path))
                    _OldImages[1] = Image.FromFile(path);
                path = Program.ImagePath + "Convex.png";
                if (File.Exists(path))
                    ConvexBtn.Image = Image.FromFile(path);
                path = Program.ImagePath + "Concave.png";
                if (File.Exists(path))
                    ConcaveBtn.Image = Image.FromFile(path);
                path = Program.ImagePath + "Redo.png";
                if (File.Exists(path))
                    RedoBtn.Image = Image.FromFile(path);
                path = Program.ImagePath + "Undo.png";
                if (File.Exists(path))
                    UndoBtn.Image = Image.FromFile(path);
                // Unlike the other images, this path is relative to the process's current
                // directory, not to Program.ImagePath.
                path = "images/exith.bmp";
                if (File.Exists(path))
                    _CloseImages[1] = Image.FromFile(path);

                if (_Relief)
                {
                    Reliefbutton.Image = _ReliefImages[1];
                }
                else
                {
                    Reliefbutton.Image = _ReliefImages[0];
                }
                if (_OldPhoto)
                {
                    OldBtn.Image = _OldImages[1];
                }
                else
                {
                    OldBtn.Image = _OldImages[0];
                }

                // Item index equals the mirror flags (none, left-right, up-down, both), so
                // SelectedIndex is cast straight to _Mirror.
                string[] flips = new string[4];
                flips[0] = "无";
                flips[1] = "左右";
                flips[2] = "上下";
                flips[3] = "上下左右";
                MirrorcomboBox.Items.AddRange(flips);
                MirrorcomboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                // One item list serves all three effect combos: 0 is a placeholder that does
                // nothing, 1 applies the effect to the whole image, 2 switches to drag-to-select,
                // and 3 removes every rectangle of that effect.
                string[] items = new string[4];
                items[0] = "请选择...";
                items[1] = "全部";
                items[2] = "自定义";
                items[3] = "撤销所有";
                redeyescomboBox.Items.AddRange(items);
                ConvexcomboBox.Items.AddRange(items);
                ConcavecomboBox.Items.AddRange(items);
                redeyescomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                ConvexcomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                ConcavecomboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // These selections are set before LoadEvent, so none of them triggers an effect or
                // a record.
                this.redeyescomboBox.SelectedIndex = 0;
                this.ConvexcomboBox.SelectedIndex = 0;
                this.ConcavecomboBox.SelectedIndex = 0;
                // Item index equals the number of quarter turns, so SelectedIndex maps directly
                // onto _Rotate.
                RotatecomboBox.Items.AddRange(new string[] { "0", "90", "180", "270" });
                RotatecomboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                //设置选中
                MirrorcomboBox.SelectedIndex = _Mirror;
                // Precondition: the frame's Mirror and RotateAngle must be 0 to 3, or setting
                // SelectedIndex throws.
                RotatecomboBox.SelectedIndex = _Rotate;

                //裁剪框设置
                this._SelectRect = m_mypf.PicSrcRectangle;
                // Rectangle equality compares by value. A crop equal to the whole file image means
                // no crop, so no box is built.
                if (_SelectRect != _ImportImageRect)
                {
                    // createSelectPanel reads _Rotate and the _ImageRectF and _Zoom slots, all of
                    // which are set by this point.
                    createSelectPanel();
                    SelectCutTool();
                }
                else
                {
                    _IsSelectCutTool = false;
                    Cutbutton.Image = _CutImages[0];

                }

                // Builds the first view from the working bitmap with the loaded effects applied.
                ReCreateImage();

                //下拉列表事件注册
                LoadEvent();
                // Starting at -1 makes the first saveCurrentRecord land at index 0. That record is
                // the base state, and Undo cannot go past it.
                _CurrentStep = -1;
                saveCurrentRecord ();
                // These handlers move an existing crop box.
                _SelectPicBox.MouseDown += new MouseEventHandler(_SelectPicBox_MouseDown);
                _SelectPicBox.MouseMove += new MouseEventHandler(_SelectPicBox_MouseMove);
                _SelectPicBox.MouseUp += new MouseEventHandler(_SelectPicBox_MouseUp);
                _SelectPicBox.MouseDoubleClick += new MouseEventHandler(_SelectPicBox_MouseDoubleClick);

                // These handlers draw a new crop box on the mask.
                _MaskPicBox.MouseDown += new MouseEventHandler(_MaskPicBox_MouseDown);
                _MaskPicBox.MouseMove += new MouseEventHandler(_MaskPicBox_MouseMove);
                _MaskPicBox.MouseUp += new MouseEventHandler(_MaskPicBox_MouseUp);

                // These handlers mark effect regions while _CurStatus is non-zero.
                pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
                pictureBox1.MouseMove += new MouseEventHandler(pictureBox1_MouseMove);
                pictureBox1.MouseUp += new MouseEventHandler(pictureBox1_MouseUp);
                // Setup always ends with the crop tool on and the mask over the image. When the
                // frame had no crop, the record saved above still holds the tool as off.
                this.SetBtnSizeValue();
                SelectCutTool();
                Cutbutton.Image = _CutImages[1];
            }
        }//ctor end
        /// <summary>
        /// Overrides the designer's size and position for the two large buttons. Finishbutton's
        /// right edge stays near the form's right side (532 + 144 = 676).
        /// </summary>
        private void SetBtnSizeValue() {
            this.cancelbutton.Location = new Point(11,606);
            this.cancelbutton.Size = new Size(144,56);
            this.Finishbutton.Location = new Point(532, 606);
            this.Finishbutton.Size = new Size(144,56);
        }
        #region 记录管理
        /// <summary>
        /// Pushes the current state just after _CurrentStep and drops any later records, so a new
        /// edit made after Undo discards the redo branch. Example: with 5 records and _CurrentStep
        /// 2, the step becomes 3, removeCount is 2, indices 3 and 4 are removed, and the new record
        /// becomes index 3 of 4.
        /// </summary>
        private void saveCurrentRecord()
        {
            _CurrentStep++;
            int removeCount = _Records.Count - _CurrentStep;
            if (removeCount > 0)
            {
                this._Records.RemoveRange(_CurrentStep, removeCount);
            }
            Rectangle selectRect = new Rectangle();
            // The box is read from _SelectPicBox, which lies over the panel, in pictureBox1 client
            // coordinates. Without a panel, the record stores an empty rectangle.
            if (_SelectPanel != null)
            {
                selectRect = _SelectPicBox.Bounds;
            }

                Effects temp = new Effects(_Mirror, _Bright, _Gray, _Rotate, _Relief, _Soften, _OldPhoto, _IsSelectCutTool, _AutoFix,
                                                            _RedeyesRects,_ConvexRects,_ConcaveRects, selectRect);
                _Records.Add(temp);

        }
        /// <summary>
        /// Restores the record at _CurrentStep into the fields, button images, crop tool and combo
        /// boxes, then rebuilds the view. Callers move _CurrentStep before calling it.
        /// </summary>
        private void loadRecord()
        {
            HideControls();
            Effects effect = (Effects)_Records[_CurrentStep];
            this._Mirror = effect._Mirror;
            this._Bright = effect._Bright;
            this._Gray = effect._Gray;
            this._Rotate = effect._Rotate;
            this._Relief = effect._Relief;
            this._Soften = effect._Soften;
            this._OldPhoto = effect._OldPhoto;
            this._IsSelectCutTool = effect._IsSelectCutTool;
            this._AutoFix = effect._AutoFix;
            // The live lists are refilled from the record's arrays rather than replaced, so they
            // stay non-null even when the record holds null.
            this._RedeyesRects.Clear();
            Rectangle[] redRects = effect._RedeyeRects;
            if (redRects != null&&redRects.Length>0)
                this._RedeyesRects.AddRange(redRects);

            this._ConvexRects.Clear();
            Rectangle[] convexRects = effect._ConvexRects;
            if(convexRects!=null&&convexRects.Length>0)
            this._ConvexRects.AddRange(convexRects);

            this._ConcaveRects.Clear();
            Rectangle[] concaveRects = effect._ConcaveRects;
            if (concaveRects != null&&concaveRects.Length>0)
                this._ConcaveRects.AddRange(concaveRects);
            
            if (_Relief)
            {
                Reliefbutton.Image = _ReliefImages[1];
            }
            else
            {
                Reliefbutton.Image = _ReliefImages[0];
            }
            if (_OldPhoto)
            {
                OldBtn.Image = _OldImages[1];
            }
            else
            {
                OldBtn.Image = _OldImages[0];
            }
            if (_IsSelectCutTool)
            {
                // The shown box goes first; the record's box is in pictureBox1 client
                // coordinates, or empty when there was none.
                CancelCutTool();
                if (!effect._PanelRect.IsEmpty)
                {
                    // The stored box is taken back to file pixels using the restored _Rotate, and
                    // createSelectPanel then rebuilds it in view coordinates, the same conversion
                    // the constructor uses.
                    _SelectRect = PicResumeRectangle(effect._PanelRect);
                    createSelectPanel();
                }
                SelectCutTool();
                Cutbutton.Image = _CutImages[1];
            }
            else
            {
                CancelCutTool();
                Cutbutton.Image = _CutImages[0];
            }
            // The handlers are unhooked while the combos are set, so restoring a record does not
            // run ExecuteMirror or ExecuteRotate and does not push a new record.
            MirrorcomboBox.SelectedIndexChanged -= MirrorcomboBox_SelectedIndexChanged;
            RotatecomboBox.SelectedIndexChanged -= RotatecomboBox_SelectedIndexChanged;
            MirrorcomboBox.SelectedIndex = _Mirror;
            RotatecomboBox.SelectedIndex = _Rotate;
            MirrorcomboBox.SelectedIndexChanged += MirrorcomboBox_SelectedIndexChanged;
            RotatecomboBox.SelectedIndexChanged += RotatecomboBox_SelectedIndexChanged;
            // The view is rebuilt from scratch because the restored state can differ from the
            // shown image in any respect.
            ReCreateImage();
        }
        #endregion
        #region 下拉列表事件注册
        /// <summary>
        /// Hooks the five combo handlers. The constructor calls it only after setting the starting
        /// selections.
        /// </summary>
        private void LoadEvent()
        {
            MirrorcomboBox.SelectedIndexChanged += new EventHandler(MirrorcomboBox_SelectedIndexChanged);
            redeyescomboBox.SelectedIndexChanged += new EventHandler(redeyescomboBox_SelectedIndexChanged);
            ConvexcomboBox.SelectedIndexChanged += new EventHandler(ConvexcomboBox_SelectedIndexChanged);
            ConcavecomboBox.SelectedIndexChanged += new EventHandler(ConcavecomboBox_SelectedIndexChanged);
            RotatecomboBox.SelectedIndexChanged += new EventHandler(RotatecomboBox_SelectedIndexChanged);
        }
        #endregion
        #region 载入图片
        private string _ImagePath;
        /// <summary>
        /// Working bitmap: the file scaled to the size of _ImageRectF[0], with no edits.
        /// ReCreateImage and the reset buttons start from a clone of it, and its pixel space is the
        /// one the effect lists use.
        /// </summary>
        private Bitmap _StoreBMP;
        /// <summary>
        /// Scale from file pixels to the view: slot 0 for rotations 0 and 2, slot 1 for 1 and 3.
        /// Slot 0 also converts file pixels to working bitmap pixels.
        /// </summary>
        private float[] _Zoom = { 1.0f, 1.0f };
        //鼠标相关
        private bool _IsMouseDown;
        /// <summary>
        /// Drag anchor, in the client coordinates of the control that received the press.
        /// </summary>
        private Point _MouseDownPosition;

        //图片（相对自身未旋转）
        private RectangleF[] _ImageRectF = { new RectangleF(), new RectangleF() };
        /// <summary>
        /// The whole file image; used as the crop rectangle that means no crop.
        /// </summary>
        private Rectangle _ImportImageRect;
        //PictureFrame存储区域

        private Rectangle _SelectRect;
        /// <summary>
        /// Index into _Records of the state now shown.
        /// </summary>
        private int _CurrentStep;
        /// <summary>
        /// Set to _ImageRectF[0].Width / _ImageRectF[1].Height, which equals _Zoom[0] / _Zoom[1].
        /// It turns distances in the quarter-turned view into working bitmap pixels.
        /// </summary>
        private float _ZoomWH = 1f;
        /// <summary>
        /// Holds boxed Effects values; saveCurrentRecord explains how the list grows and is
        /// trimmed.
        /// </summary>
        private ArrayList _Records = new ArrayList();
        /// <summary>
        /// Loads the file, fits it into pictureBox1 for both orientations and builds the working
        /// bitmap. In the first branch the image is at least as wide, relative to its height, as
        /// the box: slot 0 fills the box width and is centred vertically, and slot 1 fills the box
        /// height. Example: 1360 × 680 in a 680 × 570 box gives _Zoom[0] 0.5 and slot 0 of 680 ×
        /// 340 at Y 115; _Zoom[1] is about 0.419, giving slot 1 of 285 × 570 at X 197.5.
        /// </summary>
        private void LoadImage()
        {
            Bitmap oldbmp = (Bitmap)Bitmap.FromFile(_ImagePath);
            this._ImportImageRect = new Rectangle(0, 0, oldbmp.Width, oldbmp.Height);
            Size pbsize = new Size(pictureBox1.Width, pictureBox1.Height);
            if ((float)pbsize.Width / pbsize.Height <= (float)oldbmp.Width / oldbmp.Height)
            {
                this._Zoom[0] = (float)pbsize.Width / oldbmp.Width;
                this._ImageRectF[0].Width = pbsize.Width;
                this._ImageRectF[0].Height = oldbmp.Height * _Zoom[0];
                this._ImageRectF[0].X = 0;
                this._ImageRectF[0].Y = (pbsize.Height - _ImageRectF[0].Height) / 2;
                this._Zoom[1] = (float)pbsize.Height / oldbmp.Width;
                this._ImageRectF[1].Height = pbsize.Height;
                this._ImageRectF[1].Width = oldbmp.Height * _Zoom[1];
                this._ImageRectF[1].X = (pbsize.Width - _ImageRectF[1].Width) / 2;
                this._ImageRectF[1].Y = 0;
            }
            else
            {
                // Here slot 0 fills the box height and is centred horizontally, and slot 1 is
                // fitted inside the box and centred: a nearly square picture, turned, is as tall
                // as the box.
                this._Zoom[0] = (float)pbsize.Height / oldbmp.Height;
                this._ImageRectF[0].Height = pbsize.Height;
                this._ImageRectF[0].Width = oldbmp.Width * _Zoom[0];
                this._ImageRectF[0].X = (pbsize.Width - _ImageRectF[0].Width) / 2;
                this._ImageRectF[0].Y = 0;
                // Example: 600 × 800 in the 680 × 570 box gives _Zoom[0] 0.7125 and slot 0 of
                // 427.5 × 570 at X 126.25. _Zoom[1] is min(0.85, 0.95) = 0.85, so slot 1 is 680 ×
                // 510 at Y 30.
                this._Zoom[1] = Math.Min((float)pbsize.Width / oldbmp.Height, (float)pbsize.Height / oldbmp.Width);
                this._ImageRectF[1].Width = oldbmp.Height * _Zoom[1];
                this._ImageRectF[1].Height = oldbmp.Width * _Zoom[1];
                this._ImageRectF[1].X = (pbsize.Width - _ImageRectF[1].Width) / 2;
                this._ImageRectF[1].Y = (pbsize.Height - _ImageRectF[1].Height) / 2;
            }
            // Example: for the 1360 × 680 file, 680 / 570 ≈ 1.193.
            _ZoomWH = _ImageRectF[0].Width / _ImageRectF[1].Height;

            // The working bitmap takes slot 0's size truncated to whole pixels, so an upright view
            // shows it at about scale 1, and its pixels line up with client coordinates offset by
            // slot 0's origin.
            Bitmap tempb1 = new Bitmap((int)_ImageRectF[0].Width, (int)_ImageRectF[0].Height, PixelFormat.Format32bppArgb);
            Graphics workGraphics = Graphics.FromImage(tempb1);//原始图片拷贝到区域中
            workGraphics.DrawImage(oldbmp, new Rectangle(0, 0, tempb1.Width, tempb1.Height), new Rectangle(0, 0, oldbmp.Width, oldbmp.Height), GraphicsUnit.Pixel);
            workGraphics.Dispose ();
            // A clone is kept as the clean base, while the bitmap in pictureBox1 is changed step
            // by step by the incremental effect methods.
            _StoreBMP = (Bitmap)tempb1.Clone();
            pictureBox1.Image = tempb1;
        }

        #endregion //载入图片结束
        //拖动相关
        private Rectangle _TempRect;
        /// <summary>
        /// Point of the last press. A release at the same point counts as a click and ends the drag
        /// with no action.
        /// </summary>
        private Point _TempPoint;
        /// <summary>
        /// Drag mode for pictureBox1: 0 none, 1 red eyes, 2 convex, 3 concave. The custom item of
        /// each effect combo sets it, and HideControls clears it.
        /// </summary>
        private byte _CurStatus;
        /// <summary>
        /// Shared image-processing helper used for every effect call.
        /// </summary>
        private taltedex.DAL.ImagesPub ip = new taltedex.DAL.ImagesPub();
        private Image[] _ReliefImages = new Image[2];
        private Image[] _CutImages = new Image[2];
        private Image[] _OldImages = new Image[2];
        private Image[] _CloseImages = new Image[2];
        private Point _TTempPoint = new Point(-1, -1);
        /// <summary>
        /// Builds _SelectPanel from _SelectRect (file pixels) for the current rotation, bounded by
        /// the image slot; it does not add the panel to pictureBox1, which SelectCutTool does.
        /// Example for index 1 with the 1360 × 680 file: _SelectRect (100, 50, 200, 100) and
        /// _Zoom[1] ≈ 0.419 give X ≈ 197.5 + 285 − 150 × 0.419 ≈ 419, Y 41, and size 41 × 83.
        /// </summary>
        private void createSelectPanel()
        {

            Rectangle rect2 = new Rectangle();
            if (_Rotate == 0)
            {
                rect2 = new Rectangle(
                    (int)(_ImageRectF[0].X + _SelectRect.X * _Zoom[0]),
                    (int)(_ImageRectF[0].Y + _SelectRect.Y * _Zoom[0]),
                    (int)(_SelectRect.Width * _Zoom[0]),
                    (int)(_SelectRect.Height * _Zoom[0]));
                _SelectPanel = new taltedex.Editor.BizCtrl.SelectPanel(rect2, new Rectangle(new Point((int)_ImageRectF[0].X, (int)_ImageRectF[0].Y), _ImageRectF[0].Size.ToSize()));
            }
            else if (_Rotate == 1)
            {
                // Index 1 puts the file's top edge on the right of the view: view X counts back
                // from the slot's right edge by the rectangle's bottom, view Y follows file X, and
                // width and height swap.
                rect2 = new Rectangle(
                    (int)(_ImageRectF[1].X + _ImageRectF[1].Width - (_SelectRect.Y + _SelectRect.Height) * _Zoom[1]),
                    (int)(_ImageRectF[1].Y + _SelectRect.X * _Zoom[1]),
                    (int)(_SelectRect.Height * _Zoom[1]),
                    (int)(_SelectRect.Width * _Zoom[1]));
                _SelectPanel = new taltedex.Editor.BizCtrl.SelectPanel(rect2, new Rectangle(new Point((int)_ImageRectF[1].X, (int)_ImageRectF[1].Y), _ImageRectF[1].Size.ToSize()));
            }
            else if (_Rotate == 2)
            {

                // Index 2 reflects both axes inside slot 0: each position is measured back from
                // the far edge of the slot by the rectangle's far side.
                rect2 = new Rectangle(
                    (int)(_ImageRectF[0].X + _ImageRectF[0].Width - (_SelectRect.X + _SelectRect.Width) * _Zoom[0]),
                    (int)(_ImageRectF[0].Y + _ImageRectF[0].Height - (_SelectRect.Y + _SelectRect.Height) * _Zoom[0]),
                    (int)(_SelectRect.Width * _Zoom[0]),
                    (int)(_SelectRect.Height * _Zoom[0]));
                _SelectPanel = new taltedex.Editor.BizCtrl.SelectPanel(rect2, new Rectangle(new Point((int)_ImageRectF[0].X, (int)_ImageRectF[0].Y), _ImageRectF[0].Size.ToSize()));
            }
            else
            {
                // Index 3 reverses index 1: view X follows file Y, view Y counts up from the
                // slot's bottom by file X plus width, and width and height swap.
                rect2 = new Rectangle(
                    (int)(_ImageRectF[1].X + _SelectRect.Y * _Zoom[1]),
                    (int)(_ImageRectF[1].Y + _ImageRectF[1].Height - (_SelectRect.X + _SelectRect.Width) * _Zoom[1]),
                    (int)(_SelectRect.Height * _Zoom[1]),
                    (int)(_SelectRect.Width * _Zoom[1]));
                _SelectPanel = new taltedex.Editor.BizCtrl.SelectPanel(rect2, new Rectangle(new Point((int)_ImageRectF[1].X, (int)_ImageRectF[1].Y), _ImageRectF[1].Size.ToSize()));
            }
        }
        #region 隐藏，显示相关功能控件
        /// <summary>
        /// 隐藏所有子菜单
        /// </summary>
        private void HideControls()
        {
            // Clearing _CurStatus also ends any pending custom-region mode, so picking another
            // tool stops pictureBox1 drags from applying an effect.
            _CurStatus = 0;
            MirrorcomboBox.Visible = false;
            redeyescomboBox.Visible = false;
            ConvexcomboBox.Visible = false;
            ConcavecomboBox.Visible = false;
            RotatecomboBox.Visible = false;
        }
        /// <summary>
        /// 除control外隐藏所有子菜单
        /// </summary>
        /// <param name="control"></param>
        private void HideControls(Control control)
        {
            _CurStatus = 0;
            // Only the given control ends up visible; passing a control that is not one of these
            // five hides all of them.
            foreach (Control c in new Control[] { MirrorcomboBox, redeyescomboBox, ConvexcomboBox, ConcavecomboBox, RotatecomboBox })
            {
                if (c == control)
                    c.Visible = true;
                else
                    c.Visible = false;
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the shown image from a clone of the working bitmap. Effect rectangles go first
        /// because they are stored in unrotated, unmirrored pixels. Rotation, mirror, grey (when
        /// non-zero), _AutoFix through AdjustHsl, brightness, and then relief, soften and old photo
        /// when their flags are set follow. Each step takes the previous result, so this order
        /// fixes the output.
        /// </summary>
        public void ReCreateImage()
        {
            Bitmap bmp = (Bitmap)_StoreBMP.Clone();
            if (_RedeyesRects != null)
            {
                for (int i = 0; i < _RedeyesRects.Count; i++)
                {
                    bmp = ip.RedEyes(bmp, (Rectangle)_RedeyesRects[i]);
                }
            }
            if (_ConvexRects != null)
            {
                for (int i = 0; i < _ConvexRects.Count; i++)
                {
                    bmp = ip.Convex(bmp, (Rectangle)_ConvexRects[i]);
                }
            }
            if (_ConcaveRects != null)
            {
                for (int i = 0; i < _ConcaveRects.Count; i++)
                {
                    bmp = ip.Concave(bmp, (Rectangle)_ConcaveRects[i]);
                }
            }
            // Rotation comes before the mirror. That is why CurrentRectangle undoes the mirror
            // first and ExecuteRotate removes the mirror before turning.
            bmp = ip.Rotation(bmp, _Rotate);
            bmp = ip.Mirror(bmp, _Mirror);
            if (_Gray != 0)
            {
                bmp = ip.Gray(bmp, _Gray);
            }

            bmp = ip.AdjustHsl(bmp, _AutoFix);
            bmp = ip.Bright(bmp, _Bright);
            if (_Relief)
            {
                bmp = ip.Relief(bmp);
            }
            if (_Soften)
            {
                bmp = ip.Soften(bmp);
            }
            if (_OldPhoto)
            {
                bmp = ip.OldPhoto(bmp);
            }
            pictureBox1.Image = bmp;
        }
        /// <summary>
        /// Reached from Finishbutton, button1 and a double-click on the crop box. After setimage
        /// the form closes, so OnClosed disposes the shown image and closes the mask form.
        /// </summary>
        private void FinishEdit()
        {
            // With the cut tool on and a box on screen, the crop comes from the box, otherwise it
            // is the whole picture. Effect rectangles are converted to file pixels before going
            // to the frame.
            if(_IsSelectCutTool && _SelectPanel != null)
                _SelectRect = PicResumeRectangle(_SelectPicBox.Bounds);
            else
            {
                _SelectRect = this._ImportImageRect;
            }
            // ResumeRects divides by _Zoom[0], so rectangles kept in working bitmap pixels reach
            // the frame in file pixels, the reverse of ChangeEditorRects in the constructor.
            mypf.setimage(_SelectRect, _Rotate, _Mirror, _Bright, _Gray, _Relief, _Soften, _OldPhoto, _AutoFix,ResumeRects(_RedeyesRects),ResumeRects (_ConvexRects ),ResumeRects (_ConcaveRects ));
            this.Close();

        }
        /// <summary>
        /// 拖动时把选区响应到picturebox
        /// </summary>
        public void SetSelectPicBox()
        {
            // Does nothing without a panel. The box is hidden while its bounds change and shown
            // again afterwards, taking the panel's SelectRect in pictureBox1 client coordinates.
            if (_SelectPanel != null)
            {
                _SelectPicBox.Visible = false;
                Rectangle selectrect = _SelectPanel.SelectRect;
                _SelectPicBox.SetBounds(selectrect.X, selectrect.Y, selectrect.Width, selectrect.Height);
                this._SelectPicBox.Visible = true;
            }
        }
        protected override void OnClosed(EventArgs e)
        {
            // After the base call raises Closed, the shown bitmap is disposed and the mask form is
            // closed. Setting the main form's TopMost to true and back to false brings it to the
            // front without leaving it always on top.
            base.OnClosed(e);
            pictureBox1.Image.Dispose();
            mf.Close();
            form1.TopMost = true;
            form1.TopMost = false;
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Delete removes the crop box and resets the crop to the whole image. Returning false
            // leaves every key, Delete included, to normal processing.
            if (keyData == Keys.Delete)
            {
                DelSelectPanel();
            }
            return false;
        }

        #region 对象功能方法
        /// <summary>
        /// 矩形坐标的恢复
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        private Rectangle CurrentRectangle(Rectangle rect)
        {
            // Turns a rectangle in the shown image's pixels into pixels of the unrotated,
            // unmirrored working bitmap. The mirror is undone first, using the shown image's size,
            // because ReCreateImage mirrors after rotating; the rotation is then undone using
            // _StoreBMP's size.
            if (_Mirror == 1)
            {
                rect.X = pictureBox1.Image.Width - (rect.X + rect.Width);
            }
            else if (_Mirror == 2)
            {
                rect.Y = pictureBox1.Image.Height - (rect.Y + rect.Height);
            }
            else if (_Mirror == 3)
            {
                rect.X = pictureBox1.Image.Width - (rect.X + rect.Width);
                rect.Y = pictureBox1.Image.Height - (rect.Y + rect.Height);
            }
            if (_Rotate == 1)
            {
                int temp = rect.Y;
                // Example for index 1 with a 680 × 340 working bitmap: shown rectangle (300, 100,
                // 40, 20) becomes Y 340 − 300 − 40 = 0, X 100, size 20 × 40. Mapping that back
                // with index 1 gives (300, 100) again.
                rect.Y = _StoreBMP.Size.Height - rect.X - rect.Width;
                rect.X = temp;
                int temps = rect.Width;
                rect.Width = rect.Height;
                rect.Height = temps;
            }
            else if (_Rotate == 2)
            {
                rect.X = _StoreBMP.Size.Width - rect.X - rect.Width;
                rect.Y = _StoreBMP.Size.Height - rect.Y - rect.Height;
            }
            else if (_Rotate == 3)
            {
                int temp = rect.Y;
                rect.Y = rect.X;
                // Reverse of index 3: file Y is the shown X, and file X counts back from the
                // working bitmap's width by the shown Y plus the shown height.
                rect.X = _StoreBMP.Size.Width - temp - rect.Height;
                int temps = rect.Width;
                rect.Width = rect.Height;
                rect.Height = temps;
            }
            return rect;
        }
        /// <summary>
        /// Converts working bitmap rectangles to file pixels by dividing by _Zoom[0] and
        /// truncating; null gives an empty list. Example: at _Zoom[0] 0.5, (10, 20, 30, 40) becomes
        /// (20, 40, 60, 80).
        /// </summary>
        private ArrayList ResumeRects(ArrayList al)
        {
            ArrayList resumerects = new ArrayList();
            if (al != null)
            {
                for (int i = 0; i < al.Count; i++)
                {
                    Rectangle r = (Rectangle)al[i];
                    resumerects.Add(new Rectangle(
                        (int)(r.X / _Zoom[0]),
                        (int)(r.Y / _Zoom[0]),
                        (int)(r.Width / _Zoom[0]),
                        (int)(r.Height / _Zoom[0])
                        )
                        );
                }
            }
            return resumerects;
        }
        /// <summary>
        /// Inverse of ResumeRects: multiplies by _Zoom[0]. Truncation in both directions can lose a
        /// pixel per round trip: at 0.3, file X 7 becomes 2.1, then 2, then 6.67, then 6.
        /// </summary>
        private ArrayList ChangeEditorRects(ArrayList al)
        {
            ArrayList resumerects = new ArrayList();
            if (al != null)
            {
                for (int i = 0; i < al.Count; i++)
                {
                    Rectangle r = (Rectangle)al[i];
                    resumerects.Add(new Rectangle(
                        (int)(r.X * _Zoom[0]),
                        (int)(r.Y * _Zoom[0]),
                        (int)(r.Width * _Zoom[0]),
                        (int)(r.Height * _Zoom[0])
                        )
                        );
                }
            }
            return resumerects;
        }
       
        /// <summary>
        /// 进行鼠标选取时的坐标矩形恢复
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        private Rectangle PicResumeRectangle(Rectangle rect)
        {
            // Inverse of createSelectPanel: subtracts the image slot's origin, undoes the quarter
            // or half turn and divides by that slot's zoom, giving file pixels. The callers store
            // the result in _SelectRect.
            if (_Rotate == 0)
            {
                rect.X = (int)((rect.X - _ImageRectF[0].X) / _Zoom[0]);
                rect.Y = (int)((rect.Y - _ImageRectF[0].Y) / _Zoom[0]);
                rect.Width = (int)(rect.Width / _Zoom[0]);
                rect.Height = (int)(rect.Height / _Zoom[0]);
            }
            else if (_Rotate == 1)
            {
                int temp = rect.Y;
                // Example: the index-1 box (419, 41, 41, 83) from createSelectPanel's example
                // gives Y (285 − (419 − 197.5 + 41)) / 0.419 ≈ 53, X 41 / 0.419 ≈ 97, and size
                // about 198 × 97, so truncation moves it a few pixels away from (100, 50, 200,
                // 100).
                rect.Y = (int)((_ImageRectF[1].Width - (rect.X - _ImageRectF[1].X + rect.Width)) / _Zoom[1]);
                rect.X = (int)((temp - _ImageRectF[1].Y) / _Zoom[1]);
                int temps = rect.Width;
                rect.Width = (int)(rect.Height / _Zoom[1]);
                rect.Height = (int)(temps / _Zoom[1]);
            }
            else if (_Rotate == 2)
            {
                rect.X = (int)((_ImageRectF[0].Width - (rect.X - _ImageRectF[0].X + rect.Width)) / _Zoom[0]);
                rect.Y = (int)((_ImageRectF[0].Height - (rect.Y - _ImageRectF[0].Y + rect.Height)) / _Zoom[0]);
                rect.Width = (int)(rect.Width / _Zoom[0]);
                rect.Height = (int)(rect.Height / _Zoom[0]);
            }
            else
            {
                int temp = rect.Y;
                rect.Y = (int)((rect.X - _ImageRectF[1].X) / _Zoom[1]);
                rect.X = (int)((_ImageRectF[1].Height - (temp - _ImageRectF[1].Y + rect.Height)) / _Zoom[1]);
                int temps = rect.Width;
                rect.Width = (int)(rect.Height / _Zoom[1]);
                rect.Height = (int)(temps / _Zoom[1]);
            }
            return rect;
        }
        #endregion

        #region 功能事件
        private void MirrorcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Applies the chosen mirror to the shown image and records it. loadRecord and both
            // reset handlers set the index with this handler unhooked, so those paths add no
            // record here.
            ExecuteMirror((byte)MirrorcomboBox.SelectedIndex);
            saveCurrentRecord();
        }
        private void redeyescomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Item 0 returns without a record. Item 2 only turns on drag mode 1, and the region is
            // applied later in pictureBox1_MouseUp, yet a record is still saved here. Items 1 and
            // 3 apply or clear at once.
            _CurStatus = 0;
            if (redeyescomboBox.SelectedIndex == 0)
            {
                return;
            }
            else if (redeyescomboBox.SelectedIndex == 1)
            {
                //全部
                ExecuteRedEyes(new Rectangle(new Point(0, 0), pictureBox1.Image.Size));
            }
            else if (redeyescomboBox.SelectedIndex == 2)
            {
                _CurStatus = 1;
            }
            else
            {
                DeleteRedEyes();
            }
            saveCurrentRecord();
        }
        private void ConcavecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same flow as the red-eye combo, with drag mode 3 for custom regions.
            _CurStatus = 0;
            if (ConcavecomboBox.SelectedIndex == 0)
            {
                return;
            }
            else if (ConcavecomboBox.SelectedIndex == 1)
            {
                //全部
                ExecuteConcave(new Rectangle(new Point(0, 0), pictureBox1.Image.Size));
            }
            else if (ConcavecomboBox.SelectedIndex == 2)
            {
                _CurStatus = 3;
            }
            else
            {
                DeleteConcave();
            }
            saveCurrentRecord();

        }
        private void ConvexcomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same flow as the red-eye combo, with drag mode 2 for custom regions.
            _CurStatus = 0;
            if (ConvexcomboBox.SelectedIndex == 0)
            {
                return;
            }
            else if (ConvexcomboBox.SelectedIndex == 1)
            {
                //全部
                ExecuteConvex(new Rectangle(new Point(0, 0), pictureBox1.Image.Size));
            }
            else if (ConvexcomboBox.SelectedIndex == 2)
            {
                _CurStatus = 2;
            }
            else
            {
                DeleteConvex();
            }
            saveCurrentRecord();

        }
        private void RotatecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Turns the shown image and records the change; ExecuteRotate also drops the crop box.
            ExecuteRotate((byte)RotatecomboBox.SelectedIndex);
            saveCurrentRecord();
        }
        public void ExecuteMirror(byte axes)
        {
            // Flips only the shown image. Flips commute and each undoes itself, so the flip needed
            // to go from the current state to axes is their bitwise XOR, which the branches spell
            // out: going from left-right (1) to up-down (2) flips the image both ways (3).
            if (_Mirror == axes) return;
            int degree = 0;
            if (_Mirror == 0)
            {
                degree = axes;
            }
            else if (_Mirror == 1)
            {
                if (axes == 0)
                {
                    degree = 1;
                }
                else if (axes == 1)
                {
                    degree = 0;
                }
                else if (axes == 2)
                {
                    degree = 3;
                }
                else if (axes == 3)
                {
                    degree = 2;
                }
            }
            else if (_Mirror == 2)
            {
                if (axes == 0)
                {
                    degree = 2;
                }
                else if (axes == 1)
                {
                    degree = 3;
                }
                else if (axes == 2)
                {
                    degree = 0;
                }
                else if (axes == 3)
                {
                    degree = 1;
                }
            }
            else if (_Mirror == 3)
            {
                if (axes == 0)
                {
                    degree = 3;
                }
                else if (axes == 1)
                {
                    degree = 2;
                }
                else if (axes == 2)
                {
                    degree = 1;
                }
                else if (axes == 3)
                {
                    degree = 0;
                }
            }
            _Mirror = axes;
            // Only the shown image is flipped here. _Mirror already holds axes, so the next
            // ReCreateImage applies axes to the clean base.
            pictureBox1.Image = ip.Mirror((Bitmap)pictureBox1.Image, (byte)(degree));
        }
        public bool ExecuteBright(int degree)
        {
            // Returns false and does nothing when the value is unchanged; otherwise stores it and
            // rebuilds the whole view. No record is saved here.
            if (_Bright == degree)
                return false;
            else
            {
                _Bright = degree;
                ReCreateImage();
                return true;
            }
        }
        public bool ExecuteGray(byte graymethod)
        {
            // Same pattern for the grey mode; 0 turns the grey step off in ReCreateImage.
            if (_Gray == graymethod)
                return false;
            else
            {
                _Gray = graymethod;
                ReCreateImage();
                return true;
            }
        }
        public bool ExecuteBaohe(float baohe)
        {
            // Same pattern for _AutoFix. The float is compared with ==, so only an exactly equal
            // value counts as unchanged.
            if (_AutoFix == baohe)
                return false;
            else
            {
                _AutoFix = baohe;
                ReCreateImage();
                return true;
            }
        }
        //旋转
        public void ExecuteRotate(byte index)
        {
            // The crop box is in view coordinates of the old orientation, so it is dropped first,
            // even when the index turns out to be unchanged.
            CancelCutTool();
            if (_Rotate == index) return;
            // degree is the extra quarter turns needed, (index − _Rotate + 4) mod 4: going from 1
            // to 0 gives 3, and going from 3 to 0 gives 1.
            int degree = 0;
            Bitmap tempbm = (Bitmap)pictureBox1.Image;
            // The shown image is unmirrored first and mirrored again after turning, matching
            // ReCreateImage's rotate-then-mirror order. Turning a mirrored image directly would
            // leave a left-right flip acting up-down after a quarter turn.
            tempbm = ip.Mirror(tempbm, _Mirror);
            if (_Rotate == 0)
            {
                degree = index;
            }
            if (_Rotate == 1)
            {
                if (index == 0)
                {
                    degree = 3;
                }
                if (index == 2)
                {
                    degree = 1;
                }
                if (index == 3)
                {
                    degree = 2;
                }
            }
            if (_Rotate == 2)
            {
                if (index == 0)
                {
                    degree = 2;
                }
                if (index == 1)
                {
                    degree = 3;
                }
                if (index == 3)
                {
                    degree = 1;
                }
            }
            if (_Rotate == 3)
            {
                if (index == 0)
                {
                    degree = 1;
                }
                if (index == 1)
                {
                    degree = 2;
                }
                if (index == 2)
                {
                    degree = 3;
                }
            }
            _Rotate = index;

            tempbm = ip.Rotation(tempbm, (byte)degree);
            tempbm = ip.Mirror(tempbm, _Mirror);
            pictureBox1.Image = tempbm;
        }
        //设置选取工具启用状态
        private void SelectCutTool()
        {
            // Turns the crop tool on. The mask covers the image slot for the current rotation, and
            // an existing panel is added with _SelectPicBox on its bounds. Bringing the box and
            // then the panel to the front leaves the panel on top, the box beneath it and the mask
            // at the back.
            _IsSelectCutTool = true;
            Cutbutton.Image = _CutImages[1];
            if (_Rotate == 0 || _Rotate == 2)
            {
                _MaskPicBox.SetBounds((int)_ImageRectF[0].X, (int)_ImageRectF[0].Y, (int)_ImageRectF[0].Width, (int)_ImageRectF[0].Height);
            }
            else
            {
                _MaskPicBox.SetBounds((int)_ImageRectF[1].X, (int)_ImageRectF[1].Y, (int)_ImageRectF[1].Width, (int)_ImageRectF[1].Height);
            }
            pictureBox1.Controls.Add(_MaskPicBox);
            if (_SelectPanel != null)
            {
                pictureBox1.Controls.Add(_SelectPanel);
                Rectangle selectrect = _SelectPanel.SelectRect;
                _SelectPicBox.Visible = false;
                _SelectPicBox.SetBounds(selectrect.X, selectrect.Y, selectrect.Width, selectrect.Height);
                pictureBox1.Controls.Add(_SelectPicBox);
                _SelectPicBox.Visible = true;
                _SelectPicBox.BringToFront();
                _SelectPanel.BringToFront();
            }

        }
        private void CancelCutTool()
        {
            // Turns the crop tool off and disposes the panel, so the crop box is gone; a later
            // SelectCutTool shows only the mask until a new box is drawn.
            _IsSelectCutTool = false;
            Cutbutton.Image = _CutImages[0];
            pictureBox1.Controls.Remove(_MaskPicBox);
            pictureBox1.Controls.Remove(_SelectPicBox);
            if(_SelectPanel!=null)
            {
                _SelectPanel.Dispose();
                _SelectPanel = null;
            }

        }
        private void DelSelectPanel()
        {
            // Reached from the Delete key. It disposes the panel and sets the crop back to the
            // whole image, leaving _IsSelectCutTool and the mask as they are. FinishEdit then uses
            // the whole image because the panel is null.
            if (_SelectPanel != null)
            {
                _SelectPanel.Dispose();
                _SelectPanel = null;
            }
            this._SelectRect = this._ImportImageRect;

        }
        //浮雕
        private void ExecuteRelief()
        {
            // Relief, soften and old photo are applied to the shown image at once, while their
            // Delete methods clear the flag and rebuild from the base. The flag makes every later
            // rebuild include the filter.
            this._Relief = true;
            pictureBox1.Image = ip.Relief((Bitmap)pictureBox1.Image);
        }
        private void DeleteRelief()
        {
            this._Relief = false;
            ReCreateImage();
        }
        //柔化
        private void ExecuteSoften()
        {
            _Soften = true;
            pictureBox1.Image = ip.Soften((Bitmap)pictureBox1.Image);
        }
        private void DeleteSoften()
        {
            _Soften = false;
            ReCreateImage();
        }
        //老照片
        private void ExecuteOld()
        {
            _OldPhoto = true;
            pictureBox1.Image = ip.OldPhoto((Bitmap)pictureBox1.Image);
        }
        private void DeleteOld()
        {
            _OldPhoto = false;
            ReCreateImage();
        }
        //红眼消除
        private void ExecuteRedEyes(Rectangle rect)
        {
            // Drops the crop box, applies the effect to the shown image at rect (shown-image
            // pixels), and keeps the rectangle in working bitmap pixels through CurrentRectangle,
            // so rebuilds place it the same way after later turns or flips.
            CancelCutTool();
            pictureBox1.Image = ip.RedEyes((Bitmap)pictureBox1.Image, rect);
            _RedeyesRects.Add(CurrentRectangle(rect));
        }
        private void DeleteRedEyes()
        {
            // Removes every red-eye region and rebuilds the view without them.
            _RedeyesRects.Clear();
            ReCreateImage();
        }
        //去除瑕疵
        private void ExecuteConvex(Rectangle rect)
        {
            CancelCutTool();
            // Same flow as ExecuteRedEyes, for the convex effect; the concave pair below follows
            // it as well.
            pictureBox1.Image = ip.Convex((Bitmap)pictureBox1.Image, rect);
            _ConvexRects.Add(CurrentRectangle(rect));
        }
        private void DeleteConvex()
        {
            _ConvexRects.Clear();
            ReCreateImage();
        }
        //磨平
        private void ExecuteConcave(Rectangle rect)
        {
            CancelCutTool();
            pictureBox1.Image = ip.Concave((Bitmap)pictureBox1.Image, rect);
            _ConcaveRects.Add(CurrentRectangle(rect));
        }
        private void DeleteConcave()
        {
            _ConcaveRects.Clear();
            ReCreateImage();
        }

        #endregion

        #region 各部件点击事件
        private void Finishbutton_Click(object sender, EventArgs e)
        {
            FinishEdit();
        }

        private void cancelbutton_Click(object sender, EventArgs e)
        {

            // Closes without calling setimage, so the frame keeps its earlier settings.
            this.Close();

        }
        private void Resetbutton_Click(object sender, EventArgs e)
        {//完成自数初始化，不构造选取框。
            // Returns everything to the clean working bitmap. The combo indices are set with their
            // handlers unhooked so no effect or extra record fires, then every field goes back to
            // its default and one record is saved, so Undo can bring back the state before the
            // reset.
            HideControls();
            CancelCutTool();
            pictureBox1.Image =(Image ) _StoreBMP.Clone(); 
            MirrorcomboBox.SelectedIndexChanged -= MirrorcomboBox_SelectedIndexChanged;
            RotatecomboBox.SelectedIndexChanged -= RotatecomboBox_SelectedIndexChanged;
            MirrorcomboBox.SelectedIndex = 0;
            RotatecomboBox.SelectedIndex = 0;
            this.Reliefbutton.Image = _ReliefImages[0];
            Cutbutton.Image = _CutImages[0];
            OldBtn.Image = _OldImages[0];
            MirrorcomboBox.SelectedIndexChanged += MirrorcomboBox_SelectedIndexChanged;
            RotatecomboBox.SelectedIndexChanged += RotatecomboBox_SelectedIndexChanged;
            this._Mirror = 0;
                        this._Bright = 0;
            this._Gray = 0;
            this._Rotate = 0;
            this._Relief = false;
            this._Soften = false;
            this._OldPhoto = false;
            this._IsSelectCutTool = false;
            this._AutoFix = 0f;
            _RedeyesRects.Clear();
            _ConvexRects.Clear();
            _ConcaveRects.Clear();
            saveCurrentRecord();
        }
         
        private void RedoBtn_Click(object sender, EventArgs e)
        {
            // Moves forward only when a later record exists, which is only after an Undo with no
            // new edit since.
            if (_CurrentStep < _Records.Count - 1)
            {
                this._CurrentStep++;
                this.loadRecord(); ;
            }
        }

        private void UndoBtn_Click(object sender, EventArgs e)
        {
            // Step 0 is the base state from the constructor, so Undo stops there.
            if (_CurrentStep > 0 && _CurrentStep < _Records.Count)
            {
                this._CurrentStep--;
                loadRecord();
            }
        }
        private void Reliefbutton_Click(object sender, EventArgs e)
        {
            // Toggles relief, switches the button image to match and records the new state;
            // OldBtn_Click does the same for the old-photo filter.
            HideControls();
            if (_Relief)
            {
                Reliefbutton.Image = _ReliefImages[0];
                DeleteRelief();
            }
            else
            {
                Reliefbutton.Image = _ReliefImages[1];
                ExecuteRelief();
            }
            saveCurrentRecord();
        }
        private void OldBtn_Click(object sender, EventArgs e)
        {
            HideControls();
            if (_OldPhoto)
            {
                OldBtn.Image = _OldImages[0];
                DeleteOld();
            }
            else
            {
                OldBtn.Image = _OldImages[1];
                ExecuteOld();
            }
            saveCurrentRecord();
        }
        
        private void Cutbutton_Click(object sender, EventArgs e)
        {
            // Turns the crop tool on or off without saving a record, so Undo does not step over
            // this change. Turning it off also disposes the crop box.
            HideControls();
            if (_IsSelectCutTool)
            {
                CancelCutTool();
                Cutbutton.Image = _CutImages[0];
            }
            else
            {
                SelectCutTool();
                Cutbutton.Image = _CutImages[1];
            }
        }
        private void mirrorbutton_Click(object sender, EventArgs e)
        {
            // Shows only the mirror combo; its handler applies the choice.
            HideControls(MirrorcomboBox);

        }
        private void RedEyesBtn_Click(object sender, EventArgs e)
        {
            // The combo goes back to the placeholder with its handler unhooked, so picking the
            // same item again still raises SelectedIndexChanged. The crop tool is turned off while
            // regions are being picked.
            if(!redeyescomboBox.Visible)
            {
                this.redeyescomboBox.SelectedIndexChanged -= redeyescomboBox_SelectedIndexChanged;
                this.redeyescomboBox.SelectedIndex = 0;
                this.redeyescomboBox.SelectedIndexChanged +=redeyescomboBox_SelectedIndexChanged;
                HideControls(redeyescomboBox);
                CancelCutTool();
            }
        }
        private void ConvexBtn_Click(object sender, EventArgs e)
        {
            // Same as RedEyesBtn_Click, for the convex combo; ConcaveBtn_Click below does the same
            // for the concave combo.
            if(!this.ConvexcomboBox.Visible )
            {
                this.ConvexcomboBox.SelectedIndexChanged -= ConvexcomboBox_SelectedIndexChanged;
                this.ConvexcomboBox.SelectedIndex = 0;
                this.ConvexcomboBox.SelectedIndexChanged += ConvexcomboBox_SelectedIndexChanged;
            HideControls(ConvexcomboBox);
            CancelCutTool();
            }

        }
        private void ConcaveBtn_Click(object sender, EventArgs e)
        {
            if (!this.ConcavecomboBox.Visible)
            {
                this.ConcavecomboBox.SelectedIndexChanged -=ConcavecomboBox_SelectedIndexChanged ;
                this.ConcavecomboBox.SelectedIndex = 0;
                this.ConcavecomboBox.SelectedIndexChanged += ConcavecomboBox_SelectedIndexChanged;
                HideControls(ConcavecomboBox);
                CancelCutTool();
            }

        }
        private void Rotatebutton_Click(object sender, EventArgs e)
        {
            // Shows only the rotate combo; its handler applies the choice.
            HideControls(RotatecomboBox);
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a custom-region drag: it erases the last frame, turns it from screen
            // coordinates into pictureBox1 client coordinates and then into shown-image pixels,
            // and applies the effect chosen by _CurStatus.
            if (_CurStatus > 0)
            {
                if (_TempPoint == e.Location)
                {
                    this._IsMouseDown = false;
                    return;
                }
                if (_IsMouseDown)
                {
                    ControlPaint.DrawReversibleFrame(_TempRect, Color.Red, FrameStyle.Thick);

                    // PointToClient of the screen origin gives pictureBox1's screen position
                    // negated, so adding it converts the screen-space frame into client
                    // coordinates.
                    Point ScrPoint = pictureBox1.PointToClient(new Point(0, 0));

                    _TempRect.X += ScrPoint.X;
                    _TempRect.Y += ScrPoint.Y;
                    // Upright and half-turned views show the bitmap at about scale 1, so
                    // subtracting slot 0's origin gives shown-image pixels. Quarter-turned views
                    // are shrunk, so after subtracting slot 1's origin the values are scaled by
                    // _ZoomWH: with the 1360 × 680 file, client X 297 becomes (297 − 197.5) ×
                    // 1.193 ≈ 118.
                    if (_Rotate == 0 || _Rotate == 2)
                    {
                        _TempRect.X -= (int)_ImageRectF[0].X;
                        _TempRect.Y -= (int)_ImageRectF[0].Y;
                    }
                    else
                    {

                        _TempRect.X = (int)((_TempRect.X - _ImageRectF[1].X) * _ZoomWH);
                        _TempRect.Y = (int)((_TempRect.Y - _ImageRectF[1].Y) * _ZoomWH);
                        _TempRect.Width = (int)(_TempRect.Width * _ZoomWH);
                        _TempRect.Height = (int)(_TempRect.Height * _ZoomWH);
                    }
                    // A zero-size rectangle, from a drag along a single line, applies nothing and
                    // saves no record.
                    if (_TempRect.Width != 0 && _TempRect.Height != 0)
                    {
                        switch (_CurStatus)
                        {
                            case 1: ExecuteRedEyes(_TempRect); break;
                            case 2: ExecuteConvex(_TempRect); break;
                            case 3: ExecuteConcave(_TempRect); break;
                        }
                        saveCurrentRecord();
                    }

                    this._IsMouseDown = false;
                }
            }
        }
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // Tracks a custom-region drag. DrawReversibleFrame inverts screen pixels, so drawing
            // the last frame again erases it before the new one is drawn. It works in screen
            // coordinates, hence the offset by the sender's screen origin.
            if (_IsMouseDown)
            {
                ControlPaint.DrawReversibleFrame(_TempRect, Color.Red, FrameStyle.Thick);
                Point TempPoint = e.Location;               
                // The point is clamped to the image slot of the current rotation, so the frame
                // never leaves the image.
                if (_Rotate == 0 || _Rotate == 2)
                {
                    if (TempPoint.X < _ImageRectF[0].X)
                    {
                        TempPoint.X = (int)(_ImageRectF[0].X);
                    }
                    if (TempPoint.X > _ImageRectF[0].X + _ImageRectF[0].Width)
                    {
                        TempPoint.X = (int)(_ImageRectF[0].X + _ImageRectF[0].Width);
                    }
                    if (TempPoint.Y < _ImageRectF[0].Y)
                    {
                        TempPoint.Y = (int)_ImageRectF[0].Y;
                    }
                    if (TempPoint.Y > _ImageRectF[0].Y + _ImageRectF[0].Height)
                    {
                        TempPoint.Y = (int)(_ImageRectF[0].Y + _ImageRectF[0].Height);
                    }
                }
                else
                {
                    if (TempPoint.X < _ImageRectF[1].X)
                    {
                        TempPoint.X = (int)(_ImageRectF[1].X);
                    }
                    if (TempPoint.X > _ImageRectF[1].X + _ImageRectF[1].Width)
                    {
                        TempPoint.X = (int)(_ImageRectF[1].X + _ImageRectF[1].Width);
                    }
                    if (TempPoint.Y < _ImageRectF[1].Y)
                    {
                        TempPoint.Y = (int)_ImageRectF[1].Y;
                    }
                    if (TempPoint.Y > _ImageRectF[1].Y + _ImageRectF[1].Height)
                    {
                        TempPoint.Y = (int)(_ImageRectF[1].Y + _ImageRectF[1].Height);
                    }
                }
                // The rectangle is normalised from the anchor and the current point, so a drag up
                // or left still gives a positive width and height. Example: anchor (200, 150) and
                // point (120, 180) give (120, 150, 80, 30).
                int ListPointX = TempPoint.X < _MouseDownPosition.X ? TempPoint.X : _MouseDownPosition.X;
                int HighPointX = TempPoint.X >= _MouseDownPosition.X ? TempPoint.X : _MouseDownPosition.X;
                int ListPointY = TempPoint.Y < _MouseDownPosition.Y ? TempPoint.Y : _MouseDownPosition.Y;
                int HighPointY = TempPoint.Y >= _MouseDownPosition.Y ? TempPoint.Y : _MouseDownPosition.Y;

                Rectangle TempRect2 = new Rectangle(ListPointX, ListPointY,
                                    HighPointX - ListPointX, HighPointY - ListPointY);

                TempRect2.Offset(((Control)sender).PointToScreen(new Point(0, 0)));
                ControlPaint.DrawReversibleFrame(TempRect2, Color.Red, FrameStyle.Thick);
                this._TempRect = TempRect2;

            }

        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // Starts a custom-region drag only while a drag mode is active and only when the press
            // lands inside the image slot of the current rotation.
            if (_CurStatus > 0)
            {
                _TempPoint = e.Location;
                if (!_IsMouseDown)
                {
                    if (((_Rotate == 0 || _Rotate == 2) && !_ImageRectF[0].Contains(e.Location))||
                        ((_Rotate == 1||_Rotate==3)&&!_ImageRectF[1].Contains(e.Location)))
                    {
                        return;
                    }
                    _MouseDownPosition = e.Location;
                    _TempRect = new Rectangle();
                    this._IsMouseDown = true;
                }
            }
        }
        private void _MaskPicBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a crop drag on the mask. Any old panel is disposed and a new one is made from
            // the drawn rectangle, bounded by the mask, and _SelectPicBox is laid over it with the
            // same stacking order as in SelectCutTool.
            if (_TempPoint == e.Location)
            {
                this._IsMouseDown = false;
                return;
            }
            if (_IsSelectCutTool && _IsMouseDown)
            {
                ControlPaint.DrawReversibleFrame(_TempRect, Color.Black, FrameStyle.Dashed);

                Point ScrPoint = this.pictureBox1.PointToScreen(new Point(0, 0));

                // Subtracting pictureBox1's screen origin turns the screen-space frame into
                // pictureBox1 client coordinates, the space the mask's bounds use.
                _TempRect.X -= ScrPoint.X;
                _TempRect.Y -= ScrPoint.Y;
                if (_SelectPanel != null)
                {
                    _SelectPanel.Dispose();
                    _SelectPanel = null;
                }
                _SelectPanel = new taltedex.Editor.BizCtrl.SelectPanel(_TempRect, this._MaskPicBox.Bounds);
                pictureBox1.Controls.Add(_SelectPanel);
                _SelectPicBox.Visible = false;
                _SelectPicBox.SetBounds(_TempRect.X, _TempRect.Y, _TempRect.Width, _TempRect.Height);
                pictureBox1.Controls.Add(_SelectPicBox);
                this._SelectPicBox.Visible = true;
                _SelectPicBox.BringToFront();
                _SelectPanel.BringToFront();
                this._IsMouseDown = false;
            }
        }
        private void _MaskPicBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Draws like pictureBox1_MouseMove, but the point is clamped to the mask's own client
            // area, 0 up to its width and height, because the mask covers exactly the image slot.
            if (_IsSelectCutTool && _IsMouseDown)
            {
                ControlPaint.DrawReversibleFrame(_TempRect, Color.Black, FrameStyle.Dashed);

                Point TempPoint = e.Location;
                if (TempPoint.X < 0)
                {
                    TempPoint.X = 0;
                }
                if (TempPoint.X > _MaskPicBox.Bounds.Width)
                {
                    TempPoint.X = _MaskPicBox.Bounds.Width;
                }
                if (TempPoint.Y < 0)
                {
                    TempPoint.Y = 0;
                }
                if (TempPoint.Y > _MaskPicBox.Bounds.Height)
                {
                    TempPoint.Y = _MaskPicBox.Bounds.Height;
                }
                int ListPointX = TempPoint.X < _MouseDownPosition.X ? TempPoint.X : _MouseDownPosition.X;
                int HighPointX = TempPoint.X >= _MouseDownPosition.X ? TempPoint.X : _MouseDownPosition.X;
                int ListPointY = TempPoint.Y < _MouseDownPosition.Y ? TempPoint.Y : _MouseDownPosition.Y;
                int HighPointY = TempPoint.Y >= _MouseDownPosition.Y ? TempPoint.Y : _MouseDownPosition.Y;

                Rectangle TempRect2 = new Rectangle(ListPointX, ListPointY,
                                    HighPointX - ListPointX, HighPointY - ListPointY);

                TempRect2.Offset(((Control)sender).PointToScreen(new Point(0, 0)));
                ControlPaint.DrawReversibleFrame(TempRect2, Color.Black, FrameStyle.Dashed);
                this._TempRect = TempRect2;
            }
        }
        private void _MaskPicBox_MouseDown(object sender, MouseEventArgs e)
        {
            // _TempPoint is always stored so the release can recognise a plain click; only a left
            // press with the crop tool on starts a drag.
            _TempPoint = e.Location;
            if (e.Button == MouseButtons.Left)
            {
                if (_IsSelectCutTool)
                {
                    if (!_IsMouseDown )
                    {
                        _MouseDownPosition = e.Location;
                        _TempRect = new Rectangle();
                        this._IsMouseDown = true;
                    }
                }

            }
        }

        private void _SelectPicBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking the crop box finishes the edit.
            FinishEdit();
        }
        private void _SelectPicBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a move. The panel is moved to the final position, or created there when none
            // exists, and _SelectPicBox follows. Only the location is set, so the box keeps its
            // size.
            if (_TempPoint == e.Location)
            {
                this._IsMouseDown = false;
                return;
            }
            if (_IsMouseDown)
            {
                ControlPaint.DrawReversibleFrame(_TempRect, Color.Black, FrameStyle.Dashed);

                Point ScrPoint = this.pictureBox1.PointToScreen(new Point(0, 0));

                _TempRect.X -= ScrPoint.X;
                _TempRect.Y -= ScrPoint.Y;
                if (_SelectPanel == null)
                {
                    _SelectPanel = new taltedex.Editor.BizCtrl.SelectPanel(_TempRect, this._MaskPicBox.Bounds);
                }
                else
                {
                    _SelectPanel.SetLocation(_TempRect.Location);
                }
                pictureBox1.Controls.Add(_SelectPanel);
                _SelectPicBox.Visible = false;
                _SelectPicBox.Location = _TempRect.Location;
                this._SelectPicBox.Visible = true;
                _SelectPicBox.BringToFront();
                _SelectPanel.BringToFront();
                this._IsMouseDown = false;
            }
        }
        private void _SelectPicBox_MouseMove(object sender, MouseEventArgs e)
        {
            // The offset is measured from the press point inside _SelectPicBox, which stays put
            // during the drag, so it is the total offset. Each axis is clamped so the box stays
            // inside the mask: with the mask ending at X 553 and a box at X 460 with width 80
            // dragged by +20, the right edge would reach 560, so X becomes 553 − 80 = 473.
            if (_IsMouseDown)
            {
                ControlPaint.DrawReversibleFrame(_TempRect, Color.Black, FrameStyle.Dashed);

                int deviationX = e.Location.X - this._MouseDownPosition.X;
                int deviationY = e.Location.Y - this._MouseDownPosition.Y;
                Rectangle tempOutRect = _SelectPicBox.Bounds;

                if (tempOutRect.X + deviationX < _MaskPicBox.Bounds.X)
                {
                    tempOutRect.X = _MaskPicBox.Bounds.X;
                }
                else if (tempOutRect.X + tempOutRect.Width + deviationX > _MaskPicBox.Bounds.X + _MaskPicBox.Bounds.Width)
                {
                    tempOutRect.X = _MaskPicBox.Bounds.X + _MaskPicBox.Bounds.Width - tempOutRect.Width;
                }
                else
                {
                    tempOutRect.X += deviationX;
                }

                if (tempOutRect.Y + deviationY < _MaskPicBox.Bounds.Y)
                {
                    tempOutRect.Y = _MaskPicBox.Bounds.Y;
                }
                else if (tempOutRect.Y + tempOutRect.Height + deviationY > _MaskPicBox.Bounds.Y + _MaskPicBox.Bounds.Height)
                {
                    tempOutRect.Y = _MaskPicBox.Bounds.Y + _MaskPicBox.Bounds.Height - tempOutRect.Height;
                }
                else
                {
                    tempOutRect.Y += deviationY;
                }
                // Offset into screen coordinates for DrawReversibleFrame; the release handler
                // subtracts pictureBox1's screen origin again.
                tempOutRect.Offset(pictureBox1.PointToScreen(new Point(0, 0)));
                ControlPaint.DrawReversibleFrame(tempOutRect, Color.Black, FrameStyle.Dashed);
                this._TempRect = tempOutRect;
            }
        }
        private void _SelectPicBox_MouseDown(object sender, MouseEventArgs e)
        {
            _TempPoint = e.Location;
            // Starts a move of the crop box; a drag already in progress keeps its anchor.
            if (!_IsMouseDown)
            {
                _MouseDownPosition = e.Location;
                _TempRect = new Rectangle();
                this._IsMouseDown = true;
            }
        }
        #endregion
        //------无用事件-------
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Closes without applying edits, like cancelbutton.
            this.Close();
        }
        private void pictureBox2_MouseHover(object sender, EventArgs e)
        {
        }
        private void pictureBox2_MouseLeave(object sender, EventArgs e)
        {
        }
        private void PhotoFrm_MouseDown(object sender, MouseEventArgs e)
        {
        }
        private void PhotoFrm_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void PhotoFrm_MouseUp(object sender, MouseEventArgs e)
        {
        }
        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // button1 applies the edits through FinishEdit, like Finishbutton.
            this.FinishEdit(); 
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Performs the same reset as Resetbutton_Click: the crop tool is turned off, the panel
            // disposed and all state returned to defaults, then one record is saved.
            HideControls();
            CancelCutTool();
            pictureBox1.Image = (Image)_StoreBMP.Clone();
            MirrorcomboBox.SelectedIndexChanged -= MirrorcomboBox_SelectedIndexChanged;
            RotatecomboBox.SelectedIndexChanged -= RotatecomboBox_SelectedIndexChanged;
            MirrorcomboBox.SelectedIndex = 0;
            RotatecomboBox.SelectedIndex = 0;
            this.Reliefbutton.Image = _ReliefImages[0];
            Cutbutton.Image = _CutImages[0];
            OldBtn.Image = _OldImages[0];
            MirrorcomboBox.SelectedIndexChanged += MirrorcomboBox_SelectedIndexChanged;
            RotatecomboBox.SelectedIndexChanged += RotatecomboBox_SelectedIndexChanged;
            this._Mirror = 0;
            this._Bright = 0;
            this._Gray = 0;
            this._Rotate = 0;
            this._Relief = false;
            this._Soften = false;
            this._OldPhoto = false;
            this._IsSelectCutTool = false;
            this._AutoFix = 0f;
            _RedeyesRects.Clear();
            _ConvexRects.Clear();
            _ConcaveRects.Clear();
            saveCurrentRecord();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // button2 closes without applying edits.
            this.Close();
        }
    }
}
