namespace taltedex.DAL
{
    /// <summary>
    /// Settings helper that ProductList and Update construct; neither calls a member of it.
    /// </summary>
    public class iniPub
    {
    }
}
