/*
 * Exposes the shared billing invoice model under this app's model namespace, adding nothing to it.
 */
using Newtonsoft.Json;
using Abundance.Network;
using Xamarin.Forms;

namespace Abundance.Models
{
    public class Invoice : CylaNix.Modules.Billing.Models.Invoice
    {
    }
}
