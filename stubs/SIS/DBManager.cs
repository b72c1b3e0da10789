// Stand-in for the Simple IAP System asset's DBManager (its device storage is not rebuilt): funds per currency
// for this run.
using System.Collections.Generic;

namespace SIS
{
    public static class DBManager
    {
        static Dictionary<string, int> funds = new Dictionary<string, int>();

        public static void IncreaseFunds(string currency, int amount)
        {
            funds[currency] = GetFunds(currency) + amount;
        }

        public static int GetFunds(string currency)
        {
            int amount;
            funds.TryGetValue(currency, out amount);
            return amount;
        }
    }
}
