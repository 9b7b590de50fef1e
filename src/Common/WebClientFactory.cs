/*
 * Hands out a new WebClientW on every call; the factory keeps no state.
 */
using BrivoDor.Common.Contracts;

namespace BrivoDor.Common
{
    public class WebClientFactory : IWebClientFactory
    {
        public IWebClientW CreateWebClient()
        {
            return new WebClientW();
        }
    }
}
