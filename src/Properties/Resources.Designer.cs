namespace InventoryPos.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("InventoryPos.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap shoplogo
        {
            get
            {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("shoplogo")));
            }
        }
    }
}
