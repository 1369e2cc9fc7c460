/*
 * Order subtype for purchases. It sets ObjectType to "purchase_order" and type to "purchase", and
 * its Load returns a PurchaseOrder.
 */
using System;
using CylaNix.Models.Objects;
using Xamarin.Forms;
using System.Threading.Tasks;
using CylaNix.Modules.Client.Pages;

namespace CylaNix.Modules.Inventory.Models
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Purchase Order
    /// </summary>
    class PurchaseOrder : Order
    {
        public PurchaseOrder()
        {
            ObjectType = "purchase_order";
            // Runs after Order's constructor, which has already set ObjectType to "order". Writing
            // the protected _type field directly skips the "type" change notification.
            _type = "purchase";
        }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        public static new PurchaseOrder Load(int id)
        {
            return (PurchaseOrder)Task.Run(async () =>
            {
                return await Model.Load(typeof (PurchaseOrder), id);
            }).Result;
        }
    }
}
