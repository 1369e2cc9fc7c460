/*
 * Delivery subtype that marks a sale. Its constructor sets ObjectType to "outbound_delivery" and
 * type to "outbound", and its Load returns an OutboundDelivery.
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
    /// Outbound Delivery (Sale)
    /// </summary>
    class OutboundDelivery : Delivery
    {
        public OutboundDelivery()
        {
            ObjectType = "outbound_delivery";
            _type = "outbound";
        }

        /// <summary>
        /// Load an object by Id
        /// </summary>
        /// <param name="id">Object Id</param>
        public static new OutboundDelivery Load(int id)
        {
            // Because the method is declared new, a call written as OutboundDelivery.Load binds
            // here and waits for Model.Load with this type.
            return (OutboundDelivery)Task.Run(async () =>
            {
                return await Model.Load(typeof(OutboundDelivery), id);
            }).Result;
        }
    }
}
