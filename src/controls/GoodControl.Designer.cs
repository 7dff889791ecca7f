namespace InventoryPos.controls
{
    partial class GoodControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GoodControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SteelBlue;
            this.Cursor = System.Windows.Forms.Cursors.NoMove2D;
            this.DoubleBuffered = true;
            this.Name = "GoodControl";
            this.Size = new System.Drawing.Size(189, 80);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.GoodControl_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GoodControl_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.GoodControl_MouseDoubleClick);
            this.MouseEnter += new System.EventHandler(this.GoodControl_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.GoodControl_MouseLeave);
            this.ResumeLayout(false);
        }
    }
}
