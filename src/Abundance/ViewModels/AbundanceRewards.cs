/*
 * Fetches the signed-in member's referral figures from the leads stats endpoint on a worker thread
 * and copies them into six properties, each raising PropertyChanged so bound labels and images
 * refresh. OnBeginLoading and OnFinishedLoading bracket the fetch. Load is async void, so callers
 * can't await it and learn the outcome only through these properties.
 */
using System;
using System.Threading.Tasks;
using Abundance.Network;
using CylaNix.Network;
using CylaNix.ViewModels;
using Newtonsoft.Json.Linq;
using GetRequest = Abundance.Network.GetRequest;

namespace Abundance.ViewModels
{
    /// <summary>
    /// Referral statistics of the signed-in member: referrals submitted and sold, the reward
    /// earned this month, and the pictures behind each row.
    /// </summary>
    public class AbundanceRewards : Base
    {
        private int referralsSubmitted;
        public int ReferralsSubmitted
        {
            get { return referralsSubmitted; }
            set { referralsSubmitted = value; OnPropertyChanged("ReferralsSubmitted"); }
        }

        private int referralsSold;
        public int ReferralsSold
        {
            get { return referralsSold; }
            set { referralsSold = value; OnPropertyChanged("ReferralsSold"); }
        }

        private double monthlyReward;
        public double MonthlyReward
        {
            get { return monthlyReward; }
            set { monthlyReward = value; OnPropertyChanged("MonthlyReward"); }
        }

        private Uri referralsSubmittedImageUri;
        public Uri ReferralsSubmittedImageUri
        {
            get { return referralsSubmittedImageUri; }
            set { referralsSubmittedImageUri = value; OnPropertyChanged("ReferralsSubmittedImageUri"); }
        }

        private Uri referralsSoldImageUri;
        public Uri ReferralsSoldImageUri
        {
            get { return referralsSoldImageUri; }
            set { referralsSoldImageUri = value; OnPropertyChanged("ReferralsSoldImageUri"); }
        }

        private Uri monthlyRewardImageUri;
        public Uri MonthlyRewardImageUri
        {
            get { return monthlyRewardImageUri; }
            set { monthlyRewardImageUri = value; OnPropertyChanged("MonthlyRewardImageUri"); }
        }

        public AbundanceRewards()
        {
            Title = "Referral Rewards";
        }

        public async void Load()
        {
            OnBeginLoading();

            JObject stats = null;
            // The request runs off the UI thread; stats is read only after SendRequest returns, so
            // the code depends on DataReceived having fired within that call.
            await Task.Run(() =>
            {
                string reqParameters = "user-token=" + AppConfig.UserToken;
                using (GetRequest webReq = new GetRequest("/api/v2/mobile/abundance/leads/stats", reqParameters))
                {
                    webReq.DataReceived += delegate (object sender, WebRequestResponce e)
                    {
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            stats = JObject.Parse(e.Data);
                        }
                    };

                    webReq.SendRequest();
                }
            });

            // With no data the previous figures stay as they were.
            if (stats != null)
            {
                // A missing key or a JSON null yields null and falls back to 0:
                // {"referrals_submitted": 4} gives 4 submitted and 0 sold.
                ReferralsSubmitted = (int?)stats["referrals_submitted"] ?? 0;
                ReferralsSold = (int?)stats["referrals_sold"] ?? 0;
                // Kept as a double, so a reward of 12.5 stays 12.5.
                MonthlyReward = (double?)stats["monthly_reward"] ?? 0;
                ReferralsSubmittedImageUri = ImageUri(stats["referrals_submitted_image"]);
                ReferralsSoldImageUri = ImageUri(stats["referrals_sold_image"]);
                MonthlyRewardImageUri = ImageUri(stats["monthly_reward_image"]);
            }

            OnFinishedLoading();
        }

        /// <summary>
        /// Only absolute URIs are kept: a missing key converts to a null string and a relative one
        /// such as "img/a.png" fails TryCreate, and both give null.
        /// </summary>
        static Uri ImageUri(JToken url)
        {
            Uri uri;
            return Uri.TryCreate((string)url, UriKind.Absolute, out uri) ? uri : null;
        }
    }
}
