/*
 * Draws a clickable tile for one goods item: its name, a "price per unit" line or a stock warning,
 * and a red badge showing the held count when that count is above zero. The count lives in a
 * private field that the get, set, up and clear methods share, and every change calls Invalidate
 * so Paint redraws from current state. Mouse enter and leave swap the colours and repaint. Clicks
 * raise OnChoose with the goods item and a flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using InventoryLib;

namespace InventoryPos.controls
{
    public partial class GoodControl : UserControl
    {
        /// <summary>
        /// The flag is true for a left-button choice and false for a right-button one.
        /// </summary>
        public delegate void sigChooseHandle(object sender, bool leftorright);
        public event sigChooseHandle OnChoose;

        /// <summary>
        /// Any value above zero makes Paint reserve a 40-pixel strip on the right for the count
        /// badge.
        /// </summary>
        private double _goodcount;
        private InventoryLib.utils.Structs.GoodsItem _gooditem;

        public double getGoodCount()
        {
            return _goodcount;
        }

        public void setGoodCount(double goodcount)
        {
            _goodcount = goodcount;

            //触发重绘
            this.Invalidate();
        }

        /// <summary>
        /// Adds exactly one and returns the new total, so 2 becomes 3.
        /// </summary>
        public double upGoodCount()
        {
            _goodcount++;
            //触发重绘
            this.Invalidate();
            return _goodcount;
        }

        public void clearGoodCount()
        {
            _goodcount = 0;
            //触发重绘
            this.Invalidate();
        }

        /// <summary>
        /// These defaults are shared by all tiles and restored on mouse leave.
        /// </summary>
        static Color defaultbgcolor = GlobalVar.lightmojicolor;
        static Color defaultfgcolor = Color.White;

        private Color fillrectcolor = defaultbgcolor;
        private Color textcolor = defaultfgcolor;

        public GoodControl(InventoryLib.utils.Structs.GoodsItem gooditem, double goodcount)
        {
            InitializeComponent();

            this.BackColor = Color.SteelBlue;

            _gooditem = gooditem;
            _goodcount = goodcount;
        }

        public InventoryLib.utils.Structs.GoodsItem getGoodItem()
        {
            return _gooditem;
        }

        private void GoodControl_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            Size size = this.Size;
            // Worked case at the designer size 189x80 with a count of 3: the reserved strip is 40,
            // innerwidth is 149 and innerheight is 70. The name box is (4, 5, 142, 50), and the
            // subscript line is drawn at y 55.
            int spaceforbt = _goodcount > 0 ? 40 : 0;
            // 内部宽度
            int innerwidth = size.Width - spaceforbt;

            // 显示文本高度
            int innerheight = size.Height - 10;
            // 下标高度
            int subscripttextheight = 20;

            // 填充矩形
            using (Brush fillBrush = new SolidBrush(fillrectcolor))
            {
                graphics.FillRectangle(fillBrush, new RectangleF(0, 0, size.Width, size.Height));
            }

            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Near;
            textFormat.LineAlignment = StringAlignment.Center;

            Font nameFont = new Font("宋体", 12, FontStyle.Bold);
            SolidBrush nameFontBrush = new SolidBrush(textcolor);
            int innery = 5;
            RectangleF nameFontLayoutRectangle = new RectangleF(4, innery, innerwidth - 7, innerheight - subscripttextheight);
            graphics.DrawString(_gooditem.name, nameFont, nameFontBrush, nameFontLayoutRectangle, textFormat);

            Font generalFont = new Font("宋体", 10);
            innery += innerheight - subscripttextheight;
            string subscripttext = string.Format("{0}元/{1}", _gooditem.retailprice, _gooditem.unit);
            // Below the lowest stock, the warning text replaces the price line. The shared brush
            // turns yellow, and it is set back to white before the badge is drawn.
            if (_gooditem.stock < _gooditem.loweststock)
            {
                nameFontBrush.Color = Color.Yellow;
                subscripttext = "[库存预警]";
            }
            graphics.DrawString(subscripttext, generalFont, nameFontBrush, 4, innery);

            if (_goodcount > 0)
            {
                // 绘制标签
                nameFontBrush.Color = Color.White;
                int innerx = innerwidth;
                int spaceforbtr = 17;

                // Centres the badge in the reserved strip: with innerwidth 149 and height 80 the
                // centre is (169, 40). Offsetting by the radius 17 gives a 34x34 box starting at
                // (152, 23).
                Point btpoint = new Point(innerx + spaceforbt / 2, size.Height/2);
                btpoint.Offset(-spaceforbtr, -spaceforbtr);

                RectangleF cirRect = new RectangleF(btpoint, new SizeF(spaceforbtr * 2, spaceforbtr * 2));
                graphics.FillEllipse(Brushes.Red, cirRect);

                Font goodcountFont = new Font("宋体", 9, FontStyle.Bold);

                StringFormat countformat = new StringFormat();
                countformat.Alignment = StringAlignment.Center;
                countformat.LineAlignment = StringAlignment.Center;
                // The count uses default double formatting, so 2.5 is shown as "2.5".
                graphics.DrawString(string.Format("{0}", _goodcount), goodcountFont, nameFontBrush, cirRect, countformat);
                goodcountFont.Dispose();
                countformat.Dispose();
            }
            // Each paint makes its own brush, fonts and format, so they are released here.
            nameFontBrush.Dispose();
            nameFont.Dispose();
            generalFont.Dispose();
            textFormat.Dispose();
        }

        private void GoodControl_MouseEnter(object sender, EventArgs e)
        {
            fillrectcolor = Color.SkyBlue;
            textcolor = Color.White;
            this.Invalidate();
        }

        private void GoodControl_MouseLeave(object sender, EventArgs e)
        {
            fillrectcolor = defaultbgcolor;
            textcolor = defaultfgcolor;
            this.Invalidate();
        }

        private void GoodControl_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The goods item, not the control, is passed as the sender.
                OnChoose(_gooditem, true);
            }
            else if(MouseButtons.Right == e.Button)
            {
                // 按下右键表示 后退一个
                OnChoose(_gooditem, false);
            }
        }

        private void GoodControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // In WinForms the first click of a double-click also raises MouseClick, so a left
            // double-click raises OnChoose(true) twice.
            if(e.Button == MouseButtons.Left)
            {
                OnChoose(_gooditem, true);
            }
        }
    }
}
