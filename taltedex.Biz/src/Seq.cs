/*
 * Hands out the next key for a counter row in the manager's seq table by incrementing currseq for
 * the given id and reading the new value back. The call leaves DataAccess.path pointing at the
 * manager database.
 */
using taltedex.DAL;

namespace taltedex.Biz
{
    /// <summary>
    /// 通用ID类,获得下一个主键的ID
    /// </summary>
    public class Seq
    {
        /// <summary>
        /// 根据类型获得下一个ID
        /// </summary>
        /// <param name="tableflag">0-mc，1-mcs，2-style，3-pf，4-lo</param>
        /// <returns></returns>
        public static int Getseq(int tableflag, string managerpath)
        {
            DataAccess.path = managerpath + "/data/data.mdb";
            DataAccess.executeSql("update seq set currseq=currseq+1 where id=" + tableflag);
            return DataAccess.dataReader("select currseq from seq where id=" + tableflag,false);
        }
    }
}
