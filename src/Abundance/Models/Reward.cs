/*
 * Adds a redemption progress percentage to the shared Reward model, based on the current user's
 * available points against the reward's cost and capped at 100.
 */
using CylaNix.Network;
using Abundance.Network;
using CylaNix.Modules.Abundance.Models;
using Newtonsoft.Json;

namespace Abundance.Models
{
	public class Reward : CylaNix.Modules.Abundance.Models.Reward
	{
		public double redemption_progress
		{
			get { 
				// For example, 150 points against a cost of 200 gives 75, while 300 points gives
				// 150 and returns 100. With a cost of 0 the double division gives Infinity, which
				// is capped, or NaN when points are also 0, which is returned as is.
				double progress = ((double)AppConfig.CurrentUser.available_points / (double)redemption_cost) * 100;
				if (progress > 100){
					return 100;
				}
				return progress;
			}
		}
	}
}
