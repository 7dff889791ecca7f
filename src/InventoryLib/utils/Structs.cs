/*
 * Plain data records with public fields: GlobalFunc fills goods and goods types from the local
 * database, and PublicRequest fills workers and subjects from JSON by field name. None overrides
 * equality, so PosForm's dictionary keys match by reference.
 */
namespace InventoryLib.utils.Structs
{
    public class GoodsItem
    {
        public string number;
        public string name;
        public string gtnumber;
        public string unit;
        public double retailprice;
        public double stock;
        public double loweststock;
        public int state;
    }

    public class GTypeItem
    {
        public string number;
        public string name;
    }

    public class WorkerItem
    {
        public string phone;
        public string name;
        public string password;
        public string power;
        public int type;
        public int isoperator;
        public int state;
        public string parent;
    }

    public class SubjectItem
    {
        public string number;
        public string name;
    }
}
