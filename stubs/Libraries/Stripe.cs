// Stand-in for the old Stripe.net card-token API: a billing stand-in that answers unpaid. Creating a card token
// fails with a StripeException (card declined) unless a test's own call has set it to accept.
using System;
using System.Threading.Tasks;

namespace Stripe
{
    public static class StripeConfiguration
    {
        internal static string ApiKey;

        public static void SetApiKey(string apiKey)
        {
            ApiKey = apiKey;
        }
    }

    public class StripeCreditCardOptions
    {
        public string Number { get; set; }
        public int ExpirationYear { get; set; }
        public int ExpirationMonth { get; set; }
        public string Cvc { get; set; }
    }

    public class StripeTokenCreateOptions
    {
        public StripeCreditCardOptions Card { get; set; }
    }

    public class StripeToken
    {
        public string Id { get; set; }
    }

    public class StripeException : Exception
    {
        public StripeException(string message) : base(message) { }
    }

    public class StripeTokenService
    {
        static volatile bool accept;

        // For tests only: no start, setting or page may call this.
        public static void AcceptForTests(bool acceptCards)
        {
            accept = acceptCards;
        }

        public Task<StripeToken> CreateAsync(StripeTokenCreateOptions options)
        {
            if (!accept)
                return Task.FromException<StripeToken>(new StripeException("Your card was declined."));
            return Task.FromResult(new StripeToken { Id = "tok_" + Guid.NewGuid().ToString("N") });
        }
    }
}
