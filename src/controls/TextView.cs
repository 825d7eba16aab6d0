/*
 * A UserControl that draws its Text itself through a StringFormat, so wrapping, trimming and
 * alignment follow the AutoEllipsis and TextAlign properties. The two setters write their values
 * into the shared stringFormat, and OnPaint reads it on every repaint. A text change invalidates
 * the control so the new text gets drawn. Until TextAlign or AutoEllipsis is set, stringFormat
 * keeps the defaults of a new StringFormat.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZallaRia.controls
{
    public class TextView : UserControl
    {
        bool autoEllipsis;
        ContentAlignment align;
        /// <summary>
        /// Created in the constructor and changed in place by the property setters. The same
        /// instance is reused for every paint.
        /// </summary>
        System.Drawing.StringFormat stringFormat;
        private System.ComponentModel.IContainer components;

        public TextView()
        {
            stringFormat = new StringFormat();
            this.InitializeComponent();
        }
        /// <summary>
        /// Empty and with no base call, so the base location-change handling, including raising
        /// LocationChanged, does not run for this control.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Forces a repaint, since the text is only drawn in OnPaint.
            this.Invalidate();
        }

        /// <summary>
        /// Empty so that the framework's background pass draws nothing. OnPaint paints the
        /// background itself just before the text.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Calls the base background routine directly because the override above is empty. It
            // must come before DrawString, or it would cover the text.
            base.OnPaintBackground(pevent);
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
                pevent.Graphics.DrawString(this.Text, this.Font, brush,
                new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1), stringFormat);
        }

        public bool AutoEllipsis
        {
            get { return autoEllipsis; }
            set
            {
                autoEllipsis = value;
                // EllipsisCharacter ends cut-off text with an ellipsis, while Character cuts it at
                // the last whole character that fits.
                stringFormat.Trimming = autoEllipsis ? StringTrimming.EllipsisCharacter : StringTrimming.Character;
            }
        }

        public ContentAlignment TextAlign
        {
            get { return align; }
            set
            {
                align = value;
                // Each of the nine ContentAlignment values maps to a horizontal Alignment and a
                // vertical LineAlignment. In left-to-right text, Near means left or top and Far
                // means right or bottom, so MiddleRight gives Far and Center.
                if (ContentAlignment.BottomCenter == align)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Far;
                }
                else if (ContentAlignment.BottomLeft == align)
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Far;
                }
                else if (ContentAlignment.BottomRight == align)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Far;
                }
                else if (ContentAlignment.MiddleCenter == align)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;
                }
                else if (ContentAlignment.MiddleLeft == align)
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Center;
                }
                else if (ContentAlignment.MiddleRight == align)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Center;
                }
                else if (ContentAlignment.TopCenter == align)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
                else if (ContentAlignment.TopLeft == align)
                {
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
                else if (ContentAlignment.TopRight == align)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is the container created in InitializeComponent, and disposing it
            // releases anything the designer added to it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
