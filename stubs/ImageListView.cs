// Small replacement for the Manina.Windows.Forms ImageListView (a WinForms thumbnail grid), written from this
// project's callers: a scrolling grid of thumbnails with captions, selection, keyboard navigation, drag out and drop in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Manina.Windows.Forms
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public delegate void ItemDoubleClickEventHandler(object sender, ItemClickEventArgs e);

    public delegate void DropFilesEventHandler(object sender, DropFileEventArgs e);

    public enum UseEmbeddedThumbnails
    {
        Auto,
        Always,
        Never
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(ImageListViewItem item, Point location, MouseButtons buttons)
        {
            Item = item;
            Location = location;
            Buttons = buttons;
        }

        public ImageListViewItem Item { get; private set; }
        public Point Location { get; private set; }
        public MouseButtons Buttons { get; private set; }
    }

    public class DropFileEventArgs : EventArgs
    {
        public DropFileEventArgs(int index, string[] fileNames)
        {
            Index = index;
            FileNames = fileNames;
        }

        public int Index { get; private set; }
        public string[] FileNames { get; private set; }
        public bool Cancel { get; set; }
    }

    public class ImageListViewItem
    {
        internal ImageListView owner;
        internal bool selected;
        internal bool loadStarted;
        internal volatile Image generated;
        private volatile string fileName;
        private string text = "";
        private Image thumbnail;
        private long fileSize = -1;

        public ImageListViewItem()
        {
        }

        public ImageListViewItem(string filename)
        {
            fileName = filename;
        }

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                generated = null;
                loadStarted = false;
                Repaint();
            }
        }

        public string Text
        {
            get { return text; }
            set { text = value; Repaint(); }
        }

        public object Tag { get; set; }

        public long FileSize
        {
            get
            {
                if (fileSize >= 0)
                {
                    return fileSize;
                }
                return File.Exists(fileName) ? new FileInfo(fileName).Length : 0;
            }
        }

        public void setFilesize(long size)
        {
            fileSize = size;
        }

        public Image ThumbnailImage
        {
            get { return thumbnail ?? generated; }
            set { thumbnail = value; Repaint(); }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (owner == null)
                {
                    selected = value;
                }
                else
                {
                    owner.SetSelected(this, value);
                }
            }
        }

        public bool Focused
        {
            get { return owner != null && owner.Items.FocusedItem == this; }
            set
            {
                if (owner == null)
                {
                    return;
                }
                if (value)
                {
                    owner.Items.FocusedItem = this;
                }
                else if (owner.Items.FocusedItem == this)
                {
                    owner.Items.FocusedItem = null;
                }
            }
        }

        public int Index => owner == null ? -1 : owner.Items.IndexOf(this);

        private void Repaint()
        {
            owner?.Invalidate();
        }
    }

    public class ImageListView : Control
    {
        /// <summary>
        /// Cells have a fixed 128 by 150 size, with the thumbnail in a 116-pixel square and the
        /// caption below; Manina's control sizes thumbnails from its ThumbnailSize property and
        /// offers other views through its View property, neither of which exists here.
        /// </summary>
        private const int CellW = 128;
        private const int CellH = 150;
        private static readonly string[] ImageExts = { ".jpg", ".jpeg", ".gif", ".bmp", ".png", ".tif" };

        private readonly VScrollBar vbar = new VScrollBar();
        private bool barShown;
        private int cols = 1;
        private Image defaultImage;
        private ImageListViewItem anchor;
        private int downIndex = -1;
        private ImageListViewItem pendingSingle;
        private Point downPoint;
        private bool dragging;
        private bool layingOut;
        private Point lastRange = new Point(-2, -2);

        public ImageListView()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            Items = new ImageListViewItemCollection(this);
            SelectedItems = new ImageListViewSelectedItemCollection(this);
            vbar.Dock = DockStyle.Right;
            vbar.TabStop = false;
            vbar.Visible = false;
            vbar.ValueChanged += delegate
            {
                Invalidate();
                if (!layingOut)
                {
                    RaiseLastIndex(false);
                }
            };
            Controls.Add(vbar);
        }

        public event ItemClickEventHandler ItemClick;
        public event ItemDoubleClickEventHandler ItemDoubleClick;
        public event DropFilesEventHandler DropFiles;
        public event EventHandler SelectionChanged;
        public event ItemClickEventHandler LastIndexChanged;

        public ImageListViewItemCollection Items { get; private set; }
        public ImageListViewSelectedItemCollection SelectedItems { get; private set; }
        /// <summary>
        /// BorderStyle is only stored and no border is painted, whereas Manina's control draws the
        /// chosen border; SortOrder and AllowPaneResize are likewise only stored, so items stay in
        /// insertion order.
        /// </summary>
        public BorderStyle BorderStyle { get; set; }
        public bool AllowPaneResize { get; set; }
        public bool AllowDrag { get; set; }
        public UseEmbeddedThumbnails UseEmbeddedThumbnails { get; set; }
        public System.Windows.Forms.SortOrder SortOrder { get; set; }

        public Image DefaultImage
        {
            get { return defaultImage; }
            set { defaultImage = value; Invalidate(); }
        }

        public void ClearSelection() => SelectOnly(null);

        public int getLastIndex() => VisibleRange().Y;

        private int ViewHeight => Math.Max(1, ClientSize.Height);

        private int Left0 => Math.Max(0, (ClientSize.Width - (barShown ? vbar.Width : 0) - cols * CellW) / 2);

        private void UpdateLayout()
        {
            int n = Items.Count;
            int w = ClientSize.Width;
            cols = Math.Max(1, w / CellW);
            barShown = (n + cols - 1) / cols * CellH > ViewHeight;
            if (barShown)
            {
                cols = Math.Max(1, (w - vbar.Width) / CellW);
            }
            int total = (n + cols - 1) / cols * CellH;
            vbar.Visible = barShown;
            vbar.LargeChange = ViewHeight;
            vbar.SmallChange = CellH / 3;
            layingOut = true;
            vbar.Maximum = Math.Max(0, total - 1);
            SetScroll(vbar.Value);
            layingOut = false;
            Invalidate();
        }

        private void SetScroll(int value)
        {
            int total = (Items.Count + cols - 1) / cols * CellH;
            value = Math.Max(0, Math.Min(value, total - ViewHeight));
            if (vbar.Value != value)
            {
                vbar.Value = value;
            }
        }

        private Point VisibleRange()
        {
            int n = Items.Count;
            if (n == 0)
            {
                return new Point(-1, -1);
            }
            int first = vbar.Value / CellH * cols;
            int last = ((vbar.Value + ViewHeight - 1) / CellH + 1) * cols - 1;
            return new Point(Math.Min(first, n - 1), Math.Min(last, n - 1));
        }

        private Rectangle ItemRect(int index) =>
            new Rectangle(Left0 + index % cols * CellW, index / cols * CellH - vbar.Value, CellW, CellH);

        private int HitTest(Point p)
        {
            int col = (p.X - Left0) / CellW;
            if (p.X < Left0 || col >= cols || p.Y < 0)
            {
                return -1;
            }
            int index = (p.Y + vbar.Value) / CellH * cols + col;
            return index < Items.Count ? index : -1;
        }

        private void EnsureVisible(int index)
        {
            int top = index / cols * CellH;
            if (top < vbar.Value)
            {
                SetScroll(top);
            }
            else if (top + CellH > vbar.Value + ViewHeight)
            {
                SetScroll(top + CellH - ViewHeight);
            }
        }

        private void RaiseLastIndex(bool always)
        {
            Point range = VisibleRange();
            if (!always && range == lastRange)
            {
                return;
            }
            lastRange = range;
            LastIndexChanged?.Invoke(this, new ItemClickEventArgs(null, range, MouseButtons.None));
        }

        internal void OnItemsChanged(bool selectionChanged)
        {
            UpdateLayout();
            if (selectionChanged)
            {
                OnSelectionChanged();
            }
            RaiseLastIndex(true);
        }

        protected override void OnResize(EventArgs e)
        {
            UpdateLayout();
            base.OnResize(e);
            RaiseLastIndex(true);
        }

        private void OnSelectionChanged()
        {
            Invalidate();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void SetSelected(ImageListViewItem item, bool value)
        {
            if (item.selected != value)
            {
                item.selected = value;
                OnSelectionChanged();
            }
        }

        private void SelectOnly(ImageListViewItem keep)
        {
            int index = keep == null ? -1 : keep.Index;
            SelectRange(index, index);
        }

        private void SelectRange(int from, int to)
        {
            int lo = Math.Min(from, to);
            int hi = Math.Max(from, to);
            bool changed = false;
            int i = 0;
            foreach (ImageListViewItem item in Items)
            {
                bool value = i >= lo && i <= hi && lo >= 0;
                changed |= item.selected != value;
                item.selected = value;
                i++;
            }
            if (changed)
            {
                OnSelectionChanged();
            }
        }

        private void ClickSelect(int index, bool ctrl, bool shift)
        {
            ImageListViewItem item = Items[index];
            if (shift)
            {
                int a = anchor == null ? -1 : anchor.Index;
                SelectRange(a < 0 ? index : a, index);
            }
            else if (ctrl)
            {
                SetSelected(item, !item.selected);
                anchor = item;
            }
            else
            {
                SelectOnly(item);
                anchor = item;
            }
            Items.FocusedItem = item;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Point range = VisibleRange();
            ImageListViewItem focused = Items.FocusedItem;
            for (int i = Math.Max(0, range.X); i <= range.Y && i < Items.Count; i++)
            {
                ImageListViewItem item = Items[i];
                Rectangle r = ItemRect(i);
                Rectangle cell = new Rectangle(r.X + 2, r.Y + 2, r.Width - 4, r.Height - 4);
                if (item.selected)
                {
                    using (Brush b = new SolidBrush(Color.FromArgb(Focused ? 70 : 35, SystemColors.Highlight)))
                    {
                        g.FillRectangle(b, cell);
                    }
                    using (Pen p = new Pen(SystemColors.Highlight))
                    {
                        g.DrawRectangle(p, cell);
                    }
                }
                Image img = item.ThumbnailImage;
                if (img == null)
                {
                    StartLoad(item);
                    // DefaultImage stays in place for good when a file is not one of ImageExts or
                    // its load fails, because loadStarted is never reset except by setting
                    // FileName; Manina's control shows its ErrorImage for a failed load instead.
                    img = defaultImage;
                }
                if (img != null)
                {
                    Rectangle box = new Rectangle(r.X + 6, r.Y + 6, CellW - 12, CellW - 12);
                    float scale = Math.Min(1f, Math.Min((float)box.Width / img.Width, (float)box.Height / img.Height));
                    int w = Math.Max(1, (int)(img.Width * scale));
                    int h = Math.Max(1, (int)(img.Height * scale));
                    g.DrawImage(img, box.X + (box.Width - w) / 2, box.Y + (box.Height - h) / 2, w, h);
                }
                Rectangle textRect = new Rectangle(r.X + 4, r.Y + CellW - 2, CellW - 8, CellH - CellW - 2);
                TextRenderer.DrawText(g, item.Text, Font, textRect, ForeColor, TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                if (item == focused && Focused)
                {
                    ControlPaint.DrawFocusRectangle(g, new Rectangle(cell.X + 1, cell.Y + 1, cell.Width - 2, cell.Height - 2));
                }
            }
        }

        private void StartLoad(ImageListViewItem item)
        {
            string name = item.FileName;
            if (item.loadStarted || name == null
                || !Array.Exists(ImageExts, ext => name.EndsWith(ext, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }
            item.loadStarted = true;
            UseEmbeddedThumbnails mode = UseEmbeddedThumbnails;
            ThreadPool.QueueUserWorkItem(delegate
            {
                Image thumb = null;
                try
                {
                    thumb = MakeThumbnail(name, mode);
                }
                catch (Exception)
                {
                }
                if (thumb == null || name != item.FileName)
                {
                    return;
                }
                item.generated = thumb;
                try
                {
                    if (IsHandleCreated)
                    {
                        BeginInvoke((MethodInvoker)Invalidate);
                    }
                }
                catch (InvalidOperationException)
                {
                }
            });
        }

        private static Image MakeThumbnail(string file, UseEmbeddedThumbnails mode)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (Image src = Image.FromStream(fs, false, false))
            {
                Image embedded = null;
                if (mode != UseEmbeddedThumbnails.Never && Array.IndexOf(src.PropertyIdList, 0x501B) >= 0)
                {
                    try
                    {
                        embedded = Image.FromStream(new MemoryStream(src.GetPropertyItem(0x501B).Value));
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                Image from = embedded ?? src;
                int size = CellW - 12;
                float scale = Math.Min(1f, Math.Min((float)size / from.Width, (float)size / from.Height));
                Bitmap thumb = new Bitmap(Math.Max(1, (int)(from.Width * scale)), Math.Max(1, (int)(from.Height * scale)));
                using (Graphics g = Graphics.FromImage(thumb))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(from, 0, 0, thumb.Width, thumb.Height);
                }
                if (embedded != null)
                {
                    embedded.Dispose();
                }
                return thumb;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            int index = HitTest(e.Location);
            downIndex = index;
            downPoint = e.Location;
            pendingSingle = null;
            bool ctrl = (ModifierKeys & Keys.Control) != 0;
            bool shift = (ModifierKeys & Keys.Shift) != 0;
            if (index < 0)
            {
                if (!ctrl && !shift)
                {
                    ClearSelection();
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (Items[index].selected && !ctrl && !shift)
                {
                    pendingSingle = Items[index];
                    Items.FocusedItem = pendingSingle;
                }
                else
                {
                    ClickSelect(index, ctrl, shift);
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (!Items[index].selected)
                {
                    ClickSelect(index, false, false);
                }
                Items.FocusedItem = Items[index];
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Size drag = SystemInformation.DragSize;
            if (e.Button != MouseButtons.Left || downIndex < 0 || !AllowDrag
                || (Math.Abs(e.X - downPoint.X) <= drag.Width && Math.Abs(e.Y - downPoint.Y) <= drag.Height))
            {
                return;
            }
            List<string> files = new List<string>();
            foreach (ImageListViewItem item in SelectedItems)
            {
                files.Add(item.FileName);
            }
            downIndex = -1;
            pendingSingle = null;
            if (files.Count == 0)
            {
                return;
            }
            dragging = true;
            try
            {
                DoDragDrop(new DataObject(DataFormats.FileDrop, files.ToArray()), DragDropEffects.Copy);
            }
            finally
            {
                dragging = false;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            int index = HitTest(e.Location);
            if (downIndex >= 0 && index == downIndex && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
            {
                ImageListViewItem item = Items[index];
                if (pendingSingle == item)
                {
                    SelectOnly(item);
                    anchor = item;
                }
                ItemClick?.Invoke(this, new ItemClickEventArgs(item, e.Location, e.Button));
            }
            downIndex = -1;
            pendingSingle = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            int index = HitTest(e.Location);
            if (index >= 0 && ItemDoubleClick != null)
            {
                ItemDoubleClick(this, new ItemClickEventArgs(Items[index], e.Location, e.Button));
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            SetScroll(vbar.Value - e.Delta * CellH / 2 / 120);
            base.OnMouseWheel(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int n = Items.Count;
            int current = Items.FocusedItem == null ? -1 : Items.FocusedItem.Index;
            int page = Math.Max(1, ViewHeight / CellH) * cols;
            int next = -2;
            switch (e.KeyCode)
            {
                case Keys.Left: next = current - 1; break;
                case Keys.Right: next = current + 1; break;
                case Keys.Up: next = current - cols; break;
                case Keys.Down: next = current + cols; break;
                case Keys.Home: next = 0; break;
                case Keys.End: next = n - 1; break;
                case Keys.PageUp: next = current - page; break;
                case Keys.PageDown: next = current + page; break;
            }
            if (next != -2 && n > 0)
            {
                next = current < 0 ? 0 : Math.Max(0, Math.Min(n - 1, next));
                ClickSelect(next, false, e.Shift);
                EnsureVisible(next);
            }
            base.OnKeyDown(e);
        }

        private DragDropEffects DropEffect(DragEventArgs e) =>
            !dragging && e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;

        protected override void OnDragEnter(DragEventArgs e)
        {
            e.Effect = DropEffect(e);
            base.OnDragEnter(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            e.Effect = DropEffect(e);
            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            string[] files = dragging ? null : e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && DropFiles != null)
            {
                int index = HitTest(PointToClient(new Point(e.X, e.Y)));
                // The Cancel flag of the event arguments is never read and the dropped files are
                // not added to Items, whereas Manina's control inserts them at Index itself unless
                // a handler sets Cancel.
                DropFiles(this, new DropFileEventArgs(index < 0 ? Items.Count : index, files));
            }
            base.OnDragDrop(e);
        }

        public class ImageListViewItemCollection : IEnumerable<ImageListViewItem>
        {
            private readonly List<ImageListViewItem> list = new List<ImageListViewItem>();
            private readonly ImageListView owner;
            private ImageListViewItem focused;

            internal ImageListViewItemCollection(ImageListView owner)
            {
                this.owner = owner;
            }

            public int Count
            {
                get { lock (list) { return list.Count; } }
            }

            public ImageListViewItem this[int index]
            {
                get { lock (list) { return list[index]; } }
            }

            public ImageListViewItem FocusedItem
            {
                get { return focused; }
                set { focused = value; owner.Invalidate(); }
            }

            internal int IndexOf(ImageListViewItem item)
            {
                lock (list)
                {
                    return list.IndexOf(item);
                }
            }

            public void AddRange(ImageListViewItem[] items)
            {
                lock (list)
                {
                    foreach (ImageListViewItem item in items)
                    {
                        item.owner = owner;
                        list.Add(item);
                    }
                }
                owner.OnItemsChanged(false);
            }

            public void AddRange(string[] filenames)
            {
                List<ImageListViewItem> items = new List<ImageListViewItem>();
                foreach (string file in filenames)
                {
                    ImageListViewItem item = new ImageListViewItem(file);
                    item.Text = Path.GetFileName(file);
                    items.Add(item);
                }
                AddRange(items.ToArray());
            }

            public void Insert(int index, ImageListViewItem item)
            {
                lock (list)
                {
                    item.owner = owner;
                    list.Insert(index, item);
                }
                owner.OnItemsChanged(false);
            }

            public bool Remove(ImageListViewItem item)
            {
                lock (list)
                {
                    if (!list.Remove(item))
                    {
                        return false;
                    }
                }
                bool wasSelected = item.selected;
                Detach(item);
                owner.OnItemsChanged(wasSelected);
                return true;
            }

            public void Clear()
            {
                ImageListViewItem[] old;
                lock (list)
                {
                    old = list.ToArray();
                    list.Clear();
                }
                bool selectionChanged = false;
                foreach (ImageListViewItem item in old)
                {
                    selectionChanged |= item.selected;
                    Detach(item);
                }
                owner.OnItemsChanged(selectionChanged);
            }

            private void Detach(ImageListViewItem item)
            {
                item.owner = null;
                item.selected = false;
                if (focused == item)
                {
                    focused = null;
                }
                if (owner.anchor == item)
                {
                    owner.anchor = null;
                }
            }

            internal ImageListViewItem[] Snapshot()
            {
                lock (list)
                {
                    return list.ToArray();
                }
            }

            public IEnumerator<ImageListViewItem> GetEnumerator() => ((IEnumerable<ImageListViewItem>)Snapshot()).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        public class ImageListViewSelectedItemCollection : IEnumerable<ImageListViewItem>
        {
            private readonly ImageListView owner;

            internal ImageListViewSelectedItemCollection(ImageListView owner)
            {
                this.owner = owner;
            }

            public int Count => Snapshot().Count;

            public ImageListViewItem this[int index] => Snapshot()[index];

            private List<ImageListViewItem> Snapshot()
            {
                List<ImageListViewItem> selected = new List<ImageListViewItem>();
                foreach (ImageListViewItem item in owner.Items.Snapshot())
                {
                    if (item.selected)
                    {
                        selected.Add(item);
                    }
                }
                return selected;
            }

            public IEnumerator<ImageListViewItem> GetEnumerator() => Snapshot().GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
