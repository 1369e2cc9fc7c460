/*
 * Gives the shared Message model a type in Abundance.Models with no added members.
 */
using CylaNix.Modules.Abundance.Models;

namespace Abundance.Models
{
  public class Message:CylaNix.Modules.Abundance.Models.Message { }
}
