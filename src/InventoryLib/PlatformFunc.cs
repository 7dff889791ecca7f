/*
 * Returns the first worker in GlobalVar._workers whose phone matches exactly, or null.
 */
using InventoryLib.utils.Structs;

namespace InventoryLib
{
    public static class PlatformFunc
    {
        /// <summary>
        /// 已载入的员工中手机号或员工号为 phone 的一个，没有时为 null
        /// </summary>
        public static WorkerItem getWorkerItem(string phone)
        {
            return GlobalVar._workers.Find(worker => worker.phone == phone);
        }
    }
}
