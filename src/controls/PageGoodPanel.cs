/*
 * Shows sellable goods as a paged grid of tiles, with a row of goods-type filter buttons above it
 * and a centred bar of numbered page buttons below. Build creates an all-types button, one button
 * per goods type and one tile for each goods item whose state is 1. The tiles are kept in a list
 * and moved in and out of the grid rather than recreated. LoadGoods does the layout: it filters
 * the tiles by the selected type number, works out how many rows fit in the current height, places
 * the current page's tiles and rebuilds the page bar, whose buttons call back into it. Type
 * clicks, page clicks, resizing and the public page methods all go through it, sharing pageindex
 * and gtypenumber as state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using InventoryLib;
using InventoryLib.utils;
using InventoryLib.utils.Structs;

namespace InventoryPos.controls
{
    public partial class PageGoodPanel : UserControl
    {
        /// <summary>
        /// Zero-based index of the page shown; LoadGoods resets it to 0 when it points past the
        /// last page.
        /// </summary>
        private int pageindex = 0;
        /// <summary>
        /// The first entry is always the all-types button, which getTypeCount leaves out of its
        /// count.
        /// </summary>
        private List<Button> _typeuiList = new List<Button>();
        /// <summary>
        /// Holds every state-1 tile in the order of GlobalVar._goodsItems; the type filter and the
        /// paging only choose which of these are shown.
        /// </summary>
        private List<GoodControl> _gooduiList = new List<GoodControl>();
        /// <summary>
        /// Selected type number; "" means no filter, matching the Name of the all-types button.
        /// </summary>
        private String gtypenumber = "";
        public PageGoodPanel()
        {
            InitializeComponent();
            this.Padding = new Padding(0);
            this.BackColor = GlobalVar.mainbgcolor;
            // AutoSize lets the type bar grow as its buttons wrap onto more lines, and LoadGoods
            // reads that height to know how much room is left for tile rows.
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.BackColor = GlobalVar.mainbgcolor;
            panel_page.BackColor = GlobalVar.mainbgcolor;
        }

        public void Build()
        {
            // The empty number makes this button clear the filter when clicked.
            Button allgb = createTypeButton("", "全部");
            _typeuiList.Add(allgb);
            flowLayoutPanel1.Controls.Add(allgb);
            foreach (GTypeItem item in GlobalVar._goodsTypes)
            {
                Button gb = createTypeButton(item.number, item.name);
                _typeuiList.Add(gb);
                flowLayoutPanel1.Controls.Add(gb);
            }
            // Starts with all types selected, in line with gtypenumber being "".
            settypebuttonStyle(allgb, true);
            foreach (GoodsItem item in GlobalVar._goodsItems)
            {
                if (1 == item.state)
                {
                    GoodControl gc = new GoodControl(item, 0);
                    _gooduiList.Add(gc);
                }
            }
            ReloadGoodPage();
        }

        public List<GoodControl> getList()
        {
            return _gooduiList;
        }

        public void Clear()
        {
            pageindex = 0;
            gtypenumber = "";
            // Clear removes and disposes every button and tile, so Build has to run again to fill
            // the panel. Calling Build twice without Clear adds every button and tile twice.
            foreach (Button gb in _typeuiList)
            {
                gb.Font.Dispose();
                gb.Dispose();
            }
            _typeuiList.Clear();
            flowLayoutPanel1.Controls.Clear();
            foreach (GoodControl gc in _gooduiList)
            {
                gc.Dispose();
            }
            _gooduiList.Clear();
            ReloadGoodPage();
        }
        public int getControlCount()
        {
            return _gooduiList.Count;
        }
        public int getTypeCount()
        {
            // Before Build, or after Clear, the list is empty, so this returns -1.
            return (_typeuiList.Count - 1);
        }

        public void updateChooseCount(String number, double count)
        {
            // Only the first tile with a matching number is changed, because of the break; an
            // unknown number changes nothing.
            foreach (GoodControl uic in _gooduiList)
            {
                if (uic.getGoodItem().number == number)
                {
                    if (count > 0)
                    {
                        uic.setGoodCount(count);
                    }
                    else
                    {
                        uic.clearGoodCount();
                    }
                    break;
                }
            }
        }
        public void unChooseAll()
        {
            foreach (GoodControl uic in _gooduiList)
            {
                uic.setGoodCount(0);
            }
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams handleParam = base.CreateParams;
                // WS_EX_COMPOSITED has Windows paint the control and its children together
                // off-screen, which cuts flicker while tiles and page buttons are swapped.
                handleParam.ExStyle |= 0x02000000;   //   Turn   on   WS_EX_COMPOSITED  
                return handleParam;
            }
        }
        public void ReloadGoodPage()
        {
            this.pageindex = 0;
            LoadGoods();
        }
        public void RefreshGoodPage()
        {
            // Keeps the current page, unless LoadGoods finds that it no longer exists.
            LoadGoods();
        }
        private int getGoodsCount()
        {
            if (gtypenumber == "")
                return _gooduiList.Count;
            int ret = 0;
            foreach (GoodControl control in _gooduiList)
            {
                if (control.getGoodItem().gtnumber == gtypenumber)
                {
                    ret++;
                }
            }
            return ret;
        }

        private List<GoodControl> getShowList()
        {
            // With no filter, this returns the shared list itself rather than a copy, so callers
            // must not change it.
            if (gtypenumber == "")
                return _gooduiList;
            List<GoodControl> list = new List<GoodControl>();
            foreach (GoodControl control in _gooduiList)
            {
                if (control.getGoodItem().gtnumber == gtypenumber)
                {
                    list.Add(control);
                }
            }
            return list;
        }

        private void LoadGoods()
        {
            // DynamicLayout appends styles, so the old ones are cleared first or the grid would
            // keep growing.
            tableLayoutPanel1.RowStyles.Clear();
            tableLayoutPanel1.ColumnStyles.Clear();
            // Clear only detaches the tiles without disposing them; they stay owned by _gooduiList
            // and are added again below.
            tableLayoutPanel1.Controls.Clear();
            tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            // The old page bar is dropped so that only one navigator is ever shown; it is disposed
            // with its buttons and their fonts.
            foreach (Control bar in this.panel_page.Controls)
            {
                foreach (Control btn in bar.Controls)
                {
                    btn.Font.Dispose();
                }
            }
            while (this.panel_page.Controls.Count > 0)
            {
                this.panel_page.Controls[0].Dispose();
            }
            if (_gooduiList == null)
                return;
            List<GoodControl> showlist = getShowList();

            int goodscounts = showlist.Count;
            // With nothing to show, the grid stays empty and no page bar is added.
            if (goodscounts <= 0)
            {
                return;
            }
            int itemHeight = 80;
            int cols = RegistryWork.getint("choose_good_grid_columns", 5);
            // A setting outside 1 to 15 falls back to 5 columns.
            if (cols < 1 || cols > 15)
                cols = 5;

            // Example: a control height of 492 and a type bar of 55 give restHeight 125, so rows =
            // 367 / 80 = 4; with 5 columns that is 20 tiles a page.
            int restHeight = flowLayoutPanel1.Height + 70;
            int rows = (this.Height - restHeight) / itemHeight;
            if (rows < 1)
            {
                rows = 1;
            }
            int perPageCounts = rows * cols;
            // Rounds up: 43 tiles at 20 a page give 2 full pages plus a remainder of 3, so 3
            // pages.
            int pages = goodscounts / perPageCounts;
            if (goodscounts % perPageCounts > 0)
                pages++;
            // A page that no longer exists, after a resize or a new filter, falls back to the
            // first page.
            if (pageindex > (pages - 1))
            {
                this.pageindex = 0;
            }
            int count = perPageCounts;
            // Only the last page can be short: in the example above, page index 2 shows 43 % 20 =
            // 3 tiles in 1 row.
            if (pageindex == (pages - 1))
            {
                int restpageCount = goodscounts % perPageCounts;
                if (restpageCount > 0)
                    count = restpageCount;
            }
            int rowNumber = count / cols;
            if (count % cols > 0)
                rowNumber++;
            // One extra pixel per row leaves room for the row edges; 4 rows give 324.
            this.tableLayoutPanel1.Height = rowNumber * itemHeight + rowNumber;
            DynamicLayout(tableLayoutPanel1, rowNumber, cols);
            int start = pageindex * perPageCounts;
            int end = start + count;
            for (int i = start, j = 0; i < end; i++, j++)
            {
                GoodControl tem = showlist[i];
                tem.Dock = DockStyle.Fill;
                // j is the position within the page: with 5 columns, j = 7 goes to column 2, row
                // 1.
                tableLayoutPanel1.Controls.Add(tem, j % cols, j / cols);
            }
            this.addPageNavigator(pages);
        }
        private void addPageNavigator(int pages)
        {
            TableLayoutPanel layoutPanel = new TableLayoutPanel();
            // Page buttons are about 47 pixels wide, so a 553-pixel bar holds 11 slots; with more
            // pages than that, one column is made per page.
            int midcols = this.panel_page.Width / 47;
            int cols = pages > midcols ? pages : midcols;
            int rows = 1;
            layoutPanel.ColumnCount = cols;
            for (int i = 0; i < cols; i++)
            {
                layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            }
            layoutPanel.RowCount = rows;
            for (int i = 0; i < rows; i++)
            {
                layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            }
            for (int i = 0; i < pages; i++)
            {
                int j = i + 1;
                Button btn = this.createPageButton(j.ToString());
                btn.Click += new EventHandler(pageButtonClick);
                if (i == pageindex)
                {
                    btn.BackColor = Color.DarkGreen;
                }
                // Centres the buttons: 3 pages in 11 columns give an offset of 4, which puts them
                // in columns 4, 5 and 6.
                int halfskip = (cols - pages) / 2;
                
                btn.Dock = DockStyle.Fill;
                // Since i is below pages, which is no more than cols, i % cols is i and i / cols
                // is 0, so all buttons sit in the one row.
                layoutPanel.Controls.Add(btn, i % cols + halfskip, i / cols);
                
            }
            
            panel_page.Controls.Add(layoutPanel);
            layoutPanel.Dock = DockStyle.Fill;
        }
        private void pageButtonClick(object sender, EventArgs e)
        {
            // Button text is the one-based page number, so it is turned back into a zero-based
            // index.
            int cpage = int.Parse(((Button)sender).Text);
            this.pageindex = (cpage - 1);
            LoadGoods();
        }
        private Button createPageButton(String text)
        {
            Button button = new Button();
            button.Size = new Size(32, 32);
            // Each page button gets its own font, which LoadGoods disposes before disposing the
            // old bar.
            Font newfont = new Font("宋体", 9, FontStyle.Bold);
            button.Font = newfont;
            button.Text = text;
            button.BackColor = Color.Black;
            button.ForeColor = Color.White;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.MouseOverBackColor = Color.SteelBlue;
            button.TextAlign = ContentAlignment.MiddleCenter;

            return button;
        }
        private Label createFoodTitleLabel(String foodname)
        {
            Label lab = new Label();
            lab.AutoSize = false;
            // The label owns this new font, so whoever disposes the label has to dispose its font
            // too.
            Font newfont = new Font("宋体", 10, FontStyle.Bold);
            lab.Font = newfont;
            lab.Text = foodname;
            lab.BackColor = Color.DarkCyan;
            lab.ForeColor = Color.White;
            lab.FlatStyle = FlatStyle.Flat;
            lab.TextAlign = ContentAlignment.MiddleLeft;
            lab.Margin = new Padding(3);
            return lab;
        }
        private void DynamicLayout(TableLayoutPanel layoutPanel, int row, int col)
        {
            layoutPanel.ColumnCount = col;
            for (int i = 0; i < col; i++)
            {
                layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            }
            layoutPanel.RowCount = row;
            for (int i = 0; i < row; i++)
            {
                // The 80-pixel rows match itemHeight in LoadGoods, which is used to work out how
                // many rows fit.
                layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            }

        }
        private void PageGoodPanel_SizeChanged(object sender, EventArgs e)
        {
            // A new size can change the number of rows per page, so the page count and the grid
            // are worked out again.
            LoadGoods();
        }

        public void selectOnePage(int page)
        {
            // The page is zero-based; a page past the end falls back to the first page in
            // LoadGoods.
            this.pageindex = page;
            this.LoadGoods();
        }
        private Button createTypeButton(String number, String caption)
        {
            Button gb = new Button();
            gb.Click += new System.EventHandler(this.button_goodstype_Click);
            // The type number is kept in Name, and the click handler reads it back as the filter.
            gb.Name = number;
            gb.Height = 37;
            gb.Text = caption;
            gb.Padding = new System.Windows.Forms.Padding(3);
            gb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            gb.FlatAppearance.BorderColor = System.Drawing.Color.White;
            gb.FlatAppearance.BorderSize = 0;
            gb.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Green;
            gb.BackColor = System.Drawing.Color.LightGreen;
            gb.ForeColor = GlobalVar.lightmojicolor;
            gb.Cursor = System.Windows.Forms.Cursors.NoMove2D;
            gb.AutoSize = true;
            // The Clear method disposes this font along with the button.
            Font newfont = new Font("宋体", 10, FontStyle.Bold);
            gb.Font = newfont;
            return gb;
        }
        private void settypebuttonStyle(Button btn, bool choosed)
        {
            if (choosed)
            {
                btn.BackColor = Color.DarkGreen;
                btn.ForeColor = Color.White;
            }
            else
            {
                btn.BackColor = Color.LightGreen;
                btn.ForeColor = GlobalVar.lightmojicolor;
            }
        }
        private void button_goodstype_Click(object sender, EventArgs e)
        {
            Button forselect = (Button)sender;
            foreach (Button tmp in _typeuiList)
            {
                // Restyles every type button so that only the clicked one shows as selected.
                settypebuttonStyle(tmp, tmp == forselect);
            }
            gtypenumber = forselect.Name;
            // Goes back to the first page, because the old page index may not exist under the new
            // filter.
            ReloadGoodPage();
        }

    }
}
