/*
 * Wraps a Lead and derives a status label and color by comparing the lead's integer status with
 * codes held in the "referrals" module settings. The settings are read once, in the constructor.
 */
using System.Linq;
using CylaNix.Modules.Abundance.Models;
using Xamarin.Forms;
namespace Abundance.Models
{
  class Referral
  {
    private Lead  Lead;
    /// <summary>
    /// Yellow stays as the color when the lead's status matches none of the configured codes.
    /// </summary>
    private Color color = Color.Yellow;
    private bool is_new = false;
    private bool is_dead = false;
    private bool is_sold = false;

    public Referral(Lead lead)
    {
        // First() throws if no module has the slug "referrals", and int.Parse throws
        // FormatException when a status setting is not a number.
        Module ReferralModule = AppConfig.Modules.Where(x => x.Slug == "referrals").First();

        Lead = lead;
        // The three checks are separate ifs, so when two settings share a code the later one wins.
        // For example, with new_status "1", sold_status "2" and not_sold_status "3", a lead with
        // status 2 becomes sold, shows "Sold!" and takes sold_item_color.
        if (lead.status ==  int.Parse(ReferralModule.settings["new_status"]))
        {
          is_new = true;
          is_sold = false;
          is_dead = false;
          color = Color.FromHex(ReferralModule.settings["new_item_color"]);
        }
        if (lead.status == int.Parse(ReferralModule.settings["sold_status"]))
        {
          is_new = false;
          is_sold = true;
          is_dead = false;
          color = Color.FromHex(ReferralModule.settings["sold_item_color"]);
        }
        if (lead.status == int.Parse(ReferralModule.settings["not_sold_status"]))
        {
          is_new = false;
          is_sold = false;
          is_dead = true;
          color = Color.FromHex(ReferralModule.settings["not_sold_item_color"]);
        }
    }

    public string Title
    {
      get
      {
        return Lead.title;
      }
    }

    public int ID
    {
      get
      {
        return Lead.id;
      }
    }

    public string Status
    {
      get
      {
        // The order of the checks matters only if more than one flag is set; with no flag set the
        // label is "Pending".
        if (is_new) { return "New"; }
        if (is_sold) { return "Sold!"; }
        if (is_dead) { return "Not Sold"; }
        return "Pending";
      }
    }

    public bool IsNew
    {
      get { return is_new; }
    }

    public bool IsDead
    {
      get { return is_dead; }
    }

    public bool IsSold
    {
      get { return is_sold; }
    }

    public Color StatusColor
    {
      get { return color; }
    }

  }
}
