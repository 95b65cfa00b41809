// Stand-in for the vendor's ordering and payment service, a billing service that is not rebuilt
// here. It takes the order ("template seq|work file") and always answers that the order is
// unpaid.
namespace Ordering
{
    public static class OrderService
    {
        public const string Unpaid = "unpaid";

        public static string Submit(string orderinfo)
        {
            return Unpaid;
        }
    }
}
