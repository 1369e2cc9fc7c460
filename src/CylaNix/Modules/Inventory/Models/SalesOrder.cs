/*
 * Order subtype for sales. It sets ObjectType to "sales_order" and type to "sales", and its Load
 * returns a SalesOrder.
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
    /// Sales Order
    /// </summary>
    class SalesOrder : Order
    {
        public SalesOrder()
        {
            ObjectType = "sales_order";
            _type = "sales";
        }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static new SalesOrder Load(int id)
        {
            return (SalesOrder)Task.Run(async () =>
            {
               // new hides Order.Load, so SalesOrder.Load(id) asks the loader for a SalesOrder,
               // while a call to Order.Load still loads typeof(Order).
               return await Model.Load(typeof (SalesOrder), id);
            }).Result;
        }
    }
}
