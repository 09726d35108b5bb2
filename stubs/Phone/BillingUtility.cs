// Stand-in for the phone's billing plug-in, the Java class jp.priritec.BillingUtility, as the game's
// Billing.cs and GShop.cs call it: create, IsBougthItem, BillingRequest, RestoreRequest, setPoint,
// addPoint, getPoint, usePoint, SetRetCoin, GetRetCoin.
// It answers unpaid. There is no store and no payment here: a purchase request always ends as
// failed (the return code the game polls with GetRetCoin becomes RET_FAILED), and nothing is
// bought. The store account holds only what a test itself marks with MarkBought(itemId); the
// plug-in's inventory (what IsBougthItem answers from) is read from that account when the plug-in
// is created and again on a restore, so a restore finds nothing unless a test marked an item.
// Play points are held in memory, capped at the maximum given to create.
using System.Collections.Generic;
using UnityEngine;

namespace Phone
{
    [JavaClass("jp.priritec.BillingUtility")]
    public sealed class BillingUtility
    {
        // The return codes the game reads from GetRetCoin (Billing.RET_INIT, RET_SUCCESS, RET_FAILED).
        public const int RET_INIT = 0;
        public const int RET_SUCCESS = 1;
        public const int RET_FAILED = 2;

        private const string TAG = "billing: ";

        /// <summary>The store account: item codes a test has marked bought. Nothing else adds to it.</summary>
        private static readonly HashSet<string> account = new HashSet<string>();

        /// <summary>The plug-in object the game made last (the live one).</summary>
        public static BillingUtility Current { get; private set; }

        /// <summary>For a test only: the store account now owns this item.</summary>
        public static void MarkBought(string itemId)
        {
            account.Add(itemId);
            Debug.Log(TAG + "test marked " + itemId + " as bought");
        }

        /// <summary>For a test: empties the store account and forgets the live plug-in object.</summary>
        public static void Reset()
        {
            account.Clear();
            Current = null;
        }

        private readonly HashSet<string> inventory = new HashSet<string>();
        private readonly List<string> requested = new List<string>();

        public bool IsCreated { get; private set; }
        public int MaxPoint { get; private set; }
        public int Point { get; private set; }
        public int RetCoin { get; private set; }
        /// <summary>The item codes of every purchase request, in order.</summary>
        public IReadOnlyList<string> Requested { get { return requested; } }

        public BillingUtility()
        {
            Current = this;
        }

        /// <summary>create(maxPoint, bmFlag, mode): connects to the store and reads the account's items.</summary>
        public void create(int maxPoint, int bmFlag, int mode)
        {
            IsCreated = true;
            MaxPoint = maxPoint;
            RetCoin = RET_INIT;
            ReadAccount();
            Debug.Log(TAG + "created (max point " + maxPoint + ", flags " + bmFlag + ", " + mode + "), owned: " + Owned());
        }

        public bool IsBougthItem(string itemCode)
        {
            return inventory.Contains(itemCode);
        }

        /// <summary>A purchase request: nothing can be paid here, so it ends as failed and buys nothing.</summary>
        public void BillingRequest(string[] itemCodes)
        {
            string code = itemCodes != null && itemCodes.Length > 0 ? itemCodes[0] : null;
            if (code != null) requested.Add(code);
            RetCoin = RET_FAILED;
            Debug.Log(TAG + "purchase of " + (code ?? "nothing") + " requested: not paid, failed");
        }

        /// <summary>A restore: reads the account again. Without a test's MarkBought it finds nothing.</summary>
        public void RestoreRequest()
        {
            if (!IsCreated)
            {
                RetCoin = RET_FAILED;
                Debug.Log(TAG + "restore before create: failed");
                return;
            }
            ReadAccount();
            RetCoin = RET_SUCCESS;
            Debug.Log(TAG + "restore: owned " + Owned());
        }

        public void setPoint(int value)
        {
            Point = Clamp(value);
            Debug.Log(TAG + "points set to " + Point);
        }

        public void addPoint(int value)
        {
            Point = Clamp(Point + value);
            Debug.Log(TAG + "points +" + value + " = " + Point);
        }

        public int getPoint()
        {
            return Point;
        }

        /// <summary>Spends points; more than are held spends nothing.</summary>
        public void usePoint(int value)
        {
            if (value < 0 || value > Point)
            {
                Debug.Log(TAG + "cannot use " + value + " points (holding " + Point + ")");
                return;
            }
            Point -= value;
            Debug.Log(TAG + "points -" + value + " = " + Point);
        }

        public void SetRetCoin(int value)
        {
            RetCoin = value;
        }

        public int GetRetCoin()
        {
            return RetCoin;
        }

        private void ReadAccount()
        {
            inventory.Clear();
            inventory.UnionWith(account);
        }

        private int Clamp(int value)
        {
            if (value < 0) return 0;
            if (IsCreated && MaxPoint > 0 && value > MaxPoint) return MaxPoint;
            return value;
        }

        private string Owned()
        {
            return inventory.Count == 0 ? "nothing" : string.Join(", ", inventory);
        }
    }
}
