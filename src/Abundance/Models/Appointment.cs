/*
 * Exposes the shared module's appointment model under this app's model namespace, adding nothing
 * to it.
 */
using Newtonsoft.Json;
using Abundance.Network;
using Xamarin.Forms;

namespace Abundance.Models
{
    public class Appointment : CylaNix.Modules.Abundance.Models.Appointment
    {
    }
}
